using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a popsicle is made of: how many source juices went in and which fruits.
/// </summary>
public class PopsicleData : MonoBehaviour
{

    public int SourceCount = 1;
    public List<string> Fruits = new List<string>();

    public void CopyTo(PopsicleData target)
    {
        target.SourceCount = SourceCount;
        target.Fruits = new List<string>(Fruits);
    }
}
