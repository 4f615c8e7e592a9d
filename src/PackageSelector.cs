/*
 * Carousel of package prefabs. The list items keeps the centre item at index 1, with indexes 0 and
 * 2 on either side and the rest parked far away. A row of dots marks currentIndex, the id of the
 * centre item. Move slides the anchor one step; when the slide ends, it rotates the list and
 * resets the anchor, so the picture stays put while the list catches up. Show and Hide slide the
 * carousel between its scene position and a hidden offset and fade the UI.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class PackageSelector : MonoBehaviour, IPointerDownHandler {
    public System.EventHandler<ConveyorBeltEventArgs> OnSelect;
    public Vector3 hideOffset;
    public Vector3 stepSize;
    public Transform anchorTrans;

    public float moveSpd = 1;

    public GameObject[] prefabs;

    public CanvasGroup uiCanvas;
    public UnityEngine.UI.Image overlay;
    public Camera overlayCamera;

    public Transform indicatorContainer;

    public Sprite circleSprite;

    System.Collections.Generic.List<GameObject> items = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// CanMove is true only while shown and no slide is running, so steps never overlap.
    /// </summary>
    public bool CanMove { get; private set; }
    public bool IsShown { get; private set; }

    Vector3 originPosition;

    int currentIndex = 0;

    public void Show()
    {
        if(IsShown)
        {
            return;
        }

        overlayCamera.gameObject.SetActive(true);

        IsShown = true;
        // Input opens only after the slide-in ends.
        transform.DOMove(originPosition, 0.5f).OnComplete(() =>
            {
                CanMove = true;
            }).SetEase(Ease.OutBack);

        uiCanvas.gameObject.SetActive(true);
        uiCanvas.alpha = 0;
        uiCanvas.DOFade(1, 0.8f);

        overlay.color = Color.clear;
        overlay.gameObject.SetActive(true);
        var col = Color.black;
        col.a = 0.6f;
        overlay.DOColor(col, 0.4f);

        UpdateIndicators(0, true);
    }

    public void Hide()
    {
        if (!IsShown)
        {
            return;
        }

        CanMove = false;

        IsShown = false;

        overlayCamera.gameObject.SetActive(false);

        // Kills a slide-in still running, so its end does not set CanMove while hidden.
        transform.DOKill();
        transform.DOMove(originPosition + hideOffset, 0.5f);
        uiCanvas.gameObject.SetActive(true);
        uiCanvas.DOFade(0, 0.3f).OnComplete(() =>
        {
            uiCanvas.gameObject.SetActive(false);
        });

        overlay.DOColor(Color.clear, 0.3f).OnComplete(() =>
        {
            overlay.gameObject.SetActive(false);
        });
    }

    public void Move(int v)
    {
        if (!CanMove || v == 0)
        {
            return;
        }

        // Any nonzero step is reduced to one slot, so Move(3) moves like Move(1).
        v = v > 0 ? 1 : -1;

        CanMove = false;

        // A positive v shifts the anchor by +stepSize, bringing the item at index 0 to the centre.
        // When the slide completes, the list is rotated to match and the anchor snaps back to
        // zero.
        anchorTrans.DOLocalMove(v * stepSize, 1 / moveSpd).OnComplete(() =>
        {
            CanMove = true;

            ChangePositions(v);

            anchorTrans.localPosition = Vector3.zero;
        });

        // Fades in the dot of the incoming item during the slide. With currentIndex 0 and four
        // items, Move(1) lights dot 3.
        UpdateIndicators(-v, false);
    }

    void Start () {
        // Show slides back to this recorded scene position, so Start must run before Show.
        originPosition = transform.position;

        uiCanvas.gameObject.SetActive(false);

        transform.position = originPosition + hideOffset;

        InitData();
    }

    public void ChangePositions(int index)
    {
        // A negative index moves the first item to the end and counts currentIndex up. A positive
        // index moves the last item to the front and counts down. Both wrap. Example: with items
        // [3,0,1,2] and currentIndex 0, index 1 gives [2,3,0,1] and currentIndex 3, which is the
        // id now at the centre.
        for(int i=0;i<Mathf.Abs(index);i++)
        {
            if (index < 0)
            {
                var moveItem = items[0];
                items.RemoveAt(0);
                items.Add(moveItem);

                currentIndex++;
            }
            else
            {
                var moveItem = items[items.Count - 1];
                items.RemoveAt(items.Count - 1);
                items.Insert(0, moveItem);

                currentIndex--;
            }

            while (currentIndex < 0)
            {
                currentIndex += items.Count;
            }

            while (currentIndex >= items.Count)
            {
                currentIndex -= items.Count;
            }

            UpdateIndicators(0, true);
        }
        

        UpdateItemPositions();
    }

    void InitData()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            var instance = Instantiate<GameObject>(prefabs[i]);
            items.Add(instance);
            instance.transform.SetParent(anchorTrans);
            // Parked far away so it is out of view until UpdateItemPositions places it.
            instance.transform.localPosition = new Vector3(1000, 1000, 1000);

            // itemId is the prefab index, which is also the index of the matching dot created
            // below.
            var item = instance.AddComponent<ConveyorBeltItem>();
            item.itemId = i;

            var ind = new GameObject();
            ind.transform.SetParent(indicatorContainer, false);
            var img = ind.AddComponent<UnityEngine.UI.Image>();
            img.sprite = circleSprite;
            img.color = new Color(1, 1, 1, 0.5f);
        }
        // Moves the last item to the front so prefab 0 sits at index 1, the centre. Four prefabs
        // give [3,0,1,2].
        var instanceItem = items[items.Count - 1];
        items.RemoveAt(items.Count - 1);
        items.Insert(0, instanceItem);
        
        UpdateItemPositions();
    }

    void UpdateItemPositions()
    {
        // Needs at least three items. Index 0 goes to -stepSize, index 1 to zero and index 2 to
        // +stepSize.
        for(int i=0;i<3;i++)
        {
            var item = items[i];
            item.transform.localPosition = stepSize * (i-1);
        }

        for (int i = 3; i < items.Count; i++)
        {
            items[i].transform.localPosition = new Vector3(1000, 1000, 1000);
        }
    }

    /// <summary>
    /// Adds moveIndex to currentIndex and wraps the result into range to pick the lit dot. Only
    /// dots that cross the alpha threshold change: the chosen dot goes to full white, and any other
    /// dot at full alpha drops to half, either at once or over one second.
    /// </summary>
    void UpdateIndicators(int moveIndex, bool instantChange)
    {
        int checkIndex = currentIndex;
        if (moveIndex != 0)
        {
            checkIndex += moveIndex;
            while (checkIndex >= items.Count)
            {
                checkIndex -= items.Count;
            }

            while (checkIndex < 0)
            {
                checkIndex += items.Count;
            }
        }

        for (int i = 0; i < indicatorContainer.childCount; i++)
        {
            var img = indicatorContainer.GetChild(i).GetComponent<UnityEngine.UI.Image>();
            if (img != null)
            {
                if (i == checkIndex)
                {
                    if (img.color.a < 1)
                    {
                        if (instantChange)
                        {
                            img.color = Color.white;
                        }
                        else
                        {
                            img.DOColor(Color.white, 1);
                        }
                    }
                }
                else
                {
                    if (img.color.a >= 1)
                    {
                        if (instantChange)
                        {
                            img.color = new Color(1, 1, 1, 0.5f);
                        }
                        else
                        {
                            img.DOColor(new Color(1, 1, 1, 0.5f), 1);
                        }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update () {
        // Number keys toggle the carousel (1) and step it (2 forward, 3 back).
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (!IsShown)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Move(1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Move(-1);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // pointerEnter is the object under the pointer. Only an object carrying a ConveyorBeltItem
        // raises OnSelect.
        if (eventData.pointerEnter == null)
        {
            return;
        }

        var item = eventData.pointerEnter.GetComponent<ConveyorBeltItem>();
        if (item == null)
        {
            return;
        }

        DraveTia.SoundMaster.Ins.PlayObjectSound("048");

        if (OnSelect != null)
        {
            OnSelect(this, new ConveyorBeltEventArgs(item));
        }
    }
}
