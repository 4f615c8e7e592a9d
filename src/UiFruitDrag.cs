/*
 * Connects the conveyor belt to the cutting scene. Selecting an item spawns its prefab and fills
 * the plates. Starting a drag picks the name, sound and guide-line child. Dropping over the
 * trigger collider records analytics, binds that guide-line controller and moves the camera in.
 * Init must run first, since it caches the belt and controller and subscribes the three handlers;
 * StopDrag removes them. The drag-start and drop handlers share state through fruitName, which the
 * drop step uses to find the guide-line child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UiFruitDrag:MonoBehaviour
{

    public GameObject[] Perfabs;
    public GameObject PrefabsParent;
    /// <summary>
    /// Item id of the last valid drop, written in ItemDragValidate.
    /// </summary>
    int index;
    bool isShow;
    /// <summary>
    /// 生成的水果Perfabs
    /// </summary>
    public GameObject Fruit { get; private set; }
    public PFConveyorBelt ui { get; private set; }

    CutFruitController cutFruitController;

    /// <summary>
    /// 创建一个水果对象
    /// </summary>
    /// <param name="itemId"></param>
    public void CreateFruitGo(int itemId)
    {
        // Only one spawned prefab exists at a time: the previous one is destroyed, then a new one
        // is created using the item id as an index into Perfabs.
        Destroy(Fruit);
        GameObject go = Instantiate(Perfabs[itemId]);
        go.transform.SetParent(PrefabsParent.transform);
        Fruit = go;
    }

    public void Init()
    {
        // Both are cached before StartDrag, which subscribes on ui and would throw on a null ui.
        ui = PFG.Ins.ui.belt;
        cutFruitController = Singleton<CutFruitController>.Instance;
        StartDrag();
    }

    public void StartDrag()
    {
        // Calling StartDrag again without StopDrag adds each handler a second time, as with any C#
        // event.
        ui.OnDragStart += ItemDragStart;
        ui.OnDragStop += ItemDragValidate;
        ui.OnSelect += ItemSelect;
    }

    public void StopDrag()
    {
        // Returns quietly when Init never ran.
        if (ui == null) return;

        ui.CanDrag = false;
        ui.OnDragStop -= ItemDragValidate;
        ui.OnSelect -= ItemSelect;
        ui.OnDragStart -= ItemDragStart;
        ui.Hide();
    }

    private void ItemDragStart(object sender, ConveyorBeltEventArgs e)
    {
        SetFruitString(e.CurrentItem.itemId);
    }
    /// <summary>
    /// 拖出对象动作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ItemDragValidate(object sender, ConveyorBeltDragValidationArgs e)
    {
        // Expects a PriceTag among the dragged item's children; its buyProp.IsCanDrag gates the
        // drop below.
        PriceTag m_PriceTag = e.CurrentItem.GetComponentInChildren<PriceTag>();
        Debug.Log(m_PriceTag.buyProp.IsCanDrag);
        
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Every collider under the pointer is checked, so the trigger counts even when another
        // collider lies in front of it.
        RaycastHit[] hits = Physics.RaycastAll(ray);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.name == "水果拖出触发器"&& m_PriceTag.buyProp.IsCanDrag)
            {
                DraveTia.SoundMaster.Ins.PlayObjectSound("028", false, -1f);
                // The fixed key list and a label built from fruitName go to
                // DataCollector.CollectByAge.
                string[] keys = new string[] { "xggc043", "xggc044", "xggc045", "xggc046", "xggc047", "xggc048" };

                DataCollector.CollectByAge(keys, "-切"+ fruitName + "-道具使用明细");

                Debug.Log("切水果-道具使用明细");
               
                // Marking the drop valid, storing the id and binding the controller happen once,
                // on the first trigger hit; break stops later hits from repeating them.
                e.IsValid = true;
                index = e.CurrentItem.itemId;

                GetGuideLine();

                // ShowFruitGuideLines is handed to the camera manager as a callback; it reads
                // IGuideLinesController, which GetGuideLine set just before.
                Singleton<CamManager>.Instance.ToCutFruitCloseCam(ShowFruitGuideLines);
                cutFruitController.BoxCollider.SetActive(true);

                break;

            }
           
           
        }

        // Runs whether or not the drop was valid.
        e.CurrentItem.Show();
    }

    private void ShowFruitGuideLines()
    {
        cutFruitController.IGuideLinesController.ShowFruitGuideLines(0);
    }

    private void ItemSelect(object sender, ConveyorBeltEventArgs e)
    {
        DraveTia.SoundMaster.Ins.PlayObjectSound("012", false, -1f);
        cutFruitController.UiController.DestoryCutFruitOkBtnTrigger();
        CreateFruitGo(e.CurrentItem.itemId);
        // Selecting hides the belt and disables dragging until something sets CanDrag again.
        ui.CanDrag = false;
        ui.Hide();
        Singleton<PlateController>.Instance.SetFruitPerfabsInPlates(e.CurrentItem.itemId);
        if (Fruit != null)
        {
            Fruit.SetActive(true);
        }
        cutFruitController.CutFruitCollider.GetComponent<BoxCollider>().enabled=false;
    }

    

    void GetGuideLine()
    {        
        // Finds the GuideLineGo child whose name equals fruitName. This relies on SetFruitString
        // having run at drag start, and on the child names matching those strings.
        cutFruitController.IGuideLinesController = cutFruitController.GuideLineGo.transform.Find(fruitName).GetComponent<GuideLinesController>();
    }

    string fruitName;
    bool isValid;
    /// <summary>
    /// Item ids 0 to 8 each map to the GuideLineGo child with the same index. Each case sets
    /// fruitName, plays a sound, activates that child and sets its starting MoveDistance. Any other
    /// id changes nothing, so fruitName keeps its value from the previous drag.
    /// </summary>
    void SetFruitString(int index)
    {
        switch (index)
        {
            case 0:
                fruitName = "猕猴桃";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02005");
                cutFruitController.GuideLineGo.transform.GetChild(0).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(0).GetComponent<GuideLinesController>().MoveDistance = -0.873f;
                break;
            case 1:
                fruitName = "香蕉";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02004");
                cutFruitController.GuideLineGo.transform.GetChild(1).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(1).GetComponent<GuideLinesController>().MoveDistance = -1.006f;
                // Resets IsBananaSecond and bananaIndex so a repeated drag does not carry them
                // over.
                cutFruitController.GuideLineGo.transform.GetChild(1).GetComponent<GuideLinesController>().IsBananaSecond = false;
                cutFruitController.bananaIndex = 0;
                break;
            case 2:
                fruitName = "苹果";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02001");
                cutFruitController.GuideLineGo.transform.GetChild(2).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(2).GetComponent<GuideLinesController>().MoveDistance = -0.827f;
                break;
            case 3:
                fruitName = "辣椒";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02009");
                cutFruitController.GuideLineGo.transform.GetChild(3).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(3).GetComponent<GuideLinesController>().MoveDistance = -0.966f;
                break;
            case 4:
                fruitName = "生姜";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02006");
                cutFruitController.GuideLineGo.transform.GetChild(4).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(4).GetComponent<GuideLinesController>().MoveDistance = -0.955f;
                break;
            case 5:
                fruitName = "洋葱";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02007");
                cutFruitController.GuideLineGo.transform.GetChild(5).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(5).GetComponent<GuideLinesController>().MoveDistance = -0.941f;
                break;
            case 6:
                fruitName = "杨桃";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02002");
                cutFruitController.GuideLineGo.transform.GetChild(6).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(6).GetComponent<GuideLinesController>().MoveDistance = -0.9544f;
                break;
            case 7:
                fruitName = "巧克力";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02008");
                cutFruitController.GuideLineGo.transform.GetChild(7).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(7).GetComponent<GuideLinesController>().MoveDistance = -0.955f;
                // Clears Chocolate when it exists, so a new drag starts without entries left from
                // the last one.
                if(cutFruitController.GuideLineGo.transform.GetChild(7).GetComponent<GuideLinesController>().Chocolate != null)
                {
                    cutFruitController.GuideLineGo.transform.GetChild(7).GetComponent<GuideLinesController>().Chocolate.Clear();
                }                
                break;
            case 8:
                fruitName = "西瓜";
                DraveTia.SoundMaster.Ins.PlayObjectSoundTo("02003");
                cutFruitController.GuideLineGo.transform.GetChild(8).gameObject.SetActive(true);
                cutFruitController.GuideLineGo.transform.GetChild(8).GetComponent<GuideLinesController>().MoveDistance = -0.95f;
                break;


        }
    }
}
