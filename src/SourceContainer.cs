/*
 * Drives a turning disk of source bowls. The wanted disk rotation and each bowl's uniform scale
 * are kept in fields, and LateUpdate writes them onto the transforms every frame after animation,
 * so coroutines and tweens change those fields rather than the transforms. Fill runs the whole
 * sequence: export from the machine, fill a bowl, turn the disk one slot, repeat, then enable the
 * Animator. SkipFill, SelectBowl, FillComplete and GoToFinalPosition jump or tween to other poses.
 * A global notification hides all bowls and is unwatched on destroy.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DraveTia;
public class SourceContainer : MonoBehaviour
{
    public MixingMachine machine;
    public GameObject bowlDisk;

    public SourceBowl[] fluids;
    [SerializeField]
    GameObject[] bowls;

    Quaternion rotation;

    Animator anim;

    float[] bowlScales;

    void Start()
    {
        GNotify.GAME.Watch("mix_hide_src_bowls", onHideSourceBowls);
        // Each bowl's starting scale is taken from its x scale and later applied to all three
        // axes.
        bowlScales = new float[fluids.Length];
        for (int i = 0; i < fluids.Length; i++)
        {
            bowlScales[i] = fluids[i].transform.localScale.x;
        }
        rotation = bowlDisk.transform.localRotation;
        anim = GetComponent<Animator>();
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        bowlDisk.transform.localRotation = rotation;

        for (int i = 0; i < fluids.Length; i++)
        {
            fluids[i].transform.localScale = Vector3.one * bowlScales[i];
        }
    }

    public IEnumerator Fill(float fillAmount, float duration)
    {
        // The step angle per bowl uses integer division: three bowls give 120, four give 90.
        int oneRoundRot = 360 / fluids.Length;
        Debug.Log(oneRoundRot);
        machine.Export();
        yield return new WaitForSeconds(0.2f);
        yield return fluids[0].Fill(fillAmount, duration);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < fluids.Length - 1; i++)
        {
            float t = 0;
            Quaternion originRot = Quaternion.Euler(0, -i * oneRoundRot, 0);
            Quaternion tarRot = Quaternion.Euler(0, -(i + 1) * oneRoundRot, 0);
            SoundMaster.Ins.PlayObjectSound("010");

            // A hand-rolled 0.8 s turn lerps rotation from -i to -(i+1) steps, so with three bowls
            // the disk goes 0, -120, -240.
            while (t < 0.8f)
            {
                t += Time.deltaTime;
                rotation = Quaternion.Lerp(originRot, tarRot, t / 0.8f);
                yield return null;
            }
            yield return new WaitForSeconds(0.2f);
            machine.Export();
            yield return new WaitForSeconds(0.2f);
            yield return fluids[i+1].Fill(fillAmount, duration);
            yield return new WaitForSeconds(0.5f);
        }

        GetComponent<Animator>().enabled = true;
    }


    public IEnumerator FillWithColor(int bowlIndex, float fillAmount, float duration, Color col){
        
        yield return fluids[bowlIndex].Fill(fillAmount, duration, col);

    }

    public void SkipFill(float fillAmount)
    {
        // Jumps to the last angle Fill reaches, -(n-1)*360/n, which is -240 for three bowls, and
        // fills every bowl at once.
        rotation = Quaternion.Euler(0, -(fluids.Length - 1) * 360 / fluids.Length, 0);
        foreach(var fluid in fluids)
        {
            fluid.InstantFill(fillAmount);
        }
    }

    public void MoveToNext()
    {
        float y = rotation.eulerAngles.y;

        // Tweens a copy of the euler y to 90 and rebuilds rotation from it on each update.
        DOTween.To(() => y, (val) => y = val, 90, 0.8f)
            .OnUpdate(() =>
            {
                rotation = Quaternion.Euler(0, y, 0);
            });
        
        SoundMaster.Ins.PlayObjectSound("010");
        SoundMaster.Ins.PlayObjectSound("011");
        anim.SetTrigger("move");
    }

    public IEnumerator SelectBowl(int index)
    {
        for (int i = 0; i < fluids.Length; i++)
        {
            if (i == index)
            {
                // Scale this up
                var ti = i;
                DOTween.To(() => bowlScales[ti], (val) => bowlScales[ti] = val, 1.2f, 0.5f);
            }
            else if (bowlScales[i] != 1)
            {
                // Scale back
                var ti = i;
                DOTween.To(() => bowlScales[ti], (val) => bowlScales[ti] = val, 1, 0.5f);
            }
        }

        SoundMaster.Ins.PlayObjectSound("010");
        // Turns the disk so that bowl index faces 90 - index*120 degrees: index 0 gives 90, index
        // 2 gives -150. The coroutine waits for the 1.5 s tween to finish.
        yield return DOTween.To(() => rotation, (val) => rotation = val, new Vector3(0,90-index*120, 0), 1.5f).WaitForCompletion();
    }

    public void FillComplete(float duration = 0)
    {
        if (duration <= 0)
        {
            duration = 1.5f;
        }

        for (int i = 0; i < fluids.Length; i++)
        {
            if (bowlScales[i] != 1)
            {
                // Scale back
                var ti = i;
                DOTween.To(() => bowlScales[ti], (val) => bowlScales[ti] = val, 1, 0.5f);
            }
        }

        // One rotation tween turns the disk back to 90 degrees, whichever bowls were enlarged.
        DOTween.To(() => rotation, (val) => rotation = val, new Vector3(0, 90, 0), duration);
    }

    public void GoToFinalPosition()
    {
        for (int i = 0; i < fluids.Length; i++)
        {
            bowlScales[i] = 1;

            rotation = Quaternion.Euler(0, 90, 0);
        }

        // Starts the "Move" state at normalized time 1, its end pose, with the bowls already at
        // scale 1 and the disk at 90.
        anim.Play("Move", 0, 1);
    }

    void onHideSourceBowls()
    {
        foreach(GameObject o in bowls)
        {
            o.SetActive(false);
        }
        foreach(SourceBowl bowl in fluids)
        {
            bowl.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        GNotify.GAME.Unwatch("mix_hide_src_bowls", onHideSourceBowls);
    }
}
