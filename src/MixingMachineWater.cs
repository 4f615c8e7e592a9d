/*
 * Drives the mixer's water surface. Spin and StopSpinning switch a speed that Update ramps up and
 * down; that speed turns the water, sets a shader value and sends splashes. SetWaterLevel moves
 * the water's height and wave strength.
 */
using UnityEngine;
// ReSharper disable InconsistentNaming

/// <summary>
/// 搅拌机水
/// </summary>
public class MixingMachineWater : MonoBehaviour
{
    public Vector2 waterLevelRange;
    public float maxMixingSpd;
    public float mixingSpdChangeTime;
    public float bumpScale;
    public Renderer waterRend;
    public DynamicWater water;
    public SmartGameEffect splashFx;
    public bool test;

    private Vector3 splashVec;

    // Use this for initialization
    void Start()
    {
        splashVec = new Vector3(1.937f, 0f, 2.556f);
    }

    private void OnDestroy()
    {
    }

    private float mixingSpd;
    private bool isOn = false;

    // Update is called once per frame
    void Update()
    {
        if (isOn)
        {
            // Rises to maxMixingSpd over mixingSpdChangeTime seconds and falls three times slower.
            // With a max of 10 and a change time of 2, it climbs 5 per second and falls about 1.67
            // per second, so it takes 6 s to stop.
            mixingSpd = Mathf.Min(mixingSpd + maxMixingSpd * Time.deltaTime / mixingSpdChangeTime, maxMixingSpd);
            // Splash strength scales with the speed fraction, up to 0.15 at full speed.
            water.CreateSplash(splashVec, 0.15f, 0.15f * mixingSpd / maxMixingSpd);
        }
        else
        {
            mixingSpd = Mathf.Max(mixingSpd - maxMixingSpd * Time.deltaTime / mixingSpdChangeTime / 3f, 0f);
        }

        waterRend.material.SetFloat("_RotVal", mixingSpd * bumpScale / maxMixingSpd);
        // The speed is applied as degrees per frame, not per second.
        transform.Rotate(new Vector3(0, mixingSpd, 0));
    }

    public void Spin()
    {
        isOn = true;
        var col = water.GetComponent<Collider>();
        // Splashes use the fixed horizontal point set in Start, at the height of the water
        // collider's centre.
        splashVec.y = col.bounds.center.y;

        splashFx.Play();
    }

    public void StopSpinning()
    {
        isOn = false;
        splashFx.Hide();
    }

    internal void SetWaterLevel(float level)
    {
        // Level 0 puts the water at waterLevelRange.x and level 1 at waterLevelRange.y; Mathf.Lerp
        // clamps the level.
        transform.position = new Vector3(transform.position.x, Mathf.Lerp(waterLevelRange.x, waterLevelRange.y, level), transform.position.z);
        var ambientSolver = water.GetComponent<DynamicWaterSolverAmbientSimple>();
        if(ambientSolver != null)
        {
            // No ambient waves up to level 0.15, then rising to 0.015 at level 1. Level 0.575
            // gives 0.425 / 0.85 = 0.5, so 0.0075.
            ambientSolver.AmbientWaveHeight = Mathf.Lerp(0f, 0.015f, Mathf.Max(0f, (level - 0.15f) / 0.85f));
        }
    }
}
