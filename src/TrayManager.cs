/*
 * Switches from mixing bowls to fruit bowls and empties a source bowl after a delay.
 */
using System.Collections;
using UnityEngine;

public class TrayManager : MonoBehaviour
{
    public SourceBowl[] Bowls;
    public GameObject MixingBowls;
    public GameObject FruitBowls;

    public IEnumerator HideBowl(int index)
    {        
        yield return new WaitForSeconds(0.5f);        
        // The bowl is set to 1 at once, then Fill runs as its own coroutine, so HideBowl ends
        // without waiting for it.
        Bowls[index].InstantFill(1);
        StartCoroutine(Bowls[index].Fill(0, 0.5f));
       
    }

    //Show fruit bowls
    public void SetBowlsEnable()
    {
        MixingBowls.SetActive(false);
        FruitBowls.SetActive(true);
    }
}
