/*
 * Lets the player drag molds onto the export plate once StartProcess supplies them. A press on a
 * mold snaps it under the pointer, Update keeps it there, and release raycasts. A hit on the plate
 * stores the mold in finalData at the plate's current slot and adds it there, and one slot per
 * mold sets Completed. Any other release tweens the mold back and blocks it until the tween ends.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

public class PopsicleDragDrop : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    GameObject[] molds;

    public FreezerExportPlate targetPlate;
    public GameObject[] finalData;

    public bool Started { get; private set; }
    public bool Completed { get; private set; }

    GameObject selectedMold;
    Vector3 originPos;
    Vector3 originSelectedPos;
    float targetZ;

    List<GameObject> notDraggables = new List<GameObject>();

    public void StartProcess(GameObject[] molds)
    {
        this.Started = true;
        this.molds = molds;
        finalData = new GameObject[molds.Length];
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!Started)
        {
            return;
        }

        if (notDraggables.Contains(eventData.pointerEnter))
        {
            return;
        }

        if (Array.IndexOf(this.molds, eventData.pointerEnter) >= 0)
        {
            DraveTia.SoundMaster.Ins.PlayObjectSound("012");

            selectedMold = eventData.pointerEnter;
            originPos = selectedMold.transform.position;

            targetZ = selectedMold.transform.position.z + .5f;
            // The first snapped position is kept as the destination of the return tween.
            originSelectedPos = UpdatePopsiclePosition();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (selectedMold != null)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            // Layer mask 2 is the bit for layer 1, so only colliders on that layer count as drop
            // targets; a drop on any other of them sends the popsicle back too.
            if (Physics.Raycast(ray, out hit, 10f, 2) && hit.collider.gameObject == this.targetPlate.gameObject) //放到平台了
            {
                // The index is read before AddPopsicle advances it, so finalData slot i holds the
                // popsicle in plate slot i.
                finalData[targetPlate.PopIndex] = selectedMold;
                targetPlate.AddPopsicle(selectedMold);
                if (targetPlate.PopIndex >= molds.Length)
                {
                    this.Completed = true;
                }
            }
            else  //放回
            {
                this.notDraggables.Add(selectedMold);
                var pop = selectedMold;
                var pos = originPos;
                this.selectedMold.transform.DOMove(originSelectedPos, .5f).OnComplete(()=>
                {
                    notDraggables.Remove(pop);
                    // The tween ends at the first drag point, and then the mold jumps back to
                    // where it sat before the press.
                    pop.transform.position = pos;
                });
            }

            selectedMold = null;
        }
    }

    void Update()
    {
        if (!Started || selectedMold == null)
            return;

        UpdatePopsiclePosition();
    }

    private Vector3 UpdatePopsiclePosition()
    {
        var pos = Input.mousePosition;
        // The depth for ScreenToWorldPoint is camera z minus targetZ: camera z 5 and mold z 1 give
        // targetZ 1.5 and depth 3.5.
        pos.z = Camera.main.transform.position.z - targetZ;
        var worldPos = Camera.main.ScreenToWorldPoint(pos);

        selectedMold.transform.position = worldPos;
        return worldPos;
    }
}
