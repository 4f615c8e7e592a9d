// Stand-in for the BezierCurve asset script: a Bézier curve over serialized control points.
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    // Control points, local to this transform.
    public Vector3[] points = new Vector3[0];

    // The point at t (0..1) of the Bézier curve of all the control points, in the same local space.
    public Vector3 GetVector(float t)
    {
        var p = (Vector3[])points.Clone();
        for (int n = p.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                p[i] = Vector3.Lerp(p[i], p[i + 1], t);
            }
        }
        return p[0];
    }
}
