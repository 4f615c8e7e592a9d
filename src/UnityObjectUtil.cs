/*
 * Extension helpers that set a transform's position in local or world space and format vectors
 * with three decimals.
 */
using UnityEngine;

public static class UnityObjectUtil {

    public static void SetPosition (this Transform trans, Vector3 position, bool isLocalPosition = false) {
        if(isLocalPosition) {
            trans.localPosition = position;
        }else {
            trans.position = position;
        }
    }

    public static string ToPreciseString (this Vector3 vec) {
        // For example, (1.5, 0, -2) prints as (x=1.500, y=0.000, z=-2.000).
        return string.Format("(x={0:0.000}, y={1:0.000}, z={2:0.000})", vec.x, vec.y, vec.z);
    }

    public static string ToPreciseString (this Vector2 vec) {
        return string.Format("(x={0:0.000}, y={1:0.000})", vec.x, vec.y);
    }
}
