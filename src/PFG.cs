using System.Collections;
using UnityEngine;

/// <summary>
/// The game: runs the stages in order, handing each stage's FinalData to the next one's SetData
/// before its Initiate.
/// </summary>
public class PFG : MonoBehaviour
{

    public static PFG Ins { get; private set; }

    public PFStage[] stages;
    public TransformChildFinder cameraList;
    public GameObject miaoMiao;
    public PFGameUI ui;
    public PFStore store;
    public PFBgm bgm;

    public PFStage CurrentStage { get; private set; }

    void Awake()
    {
        Ins = this;
    }

    void OnDestroy()
    {
        if (Ins == this)
        {
            Ins = null;
        }
    }

    // Waits a frame: SoundMaster builds its object sounds in its Start, and the first stage
    // plays one at once.
    IEnumerator Start()
    {
        yield return null;
        bgm.Play(0);
        StartStage(0, null);
    }

    /// <summary>
    /// Ends the current stage and starts the next one with its data; after the last one the game
    /// goes back to the main scene.
    /// </summary>
    public void NextStage()
    {
        PFStage from = CurrentStage;
        object data = from.FinalData;
        from.OnNextStage();
        int next = System.Array.IndexOf(stages, from) + 1;
        if (next < stages.Length)
        {
            StartStage(next, data);
        }
        else
        {
            ui.GotoMainScene();
        }
    }

    /// <summary>
    /// Brings the current stage to its end state, then moves on.
    /// </summary>
    public void Skip()
    {
        CurrentStage.Skip();
        NextStage();
    }

    void StartStage(int index, object data)
    {
        PFStage stage = stages[index];
        stage.gameObject.SetActive(true);
        stage.enabled = true;
        CurrentStage = stage;
        Debug.Log("stage: " + stage.StageName);
        stage.SetData(data);
        stage.Initiate();
    }
}
