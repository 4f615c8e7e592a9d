/*
 * Handles the press-and-release gesture that moves the moulds on the mould-drag screen.
 * OnPointerDown stores the pointer position, and OnPointerUp compares it with the release
 * position. A qualifying release either advances to the next mould or, on the last mould in the
 * list, starts the conveyor belts and runs the finishing sequence. That sequence waits 0.7
 * seconds, then switches the camera and plays the UV transition into the next game step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;


//吐司片-拖动模具界面-拖动模具
//比萨-拖动模具界面-拖动模具
public class ScrollDrag : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    bool isTrue;
    bool isSocend;
    Vector3 start;
    Vector3 end;
    Vector3 swipe;
    void Start()
    {
    }
    void Update()
    {

    }
    public void OnDrag(PointerEventData eventData)
    {
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Multi-touch releases are ignored, matching the guard in OnPointerDown.
        if (PFUtil.IsTouchCountGreaterOne())
            return;
        if (!Singleton<SelectStickController>.Instance.isInput)
            return;
        DraveTia.SoundMaster.Ins.PlayObjectSound("039");
        end = Input.mousePosition;
        swipe = start - end;
        // Both tests together reduce to swipe.x >= 0. Any release level with or left of the press
        // counts, including a tap that does not move.
        if (swipe.x >= 0 && swipe.y <= 0 || swipe.x >= 0 && swipe.y >= 0)
        {
            Singleton<SelectStickController>.Instance.stickMoveGuide.SetActive(false);
            // Clearing isInput makes later releases return at the isInput check until it is set
            // true again, so one gesture moves only one mould.
            Singleton<SelectStickController>.Instance.isInput = false;

            // Only the last entry in mouldList finishes the stage: with three moulds, only the
            // mould at index 2 takes this branch, and the others tween to the next mould.
            if (Singleton<SelectMouldController>.Instance.IMouldController.operationMouldGo == Singleton<SelectMouldController>.Instance.IMouldController.mouldList[Singleton<SelectMouldController>.Instance.IMouldController.mouldList.Count - 1])
            {
                //传送带动起来
                Singleton<SelectStickController>.Instance.SetConveyorBeltsMove(true);
                OnCompleteStick();
            }
            else
            {
                Singleton<SelectMouldController>.Instance.IMouldController.MouldTweenNext();
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (PFUtil.IsTouchCountGreaterOne())
            return;
        // Input.mousePosition is read here instead of eventData, so start and end are in the same
        // screen coordinates that OnPointerUp uses.
        start = Input.mousePosition;
    }
    void OnCompleteStick()
    {
        DraveTia.SoundMaster.Ins.StopObjectSound("00005");
        Singleton<SelectMouldController>.Instance.IMouldController.operationMouldGo.transform.DOMove(Singleton<SelectMouldController>.Instance.IMouldController.mouldOperatorCompletePos.position, 1f).SetEase(Ease.Linear);
        Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>().Miaomiao.Move();
        Singleton<SelectStickController>.Instance.ui.Hide();
        // WaitMoment runs its steps 0.7 seconds later, while the 1 second mould tween is still in
        // progress.
        StartCoroutine(WaitMoment());
    }
    IEnumerator WaitMoment()
    {
        yield return new WaitForSeconds(0.7f);
        Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>().GetComponent<CamManager>().ToImportCam(null, 0f);
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.In, Singleton<SelectStickController>.Instance.NextGameAction);
    }
}
