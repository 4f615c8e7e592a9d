using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the main camera to the views of the module, taken from PFG's camera list.
/// </summary>
public class CamManager : Singleton<CamManager>
{

    public float duration = 1;

    public void ToCutFruitCam(Action onComplete)
    {
        MoveTo("切水果", duration, onComplete);
    }

    public void ToCutFruitCloseCam(Action onComplete)
    {
        MoveTo("切水果_放大", duration, onComplete);
    }

    public void ToConveyorBeltsCam(Action onComplete)
    {
        MoveTo("传送带", duration, onComplete);
    }

    /// <summary>
    /// To the view Freezing opens on; t is the length of the move, 0 snaps.
    /// </summary>
    public void ToImportCam(Action onComplete, float t)
    {
        MoveTo("送入冰箱_活动", t, onComplete);
    }

    static void MoveTo(string name, float t, Action onComplete)
    {
        Tween move = Camera.main.MoveCameraTween(PFG.Ins.cameraList.GetComp<Camera>(name), t);
        if (onComplete != null)
        {
            move.OnComplete(() => onComplete());
        }
    }
}
