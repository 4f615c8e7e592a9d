/*
 * Measures how far the pointer circles a watermelon on screen while it is held over a collider
 * whose name contains "Collider". Once the clockwise turning adds up to 360 degrees, it hides the
 * guide line and plays a tween chain that removes the skin and moves the flesh. The centre is
 * obj's screen position, taken once in Start, so later movement of obj does not shift it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class WatermelonDrag : MonoBehaviour
{
    public Transform obj;
    public GameObject Target;
    public GameObject WatermelonSkin;
    public GameObject WatermelonMeat;

    List<Vector3> posList;

    bool isStart;

    Vector3 startPos;
    Vector3 prePos;
    bool isComplete = false;
    float angleAll = 0;
    // Use this for initialization
    void Start()
    {
        startPos = Camera.main.WorldToScreenPoint(obj.position);
        isStart = true;

    }

    // Update is called once per frame
    void Update()
    {
      
        if (Input.GetMouseButtonDown(0))
        {
            if(!isComplete)
            {
                DraveTia.SoundMaster.Ins.PlayObjectSound("065", false, -1);
            }
            // Each press resets the reference point, so a new stroke does not count the jump from
            // where the last one ended.
            prePos = Input.mousePosition;
        }
        if (!isStart) return;

        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            foreach (RaycastHit hit in hits)
            {

                if (hit.collider.name.Contains("Collider"))
                {

                    Vector3 startDir = prePos - startPos;
                    Vector3 endDir = Input.mousePosition - startPos;
                    float angle = Vector3.Angle(startDir, endDir);
                    // Only clockwise screen turns add: the cross product's z is negative when
                    // endDir lies clockwise of startDir. Counter-clockwise motion adds nothing but
                    // still moves prePos. Four clockwise quarter turns of 90 reach 360.
                    if (Vector3.Cross(startDir, endDir).z < 0)
                    {
                        angleAll += angle;
                    }

                    // After the first matching hit, prePos equals the pointer, so further matching
                    // hits in the same frame add 0.
                    prePos = Input.mousePosition;

                }
            }
        }
        if (angleAll >= 360)
        {
            isComplete = true;
            // Clearing isStart makes later frames return early, so this block and the tween chain
            // run only once.
            isStart = false;
            Debug.Log("切完西瓜皮");
            Singleton<CutFruitController>.Instance.IGuideLinesController.HideGuideLine();
           
            HideWatermelonSkin();
        }
    }

    void HideWatermelonSkin()
    {
        // The steps run in sequence: lift, hide the skin, rotate, then move and scale together;
        // the guide line is set after the scale finishes.
        WatermelonMeat.gameObject.transform.DOMoveY(1.462f, 0.5f).SetEase(Ease.Linear).OnComplete(()=> {
            WatermelonSkin.SetActive(false);
            WatermelonMeat.transform.DORotate(new Vector3(0, 0, -180), 0.2f).SetEase(Ease.Linear).OnComplete(()=> {
                WatermelonMeat.transform.DOMove(new Vector3(-0.868f, 0.809f, 2.804f), 0.1f).SetEase(Ease.Linear);
                WatermelonMeat.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f).SetEase(Ease.Linear).OnComplete(()=> {
                    Singleton<CutFruitController>.Instance.IGuideLinesController.SetWatermelonGuiLine();
                });
            });
        });
        
        


    }

    static DG.Tweening.TweenCallback nb;

    


}
