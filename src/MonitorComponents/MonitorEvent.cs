/*
 * Holds one text entry with its time, as plain public fields.
 */
namespace MonitorComponents
{
    public class MonitorEvent
    {
        public float time;
        public string text;
    }
}
