/*
 * Hands a split's new pieces to the active guide-line controller.
 */
using UnityEngine;

public class SendPostSplitMessage :MonoBehaviour
{
    public void PostSplit(GameObject[] newGameObjects)
    {
        Singleton<CutFruitController>.Instance.IGuideLinesController.SetGuideLineAndGo(newGameObjects);
    }

   
}
