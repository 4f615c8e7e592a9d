/*
 * Lets the player drag a popsicle into a package. Show slides the plate in and spawns the chosen
 * package prefab. Update handles press, drag and release with raycasts, and a drop on the package
 * packs it; Completed turns true once the package has slid aside. Hide slides the plate back and
 * clears the result so a new round can start.
 */
using UnityEngine;
using DG.Tweening;
using DraveTia;

public class PackagePopsicleSelection : MonoBehaviour {
    public PackagePlate plate;
    public Transform plateOrigin;
    public Transform plateTarget;
    public Transform packageParent;
    public Collider tableCollider;

    public GameObject[] packages;

    public Vector3 popPackPosition;

    bool shown;

    public PopCoverStage1 CompleteProduct { get; private set; }
    public bool Completed { get; private set; }

    void Start()
    {
        tableCollider.enabled = false;

        plate.transform.position = plateOrigin.position;
    }

    PopCoverStage1 currentPackage;

    public void Show(int packageIndex)
    {
        shown = true;

        plate.transform.DOMove(plateTarget.position, 0.5f);

        // Destroy is deferred to the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < packageParent.childCount; i++)
        {
            Destroy(packageParent.GetChild(i).gameObject);
        }

        var prefab = packages[packageIndex];
        var instance = Instantiate(prefab);

        instance.transform.SetParent(packageParent, false);
        instance.transform.localScale = Vector3.zero;
        // The package starts at scale zero and pops in after 0.3 s with an overshooting ease,
        // while the plate is still on its 0.5 s move.
        instance.transform.DOScale(1, 0.2f).SetDelay(0.3f).SetEase(Ease.OutBack);
        currentPackage = instance.GetComponent<PopCoverStage1>();

        SoundMaster.Ins.PlayObjectSound("049");
    }

    public void Hide()
    {
        shown = false;
        Completed = false;
        CompleteProduct = null;

        plate.transform.DOMove(plateOrigin.position, 0.5f);
    }

    GameObject pop;
    Vector3 popOrigin;

    void Update()
    {
        // Once a product is set, input is ignored until Hide clears it.
        if (shown && CompleteProduct == null)
        {
            if (Input.GetMouseButton(0))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 3))
                    {
                        if (hit.collider.tag == "Popsicle")
                        {
                            pop = hit.collider.gameObject;
                            popOrigin = pop.transform.position;

                            // The table collider gives the drag raycasts a surface to land on. The
                            // popsicle's own collider is turned off so those raycasts do not hit
                            // the popsicle itself.
                            tableCollider.enabled = true;
                            var col = pop.GetComponentInChildren<Collider>();
                            col.enabled = false;
                            SoundMaster.Ins.PlayObjectSound("012");
                        }
                    }
                }

                // This also runs on the press frame, so the popsicle jumps to the pointer at once.
                // When the ray finds nothing within 3 units, the popsicle stays where it is.
                if (pop != null)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 3))
                    {
                        pop.transform.position = hit.point;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // GetMouseButton is false on the release frame, so the release is handled here.
                if (pop != null)
                {
                    tableCollider.enabled = false;

                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    // Only a drop whose ray hits the package object itself counts. Anything else
                    // sends the popsicle back to where it was picked up.
                    if (Physics.Raycast(ray, out hit, 3) && hit.collider.gameObject == currentPackage.gameObject)
                    {
                        SoundMaster.Ins.PlayObjectSound("046");
                        SoundMaster.Ins.PlayObjectSound("050");
                        currentPackage.Pack(pop, popPackPosition);

                        currentPackage.transform.DOLocalMove(Vector3.right*0.23f, 2).OnComplete(() =>
                        {
                            Completed = true;
                        });
                        // CompleteProduct is set at once, while Completed waits for the package's
                        // 2 s slide to end.
                        CompleteProduct = currentPackage;
                    }
                    else
                    {
                        pop.transform.position = popOrigin;
                    }

                    var col = pop.GetComponentInChildren<Collider>();
                    col.enabled = true;

                    pop = null;
                }
            }
        }
    }
}
