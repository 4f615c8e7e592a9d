using UnityEngine;

public enum MouldOperatorType
{
    AddJuice,
    AddFruit,
    AddStick
}

/// <summary>
/// The mould step: the moulds chosen onto the turntable, the pour, and the flags the syringes and
/// the turntable share.
/// </summary>
public class SelectMouldController : Singleton<SelectMouldController>
{

    /// <summary>
    /// Moulds put on the turntable, and moulds whose fruit slots are all filled; OnDestroy resets
    /// both for the next round.
    /// </summary>
    public static int m_SelectMouldNumber;
    public static int m_mouldAddFruitCount;

    public MouldOperatorType mouldOperatorType;
    public MouldController IMouldController;
    public GameObject MouldUpDownMachine;
    // The mould belt icons, in the order of MouldController.mouldPrefabs.
    public GameObject[] UiPrefabs;

    public bool IsMouldTurntabling { get; set; }
    public bool IsSyrinesLoserComplete { get; set; }
    public bool IsIceGreamComplete { get; set; }
    public bool IsSyringesPlaying { get; set; }
    public bool IsGuideTimer { get; set; }
    public bool IsMachineHandPlaying { get; set; }

    /// <summary>
    /// The mould OK: the syringes stand by the turntable, and the pour starts with the mould at
    /// the front.
    /// </summary>
    public void ShowSyringes()
    {
        Singleton<SyringesManager>.Instance.ShowSyringes(true);
        IMouldController.operationMouldGo = IMouldController.mouldList[m_SelectMouldNumber % IMouldController.mouldList.Count];
        IMouldController.operatorIceGreamIndex = 0;
        mouldOperatorType = MouldOperatorType.AddJuice;
        IsGuideTimer = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_SelectMouldNumber = 0;
        m_mouldAddFruitCount = 0;
    }
}
