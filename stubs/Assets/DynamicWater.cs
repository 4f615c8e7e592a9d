// Stand-in for the Dynamic Water asset: splashes are recorded, no water surface is simulated.
using System.Collections.Generic;
using UnityEngine;

public class DynamicWater : MonoBehaviour
{
    // host: every splash made on this water, in order.
    public readonly List<(Vector3 pos, float radius, float force)> splashes = new List<(Vector3, float, float)>();

    public void CreateSplash(Vector3 pos, float radius, float force)
    {
        splashes.Add((pos, radius, force));
    }
}

public class DynamicWaterSolverAmbientSimple : MonoBehaviour
{
    public float AmbientWaveHeight { get; set; }
}
