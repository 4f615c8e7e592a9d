/*
 * Plays a sound on tap, using id as the sound name, but only when the object's own name equals id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DraveTia;

public class ClickModle : MonoBehaviour, IPointerDownHandler
{

    public string id;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (transform.name == id)
        {
            SoundMaster.Ins.PlayObjectSoundTo(id, null);
        }
    }
}
