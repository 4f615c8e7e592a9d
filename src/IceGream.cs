using UnityEngine;

/// <summary>
/// A juice layer of a mould, added at run time: while started it rises with the juice the pouring
/// syringe loses (a full syringe fills a mould) until the mould is full.
/// </summary>
public class IceGream : MonoBehaviour
{

    bool started;
    float lastWeight;

    public void SetStartTimer(bool start)
    {
        started = start;
        lastWeight = Singleton<SyringesManager>.Instance.GetBlendShapeWeight();
    }

    void Update()
    {
        if (!started) return;
        float weight = Singleton<SyringesManager>.Instance.GetBlendShapeWeight();
        var scale = transform.localScale;
        scale.y += Mathf.Max(0, lastWeight - weight) / 89;
        transform.localScale = scale;
        lastWeight = weight;
        float total = 0;
        foreach (var layer in GetComponentInParent<Mould>().IceGream)
        {
            total += layer.transform.localScale.y;
        }
        if (total >= 0.99f)
        {
            started = false;
            Singleton<SelectMouldController>.Instance.IsIceGreamComplete = true;
        }
    }
}
