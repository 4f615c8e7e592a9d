/*
 * Shows a thought bubble that cycles through fruit icons. SetFruits replaces any earlier icons
 * with inactive copies of the matching prefabs; Display reveals them in turn, and Hide deactivates
 * the bubble.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ThinkingBubble : MonoBehaviour
{
    #region Cached Fields

    private GameObject[] fruits;

    #endregion

    /// <summary>
    /// 设置果子
    /// </summary>
    /// <param name="fruitNames"></param>
    /// <param name="prefabs"></param>
    public void SetFruits(string[] fruitNames, GameObject[] prefabs)
    {
        if (fruits != null)
        {
            foreach (var item in fruits)
            {
                Destroy(item);
            }
        }
        // 先去重
        var names = fruitNames.Distinct();
        // Keeps the prefabs' own order, not that of fruitNames, and a name with no matching prefab
        // yields no icon.
        prefabs = prefabs.Where(p => names.Contains(p.name)).ToArray();
        // 合成
        fruits = new GameObject[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            var fruit = Instantiate(prefabs[i]);
            fruit.transform.SetParent(transform.GetChild(0), false);
            fruit.SetActive(false);
            fruits[i] = fruit;
        }
    }

    /// <summary>
    /// 出现
    /// </summary>
    public void Display()
    {
        // Requires SetFruits to have run first. If no icons matched, the bubble stays hidden.
        if (fruits.Length == 0)
            return;
        gameObject.SetActive(true);
        // Hides what an earlier display left showing, so only its first fruit comes up.
        foreach (var fruit in fruits)
        {
            fruit.SetActive(false);
        }
        StartCoroutine(DisplayCoroutine());
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    IEnumerator DisplayCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < fruits.Length; i++)
        {
            var fruit = fruits[i];
            fruit.SetActive(true);
            // Every icon but the last shows for 0.8 s and then hides for 0.2 s, and the last one
            // stays up. Three icons reach the last after 0.2 + 2 × 1 = 2.2 s.
            if (i < fruits.Length - 1)
            {
                yield return new WaitForSeconds(0.8f);
                fruit.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
