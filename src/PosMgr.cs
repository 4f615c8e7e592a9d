using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene anchors: where a chosen mould goes, where a syringe waits to suck, where the syringes
/// stand by the moulds to pour.
/// </summary>
public class PosMgr : Singleton<PosMgr>
{

    public Transform[] mouldPos;
    public Transform suckJuiceSyringesShowPos;
    public Transform[] syringesPourPos;

    /// <summary>
    /// Syringe i stands at pour anchor i, which is also where it goes back to after a pour.
    /// </summary>
    public void SetTargetPos(List<Transform> syringes)
    {
        for (int i = 0; i < syringes.Count; i++)
        {
            syringes[i].position = syringesPourPos[i].position;
            syringes[i].rotation = syringesPourPos[i].rotation;
            syringes[i].GetComponent<SyringesInput>().SetOriginPos(syringesPourPos[i]);
        }
    }
}
