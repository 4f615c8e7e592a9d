/*
 * Looks up a color by an exact ordered flavor pair; the first matching item wins and no match
 * gives magenta.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "SO/FlavorConfig", fileName = "flavor_config", order = 100)]
public class FlavorConfig : ScriptableObject {
    public FlavorConfigItem[] items;

    public Color GetColor(int fir, int sec) {
        // (a, b) and (b, a) are separate entries.
        var item = items.Where(a => a.from == fir && a.to == sec).FirstOrDefault();
        if (item != null) {
            return item.color;
        }

        return new Color(1, 0, 1, 1);
    }
}

[System.Serializable]
public class FlavorConfigItem {
    public int from;
    public int to;
    public Color color;
}
