/*
 * Plays one bottle's pour: Pour records the world position once and resets to it each time, tilts
 * through the animator and starts particles after 0.8 s; StopPouring reverses this and lifts the
 * bottle before hiding it.
 */
using System.Collections;
using DG.Tweening;
using DraveTia;
using UnityEngine;

public class FlavorBottle : MonoBehaviour {
    private Animator anim;
    private Vector3 origin;
    private bool originSet = false;

    public ParticleSystem pourFx;
    public GameObject dropFxPf;

    public IEnumerator Pour() {
        gameObject.SetActive(true);
        if (!originSet) {
            origin = transform.position;
            originSet = true;
        }

        transform.position = origin;
        
        anim = GetComponent<Animator>();
        anim.SetBool("pour", true);
        yield return new WaitForSeconds(0.8f);
        
        // 倒原汁音效
        SoundMaster.Ins.PlayObjectSound("013", false, -1f);
        
        pourFx.Play(true);
    }

    public IEnumerator StopPouring() {
        // Uses the animator cached by Pour, so Pour must run first; the final lift by one unit is
        // not awaited.
        pourFx.Stop(true);
        yield return new WaitForSeconds(0.6f);
        anim.SetBool("pour", false);
        yield return new WaitForSeconds(0.6f);
        transform.DOMove(origin + Vector3.up, 0.5f).OnComplete(() => {
            gameObject.SetActive(false);
        });

    }
}
