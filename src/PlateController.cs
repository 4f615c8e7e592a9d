using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The plates by the board: each chosen fruit fills the next plate with its pieces. In the fruit
/// step the player drags the pieces into the moulds, three to a mould.
/// </summary>
public class PlateController : Singleton<PlateController>, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    // A plate piece per belt item, named as the fruit.
    public GameObject[] PiecePrefabs;
    // The plates in order; a plate's children are the places of its pieces.
    public Transform[] Plates;

    int plateCount;
    int placed;
    Transform piece;
    Vector3 offset;
    float depth;

    public void SetFruitPerfabsInPlates(int itemId)
    {
        if (plateCount == Plates.Length) return;
        Transform plate = Plates[plateCount++];
        for (int i = 0; i < plate.childCount; i++)
        {
            var go = Instantiate(PiecePrefabs[itemId], plate.GetChild(i));
            go.name = PiecePrefabs[itemId].name;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        piece = null;
        GameObject hit = eventData.pointerCurrentRaycast.gameObject;
        if (Singleton<SelectMouldController>.Instance.mouldOperatorType != MouldOperatorType.AddFruit || hit == gameObject) return;
        piece = hit.transform;
        piece.DOKill();
        depth = Camera.main.WorldToScreenPoint(piece.position).z;
        offset = piece.position - PointerAt(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (piece != null)
        {
            piece.position = PointerAt(eventData.position) + offset;
        }
    }

    /// <summary>
    /// Dropped on a mould's fruit slots (MouldController.FruitSlots, one child per mould) with a
    /// slot free, the piece stays in the mould, whose data lists each of its fruits once; else it
    /// goes back to its plate.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (piece == null) return;
        var select = Singleton<SelectMouldController>.Instance;
        var moulds = select.IMouldController;
        Mould mould = null;
        foreach (var hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(eventData.position)))
        {
            for (int i = 0; i < moulds.mouldList.Count; i++)
            {
                if (hit.transform == moulds.FruitSlots.GetChild(i))
                {
                    mould = moulds.mouldList[i].GetComponent<Mould>();
                }
            }
        }
        Transform fruitParent = mould != null ? mould.FruitParent.transform : null;
        if (mould == null || fruitParent.childCount == mould.FruitPos.Count)
        {
            piece.DOLocalMove(Vector3.zero, 0.3f);
            piece = null;
            return;
        }
        piece.SetParent(fruitParent);
        piece.position = mould.FruitPos[fruitParent.childCount - 1].position;
        var data = mould.GetComponent<PopsicleData>();
        if (!data.Fruits.Contains(piece.name))
        {
            data.Fruits.Add(piece.name);
        }
        piece = null;
        placed++;
        SelectMouldController.m_mouldAddFruitCount = moulds.mouldList.FindAll(m =>
        {
            var full = m.GetComponent<Mould>();
            return full.FruitParent.transform.childCount == full.FruitPos.Count;
        }).Count;
        Singleton<CutFruitController>.Instance.UiController.ShowPickUpBtnEffect(true, placed);
    }

    Vector3 PointerAt(Vector2 screen)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth));
    }
}
