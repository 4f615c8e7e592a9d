/*
 * Reacts to objects whose name contains "Collider". On entry it calls SyringesEnter on the
 * SyringesInput found through that object's ColliderInfo.Parent. On exit it asks SyringesManager
 * to enable syringe colliders again.
 */
using UnityEngine;

public class MouldCollider : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.LogError("Enter：开始加原汁");
        if (other.name.Contains("Collider"))
        {
            other.transform.GetComponent<ColliderInfo>().Parent.GetComponent<SyringesInput>().SyringesEnter();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Debug.Log("Exit：" + other.transform.parent);
        if (other.name.Contains("Collider"))
        {
            Singleton<SyringesManager>.Instance.SetEnableCollider(true);
        }

    }

    void OnTriggerStay(Collider other)
    {
    }
}
