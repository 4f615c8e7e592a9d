/*
 * Exercises the store in a freshly loaded main scene with a two-product catalogue. It covers
 * buying and charging, clamping money at zero, and the money label. It also covers the belt's
 * buy-then-select flow, the BeltSorter ordering, and money carried across a scene reload. The
 * constructor swaps in the catalogue, so each test sees vanilla at 4 and gold at 50.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : EngineTest {

    PFStore store;

    public StoreTests() {
        store = LoadMain().store;
        // The prices let 10 coins buy vanilla with 6 left over, while gold at 50 stays out of
        // reach in every test.
        store.products = new[] { new PFStore.Product { name = "vanilla", price = 4 }, new PFStore.Product { name = "gold", price = 50 } };
    }

    /// <summary>
    /// Reads the text of the child named textfield under the money widget, which is what the player
    /// sees.
    /// </summary>
    string MoneyText() => ((Text)Scenery.Get(PFG.Ins.ui.money, "textfield")).text;

    [Fact]
    public void FreeAndOwnedItemsCostNothing() {
        store.ChangeMoney(10);
        Assert.True(store.Purchase("免费"));
        Assert.True(store.Purchase("vanilla"));
        Assert.True(store.Purchase("vanilla"));
        Assert.True(store.HasProduct("vanilla"));
        // 10 - 4 = 6, so the 免费 purchase and the second vanilla purchase both leave the money
        // untouched.
        Assert.Equal(6, store.Money);
    }

    [Fact]
    public void APurchaseIsAnnouncedAndShown() {
        store.ChangeMoney(10);
        PFG.Ins.ui.money.Show();
        Engine.Run(1);
        Assert.True(store.Purchase("vanilla"));
        // The label is read only after frames have run, so the new balance must reach it within
        // 1.2 seconds of the purchase.
        Engine.Run(1.2f);
        Assert.Equal("6", MoneyText());
    }

    [Fact]
    public void MoneyNeverGoesBelowZero() {
        store.ChangeMoney(3);
        // 3 - 5 would give -2, and the store clamps the result to 0.
        store.ChangeMoney(-5);
        Assert.Equal(0, store.Money);
    }

    // The belt buys a priced item on a valid drop and selects it only once it is paid for.
    [Fact]
    public void TheBeltSelectsAPricedItemOnlyWhenItIsBought() {
        var belt = PFG.Ins.ui.belt;
        var selected = new List<int>();
        belt.OnDragStop += (s, e) => e.IsValid = true;
        belt.OnSelect += (s, e) => selected.Add(e.CurrentItem.itemId);
        belt.SetDataSource(new[] { MainScene.BeltIcon("icon", "vanilla") });
        belt.Show(false);
        Engine.Run(1);

        // With no money the handler still accepts the drop, yet nothing is bought and nothing is
        // selected.
        Engine.Drag(belt.OriginBelt[0], new Vector2(640, 360));
        Assert.Empty(selected);
        Assert.False(store.HasProduct("vanilla"));

        store.ChangeMoney(4);
        Engine.Drag(belt.OriginBelt[0], new Vector2(640, 360));
        // Once 4 coins cover the price, item index 0 is selected and the purchase spends all of
        // them.
        Assert.Equal(new[] { 0 }, selected);
        Assert.Equal(0, store.Money);
        AssertNoExceptions();
    }

    [Fact]
    public void BeltSorterPutsUntaggedThenAffordableThenLockedItems() {
        store.ChangeMoney(4);
        PriceTag Tag(string product) {
            var tag = new GameObject().AddComponent<PriceTag>();
            tag.buyProp = new PriceTag.BuyProp { Name = product };
            return tag;
        }
        var locked = Tag("gold");
        var cheap = Tag("vanilla");
        var list = new List<PriceTag> { locked, cheap, null };
        // Expected order: null (no tag) first, then vanilla, whose 4 is covered by the 4 coins,
        // then gold at 50, which cannot be afforded.
        list.Sort(new BeltSorter());
        Assert.Equal(new[] { null, cheap, locked }, list);
    }

    [Fact]
    public void MoneyOutlivesASceneReload() {
        store.ChangeMoney(7);
        PFG.Ins.ui.GotoMainScene();
        Engine.Run(0.5f);
        // The reload builds a new store instance, yet both Money and the label keep the 7.
        Assert.NotSame(store, PFG.Ins.store);
        Assert.Equal(7, PFG.Ins.store.Money);
        Assert.Equal("7", MoneyText());
    }
}
