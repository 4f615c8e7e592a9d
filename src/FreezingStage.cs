/*
 * Runs the freezing stage as a coroutine on the inherited state machine. The character carries the
 * molds to the freezer. The view then moves to the freezer camera, and the molds grow more opaque
 * as the freezer progresses. Next the view moves on and the player drags popsicles onto the export
 * plate. SetData must supply the molds before Freeze runs. Skip stops the coroutine and lays out
 * the end state directly.
 */
using System.Collections;

using DG.Tweening;

using DraveTia;

using UnityEngine;

public class FreezingStage : PFStage
{
    object finalData;
    public override object FinalData { get { return finalData; } }

    public override string StageName { get { return "freezing"; } }

    Camera importCam;
    Camera freezerCam;
    Camera exportCam;

    public Freezer freezer;
    public PopsicleDragDrop dragDrop;
    public Transform miaoMiaoPos;
    public Transform miaoMiaoEndPos;
    public Transform platePos;
    public GameObject[] molds;
    public Transform plateMoveEndPos;
    public FreezerTour tour;

    public override void Initiate()
    {
        // These cameras are looked up by name; freezerCam and exportCam are the destinations of
        // the two camera moves in Freeze.
        importCam = PFG.Ins.cameraList.GetComp<Camera>("送入冰箱_活动");
        freezerCam = PFG.Ins.cameraList.GetComp<Camera>("冰箱");
        exportCam = PFG.Ins.cameraList.GetComp<Camera>("取冰棒");

        DefaultProcedure = new ProcedureAction(Freeze);

        StartStateMachine();
    }

    public override void SetData(object data)
    {
        // Data that is not a GameObject array leaves molds null.
        molds = data as GameObject[];
    }

    public override void Skip()
    {
        StopStateMachine();        
        // This is the alpha that Freeze's formula reaches at a Progress of 1.
        UpdateMoldAlpha(.9f);
        finalData = molds;

        // Skip fills the plate in array order, while the drag path fills it in the order the
        // popsicles are dropped.
        dragDrop.targetPlate.FillPopsicles(molds);
        foreach (var mold in molds)
        {
            freezer.AddColdFx(mold);
        }
    }


    private IEnumerator Freeze()
    {
        DataCollector.CollectSectionByAge("场景时长-旋转冰箱及取出雪糕");
        DataCollector.CollectByAge("xggc066", "场景进入-旋转冰箱及取出雪糕");

        CharMiaomiao miao = PFG.Ins.miaoMiao.GetComponent<CharMiaomiao>();

        miao.transform.position = miaoMiaoPos.transform.position;
        miao.transform.rotation = miaoMiaoPos.transform.rotation;

        miao.gameObject.SetActive(true);
        miao.GetComponent<Animator>().ResetTrigger("putdown");
        miao.GetComponent<Animator>().ResetTrigger("pickup");
        miao.SetWalk(false);
        miao.bowlObj.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        miao.Pickup();
        // Slot poses come from platePos, but the molds are parented to the plate the character
        // holds, so they follow its animation.
        PutMoldToPlate(this.molds, this.platePos, miao.plate.transform);

        PreparePops();

        yield return new WaitForSeconds(0.5f);

        miao.SetWalk(true);

        yield return miao.transform.DORotateQuaternion(this.miaoMiaoEndPos.rotation, 1f).WaitForCompletion();
        miao.SetWalk(false);

        yield return new WaitForSeconds(0.5f);
        this.freezer.OpenDoor();

        yield return new WaitForSeconds(0.5f);
        miao.Putdown();
        // With no parent given, the freezer is both the slot source and the parent.
        PutMoldToPlate(this.molds, this.freezer.transform);

        yield return new WaitForSeconds(0.5f);

        yield return CameraUtil.MoveCameraYield(Camera.main, freezerCam, 1f, true);

        this.tour.enabled = true;
        freezer.GetReady(this.molds);

        yield return new WaitForSeconds(0.5f);

        // This polls once per frame; a Progress of 0.5 gives an alpha of 0.5 + 0.2 = 0.7.
        while(!freezer.FreezeCompleted)
        {
            UpdateMoldAlpha(.5f + freezer.Progress * .4f);
            yield return null;
        }
        this.tour.enabled = false;

        yield return new WaitForSeconds(0.5f);
        yield return CameraUtil.MoveCameraYield(Camera.main, exportCam, 1f);

        this.dragDrop.targetPlate.gameObject.SetActive(true);
        this.dragDrop.targetPlate.transform.DOMove(this.plateMoveEndPos.position, .5f);
        
        yield return new WaitForSeconds(1f);

        this.dragDrop.StartProcess(this.molds);

        while(!dragDrop.Completed)
        {
            yield return null;
        }
        // FinalData is set only after the drag ends, so it lists the molds in drop order.
        this.finalData = this.dragDrop.finalData;

        this.NextStage();
    }

    /// <summary>
    /// Mold i takes the local position, rotation and scale of plate child i, applied under parent.
    /// plate needs at least as many children as there are molds.
    /// </summary>
    public static void PutMoldToPlate(GameObject[] molds, Transform plate, Transform parent = null)
    {
        if (parent == null)
        {
            parent = plate;
        }

        for (int i=0;i<molds.Length;i++)
        {
            var mold = molds[i];
            var pos = plate.GetChild(i);

            mold.transform.SetParent(parent);
            mold.transform.localPosition = pos.localPosition;
            mold.transform.localRotation = pos.localRotation;
            mold.transform.localScale = pos.localScale;
        }
    }

    private void PreparePops()
    {
        foreach(var pop in molds)
        {
            var body = pop.transform.GetChild(0).FindChild("雪糕").FindChild("冰冻");
            if (body != null)
            {
                body.gameObject.SetActive(true);
            }
            // Every existing collider is removed so only the box added below answers raycasts;
            // Destroy takes effect at the end of the frame.
            var colliders = pop.GetComponentsInChildren<Collider>();

            foreach(var col in colliders)
            {
                GameObject.Destroy(col);
            }

            var popBody = pop.transform.GetChild(0);
            popBody.localPosition = Vector3.zero;
            var popBodyRenderer = popBody.GetComponent<Renderer>();

            
            // The box sits on the popsicle root, so pointer hits name the object PopsicleDragDrop
            // looks up in its mold array. Its center is the offset of the body's world bounds
            // center from the root's position.
            var collider = pop.AddComponent<BoxCollider>();
            collider.center = popBodyRenderer.bounds.center - pop.transform.position;
            collider.size = popBodyRenderer.bounds.size;
        }
    }

    void UpdateMoldAlpha(float alpha)
    {
        foreach(var mold in molds)
        {
            var renderers = mold.GetComponentsInChildren<Renderer>();
            foreach(var rd in renderers)
            {
                // Reading rd.material gives each renderer its own material copy with an instance
                // suffix on its name, so the prefix test still matches.
                if (rd.material.name.StartsWith("Mould")|| rd.material.name.StartsWith("冰冻"))
                {
                    var color = rd.material.GetColor("_Color");
                    color.a = alpha;
                    rd.material.SetColor("_Color", color);
                }
            }
        }
    }

    public override void OnNextStage()
    {
        base.OnNextStage();

        this.tour.enabled = false;
        DataCollector.StopSection("场景时长-旋转冰箱及取出雪糕");
    }

}
