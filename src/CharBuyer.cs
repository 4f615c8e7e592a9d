/*
 * Drives one customer character: walking with DOTween tweens, eating a handed popsicle and
 * reacting to it. EatPopsicle stores the popsicle in the pop field, starts the eat animation and
 * then waits until EatFinish sets eatFinished. EatFinish and pay both use that stored pop, so they
 * must run after EatPopsicle. The private handlers EatFinish, OnReactionExit, PlayEffect,
 * CharSound, PlaySoundFx and Walk get no direct call in this class; their names and single-string
 * shapes fit the SendMessage calls that CharBuyerEatBehaviour makes from animator states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using DraveTia;

public class CharBuyer : MonoBehaviour
{
    /// <summary>
    /// Added to every position this character moves to, starting with its own start position, so
    /// one prefab can sit higher or lower than its targets.
    /// </summary>
    public Vector3 positionOffset;
    public RuntimeAnimatorController popAnim;
    public Transform handTrans;
    public ThinkingBubble bubble;
    public GameObject niceFx, awfulFx, hotFx, disappointFx;

    private Animator anim;
    private SoundContainer soundCon;

    private bool eatFinished;
    private GameObject pop;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        soundCon = GetComponent<SoundContainer>();
    }

    // Use this for initialization
    private void Start()
    {
        transform.position += positionOffset;
    }

    public bool IsMoveComplete { get; private set; }

    /// <summary>
    /// True while layer 0 of the animator is in the state named "daiji".
    /// </summary>
    public bool IsDaiji
    {
        get { return anim.GetCurrentAnimatorStateInfo(0).IsName("daiji"); }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// The walk flag is cleared only by MoveComplete, when the position tween ends. With turnFirst,
    /// the character faces its destination in 0.3s and starts moving after 0.2s. Otherwise it takes
    /// the target's own rotation in the last 0.3s of the move: for time 2 the turn starts at 1.7s,
    /// and Mathf.Max keeps the delay at 0 for moves shorter than 0.3s.
    /// </summary>
    public void MoveTo(Transform target, float time, bool turnFirst, System.Action onComplete = null)
    {
        IsMoveComplete = false;
        anim.SetBool("walk", true);
        Vector3 targetRot;
        if (turnFirst)
        {
            targetRot = Quaternion.LookRotation(target.position + positionOffset - transform.position).eulerAngles;
        }
        else
        {
            targetRot = target.rotation.eulerAngles;
        }
        var posTween = transform.DOMove(target.position + positionOffset, time)
                                .SetEase(Ease.Linear)
                                .OnComplete(() =>
                {
                    MoveComplete();
                    if (onComplete != null) onComplete();
                });
        var rotTween = transform.DORotate(targetRot, 0.3f);
        if (turnFirst)
        {
            posTween.SetDelay(0.2f);
        }
        else
        {
            rotTween.SetDelay(Mathf.Max(time - 0.3f, 0f));
        }
    }

    private void MoveComplete()
    {
        IsMoveComplete = true;
        anim.SetBool("walk", false);
    }

    public void SetAnticipate(bool val)
    {
        anim.SetBool("qidai", val);
    }

    /// <summary>
    /// Coroutine that ends only once eatFinished is set. It is reset afterwards so the next call
    /// waits again.
    /// </summary>
    public IEnumerator EatPopsicle(GameObject pop, GameObject[] prefabs)
    {
        this.pop = pop;
        pop.GetComponent<Animator>().runtimeAnimatorController = popAnim;
        var data = pop.GetComponent<PopsicleData>();
        int reactionId = GetReactionId(data);
        bubble.SetFruits(data.Fruits.ToArray(), prefabs);
        anim.SetInteger("reaction", reactionId);
        anim.SetTrigger("eat");
        // Passing false keeps the popsicle's local position and rotation, so it lands at its set
        // spot relative to the character.
        pop.transform.SetParent(transform, false);
        pop.GetComponent<Animator>().Play("binggun");
        while (!eatFinished)
            yield return null;
        eatFinished = false;
    }

    /// <summary>
    /// Starts from a random reaction of 0 to 2. A fruit with the first prefix gives 3 and stops the
    /// loop. The other two prefixes give -1 but let the loop go on, so for fruits like [second
    /// prefix, first prefix] the result is -1 and then 3.
    /// </summary>
    int GetReactionId(PopsicleData data)
    {
        int reactionId = UnityEngine.Random.Range(0, 3);
        foreach(var fruit in data.Fruits)
        {
            if(fruit.StartsWith("辣椒"))
            {
                reactionId = 3;
                break;
            }
            if(fruit.StartsWith("生姜") || fruit.StartsWith("洋葱"))
            {
                reactionId = -1;
            }
        }
        return reactionId;
    }

    bool GetIsBadPop(PopsicleData data)
    {
        foreach (var fruit in data.Fruits)
        {
            if (fruit.StartsWith("生姜") || fruit.StartsWith("辣椒") || fruit.StartsWith("洋葱"))
                return true;
        }
        return false;
    }

    private void EatStart()
    {
    }

    /// <summary>
    /// Hides the eaten popsicle and shows the thinking bubble, which OnReactionExit hides again.
    /// </summary>
    private void EatFinish()
    {
        eatFinished = true;
        pop.SetActive(false);
        bubble.Display();
    }

    private void OnReactionExit()
    {
        bubble.Hide();
    }

    /// <summary>
    /// Any name other than "bad", "hot" or "disappoint" selects niceFx. Effects are only switched
    /// on here, never off.
    /// </summary>
    void PlayEffect(string effectName)
    {
        GameObject target = null;
        if (effectName == "bad") {
            target = awfulFx;
        } else if (effectName == "hot") {
            target = hotFx;
        } else if (effectName == "disappoint") {
            target = disappointFx;
        } else {
            target = niceFx;
        }
        if (target != null) target.SetActive(true);
    }

    void CharSound(string soundName)
    {
        soundCon.PlaySoundTo(soundName);
    }

    void PlaySoundFx(string soundName)
    {
        SoundMaster.Ins.PlayObjectSound(soundName);
    }

    /// <summary>
    /// "on" starts the walk sound; any other argument stops it.
    /// </summary>
    void Walk(string arg)
    {
        if (arg == "on")
            soundCon.PlaySound("walk");
        else
            soundCon.StopSound("walk");
    }

    /// <summary>
    /// Reads the popsicle data before destroying pop, then sends it with the hand transform as
    /// "sell_pay". The pop field still refers to the destroyed object until the next EatPopsicle.
    /// </summary>
    public void pay()
    {
        GNotify.GAME.Send("sell_pay", this, new PayData {
            handTrans = handTrans,
            popData = pop.GetComponent<PopsicleData>()
        });
        UnityEngine.Object.Destroy(pop);
    }

    public void Sad()
    {
        anim.SetTrigger("sad");
    }
}
