using UnityEngine;

/// <summary>
/// The game screen's shared parts: the one conveyor belt every step fills, the money display and
/// the back button.
/// </summary>
public class PFGameUI : MonoBehaviour
{

    public PFConveyorBelt belt;
    public MoneyUI money;
    public GameObject backBtn;

    public void GotoMainScene()
    {
        FindObjectOfType<SceneLoader>().LoadSceneName("主场景");
    }
}
