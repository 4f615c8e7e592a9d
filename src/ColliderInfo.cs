using UnityEngine;

/// <summary>
/// On a syringe's tip: the syringe it belongs to.
/// </summary>
public class ColliderInfo : MonoBehaviour
{

    public GameObject Parent;
}
