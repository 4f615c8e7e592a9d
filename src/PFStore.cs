using UnityEngine;

/// <summary>
/// The coin purse: money earned at the till and spent on priced belt items. Money and owned items
/// are kept in PlayerPrefs, so they outlive the scene reload at the end of a round.
/// </summary>
public class PFStore : MonoBehaviour
{

    [System.Serializable]
    public class Product
    {
        public string name;
        public int price;
    }

    const string Free = "免费";

    public Product[] products;

    public int Money => PlayerPrefs.GetInt("pf_money", 0);

    public bool HasProduct(string name)
    {
        return name == Free || PlayerPrefs.GetInt("pf_owned_" + name, 0) == 1;
    }

    public bool IsAffordable(string name)
    {
        return HasProduct(name) || Price(name) <= Money;
    }

    /// <summary>
    /// Owned items cost nothing; an item dearer than the purse is refused.
    /// </summary>
    public bool Purchase(string name)
    {
        if (HasProduct(name))
        {
            return true;
        }
        int price = Price(name);
        if (price > Money)
        {
            return false;
        }
        PlayerPrefs.SetInt("pf_owned_" + name, 1);
        ChangeMoney(-price);
        return true;
    }

    public void ChangeMoney(int delta)
    {
        PlayerPrefs.SetInt("pf_money", Mathf.Max(0, Money + delta));
        PlayerPrefs.Save();
        GNotify.GAME.Send("gnr_money_change", this);
    }

    int Price(string name)
    {
        foreach (var p in products)
        {
            if (p.name == name)
            {
                return p.price;
            }
        }
        Debug.LogWarning("no price for " + name);
        return 0;
    }
}
