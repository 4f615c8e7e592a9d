using DraveTia;
using UnityEngine;

public class Fridge : MonoBehaviour
{
    /// <summary>
    /// 开门特效
    /// </summary>
    public SmartGameEffect openFx;

    #region Cached fields

    private Animator anim;

    #endregion

    /// <summary>
    /// 当前状态
    /// </summary>
    public bool IsOpen { get { return anim.GetBool("open"); } }

    // Use this for initialization
    void Start ()
    {
        // anim is assigned only here, so IsOpen, Open and Close must not be called before this
        // component's Start has run.
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// 开门
    /// </summary>
    public void Open()
    {
        SoundMaster.Ins.PlayObjectSound("053");
        anim.SetBool("open", true);
        openFx.Play();
    }
	
    /// <summary>
    /// 关门
    /// </summary>
    public void Close()
    {
        SoundMaster.Ins.PlayObjectSound("041");
        anim.SetBool("open", false);
        openFx.Hide();
    }
}
