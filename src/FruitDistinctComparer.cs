/*
 * Compares GameObjects by name alone, so distinct or set operations treat same-named objects as
 * duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FruitDistinctComparer : IEqualityComparer<GameObject> {
    public bool Equals(GameObject x, GameObject y) {
        return x.name.Equals(y.name);
    }

    public int GetHashCode(GameObject obj) {
        return obj.name.GetHashCode();
    }
}
