/*
 * Cycles customers through the shop in shuffled prefab order. Each prefab is instantiated the
 * first time its turn comes and reused after wrap-around. NextChar walks the current buyer to
 * exitTrans, deactivating it on arrival. It then places the next one at enterTrans and walks it to
 * interactTrans. The F key calls NextChar.
 */
using DG.Tweening;
using UnityEngine;

public class CharManager : MonoBehaviour
{
    public GameObject[] charPfs;
    public Transform enterTrans, interactTrans, exitTrans;
    public GameObject[] fruitIconPrefabs;

    private int currentIndex;
    private GameObject[] chars;

    /// <summary>
    /// Null before the first NextChar, while currentIndex is -1, or when the slot has no instance
    /// yet.
    /// </summary>
    public CharBuyer CurrentBuyer
    {
        get
        {
            if(currentIndex >= 0)
            {
                var currentChar = chars[currentIndex];
                if (currentChar != null)
                {
                    return currentChar.GetComponent<CharBuyer>();
                }
            }
            return null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Sized after the shuffle source, so instance slots line up with charPfs indices in their
        // shuffled order.
        chars = new GameObject[charPfs.Length];
        currentIndex = -1;
        PFUtil.Shuffle(charPfs);
        PFUtil.Shuffle(charPfs);
        PFUtil.Shuffle(charPfs);
        PFUtil.Shuffle(charPfs);
        PFUtil.Shuffle(charPfs);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F))
        {
            NextChar();
        }
    }

    public void NextChar()
    {
        if(CurrentBuyer != null)
        {
            var currentBuyer = CurrentBuyer;
            currentBuyer.MoveTo(exitTrans, 1.8f, true, delegate ()
            {
                currentBuyer.gameObject.SetActive(false);
            });
        }
        // With 3 prefabs the index goes -1, 0, 1, 2, 0, so the first call starts at slot 0.
        currentIndex = (currentIndex + 1) % charPfs.Length;
        if (chars[currentIndex] == null)
        {
            var pf = charPfs[currentIndex];
            var go = GameObject.Instantiate(pf);
            go.transform.SetParent(transform);
            chars[currentIndex] = go;
        }
        var nextBuyer = chars[currentIndex].GetComponent<CharBuyer>();
        nextBuyer.gameObject.SetActive(true);
        nextBuyer.transform.position = enterTrans.position;
        nextBuyer.transform.rotation = enterTrans.rotation;
        // CurrentBuyer now reads the new index, so this moves the incoming buyer, not the leaving
        // one.
        CurrentBuyer.MoveTo(interactTrans, 2f, false);
    }
}
