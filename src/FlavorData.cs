/*
 * One bowl's result: its mixed color and its count of distinct flavors, 0 to 2.
 */
using UnityEngine;

public class FlavorData {
    public Color color;
    public int flavorCount;
}
