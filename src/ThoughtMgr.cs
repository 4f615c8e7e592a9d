/*
 * Shows random sprites from the candyui resources folder in an endless cycle: the image scales up
 * over 0.25s, holds for 5s, shrinks to zero, then the next sprite is picked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ThoughtMgr : MonoBehaviour
{
    public GameObject imag;
    Sprite[] sprites;
    void Start()
    {
        sprites = Resources.LoadAll<Sprite>("candyui");
        ShowSprite();
    }

    void Update()
    {

    }

    float timer;
    void ShowSprite()
    {
        // At least one sprite must be loaded. With none, index 0 is out of range.
        Sprite sp= sprites[Random.Range(0, sprites.Length)] ;

        imag.GetComponent<Image>().sprite = sp;
        imag.transform.DOScale(new Vector3(1,1,1), 0.25f).SetEase(Ease.Linear).OnComplete(()=> { 
            imag.transform.DOScale(new Vector3(0, 0, 0), 0.25f).SetDelay(5).SetEase(Ease.Linear).OnComplete(()=> {
                // Calling again from the completion callback keeps the cycle going without Update.
                ShowSprite();
          });

        });


    }
}
