/*
 * Drives sealing of a packed cover. Prepare tweens the package into the container and, when it
 * arrives, pauses the animator and starts the lever reminder. The first drag after that stops the
 * lever and runs a coroutine that plays the seal animation, sound and effect, then builds a
 * stage-two object from the package and sets Completed. End resets the flags and stops any running
 * seal.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class SealMachine : MonoBehaviour, IDragHandler, IBeginDragHandler {
    public Transform packageContainer;
    public GameObject stage2Pf;
    public SealLeverTour tour;
    public SmartGameEffect sealFx;

    bool readyToSeal = false;
    Animator anim;
    PopCoverStage1 package;
    Coroutine sealRoutine;

    public bool Completed { get; private set; } = false;
    public GameObject CompletedPackage { get; private set; } = null;

    private void Start() {
        anim = GetComponent<Animator>();
    }

    // Notify to seal machine that package is packed in appropriate position.
    public void Prepare(PopCoverStage1 packageToSeal) {
        // readyToSeal is set only when the move tween completes, so drags made before the package
        // arrives are ignored.
        packageToSeal.transform.DOMove(packageContainer.position, 1).OnComplete(() => {
            readyToSeal = true;
            anim.enabled = false;
            tour.enabled = true;
            packageToSeal.transform.SetParent(packageContainer);
        });
        packageToSeal.transform.DORotate(packageContainer.rotation.eulerAngles, 1);
        package = packageToSeal;
    }

    public void End() {
        Completed = false;
        readyToSeal = false;
        if(sealRoutine != null) {
            StopCoroutine(sealRoutine);
            sealRoutine = null;
        }
        CompletedPackage = null;
    }

    public void OnBeginDrag(PointerEventData eventData) {

        if(readyToSeal == false) {
            return;
        }
        // Cleared at once so further drags during the same seal cannot start a second coroutine.
        readyToSeal = false;
        anim.enabled = true;
        tour.StopLeverMovement();
        tour.enabled = false;

        sealRoutine = StartCoroutine(SealCoroutine());
    }

    public void OnDrag(PointerEventData eventData) {
    }

    IEnumerator SealCoroutine() {
        DraveTia.SoundMaster.Ins.PlayObjectSound("051", false);
        anim.SetBool("seal", true);
        yield return new WaitForSeconds(1);
        // Close package finished.
        // Sealing
        sealFx.Play();
        yield return new WaitForSeconds(0.5f);
        anim.SetBool("seal", false);

        var stage2 = Instantiate(stage2Pf);
        // Form destroys the stage-one package object, so package must not be used after this call.
        stage2.GetComponent<PopCoverStage2>().Form(package);
        CompletedPackage = stage2.gameObject;
        Completed = true;
    }
}
