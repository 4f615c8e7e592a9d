/// <summary>
/// The game's event hub. Static, so it outlives scene reloads; handlers on destroyed objects are
/// dropped when an event is sent.
/// </summary>
public static class GNotify
{
    public static readonly DraveTia.Event.Notifier GAME = new DraveTia.Event.Notifier();
}
