/*
 * Places popsicles on this plate's slot children in order. Each add parents the object to the
 * plate, copies the next slot's pose, advances the counter and plays a sound.
 */
using System;

using UnityEngine;

public class FreezerExportPlate : MonoBehaviour
{
    public int PopIndex { get; private set; }

    public void AddPopsicle(GameObject popsicle)
    {
        if (PopIndex > 2)
        {
            throw new ArgumentOutOfRangeException("there's only 2 positions for popsicles");
        }

        var pos = this.transform.GetChild(PopIndex);

        popsicle.transform.SetParent(this.transform);
        popsicle.transform.position = pos.position;
        popsicle.transform.rotation = pos.rotation;
        popsicle.transform.localScale = pos.localScale;

        PopIndex++;

        DraveTia.SoundMaster.Ins.PlayObjectSound("046");
    }

    public void FillPopsicles(GameObject[] popsicles)
    {
        // Resetting to 0 makes a refill start again at the first slot child.
        PopIndex = 0;
        for (int i = 0; i < popsicles.Length; i++)
        {
            this.AddPopsicle(popsicles[i]);
        }
    }
}
