/*
 * Small helpers: an in-place random shuffle and a check for multi-touch on mobile.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PFUtil {

    public static void Shuffle<T> (IList<T> items) {
        int n = items.Count;
        // This is Fisher–Yates: each pass swaps index n with a random index from 0 to n inclusive.
        // Lists of 0 or 1 items stay unchanged.
        while (n-- > 1) {
            int k = UnityEngine.Random.Range(0, n + 1);
            var temp = items[n];
            items[n] = items[k];
            items[k] = temp;
        }
    }

    public static bool IsTouchCountGreaterOne () {
        // Other platforms return false whatever Input.touchCount holds.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if(Input.touchCount > 1) {
                return true;
            }
        }
        return false;
    }
}
