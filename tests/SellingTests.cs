/*
 * Tests the selling stage by playing scripted input lines (wait, drag, anim, event, tap) against
 * customers. The popsicles come either from playing every earlier stage or from a hand-over built
 * here the way Packaging would build it. A recorder in the scene listens for sell_pay and
 * captures, per payment, the buyer, its Animator reaction, the till's target coin count and the
 * popsicle's fruits. The tests then compare these with the expected sales, and the full-play test
 * follows the shop closing into a new PFG that starts at Opening.
 */
using System.Collections.Generic;
using System.Linq;
using DraveTia.Event;
using UnityEngine;
using Xunit;

public class SellingTests : EngineTest {

    /// <summary>
    /// Lines find these clones by name, so every Sale line depends on them.
    /// </summary>
    const string Package = "封好的包装(Clone)", Customer = "顾客(Clone)";

    // One sale: the customer walks in, takes the popsicle, eats it (the host plays the eat state
    // and its events), pays, and the coins are dragged into the till one by one.
    static IEnumerable<string> Sale(float walkIn, int coins) {
        // Eight fixed lines, then one till drag per coin; Sale(13, 2) is ten lines, and its first
        // waits 13 seconds for the customer to walk in.
        return new[] {
            "wait " + walkIn,
            $"drag {Package} 递冰棒",
            $"anim {Customer} eat",
            $"event {Customer} EatFinish",
            "wait 1",
            $"event {Customer} pay",
            $"anim {Customer} daiji",
            "wait 1",
        }.Concat(Enumerable.Repeat("drag 硬币区 投币口", coins));
    }

    // Miaomiao stocks the fridge; three sales of the played popsicles (one juice and a kiwi each:
    // 1+1 coins); the fourth customer finds nothing left and goes back to idle after the sad
    // reaction.
    public static readonly string[] Play = Sale(13, 2).Concat(Sale(4, 2)).Concat(Sale(4, 2))
        .Concat(new[] { "wait 4", $"anim {Customer} daiji" }).ToArray();

    // What the popsicles are made of, in the order Packaging hands them over.
    static readonly (int sources, string[] fruits)[] pops = {
        (2, new[] { "猕猴桃", "香蕉" }), (1, new[] { "生姜", "辣椒" }), (1, new[] { "洋葱" })
    };

    // Packaging's hand-over: one sealed package per popsicle, made as PackagingStage.Skip makes
    // them (a stage-one shell packs the mould, the stage-two package forms from it).
    static GameObject[] Packaged() {
        // The mould and the stage-two package are made as prefabs once, and each popsicle
        // instantiates its own copy.
        var mouldPf = Props.Mould("模具");
        var stage2Pf = Scenery.Prefab(() => {
            var done = Scenery.Box("封好的包装", null, Vector3.zero, new Vector3(0.5f, 0.1f, 0.8f));
            done.AddComponent<PopCoverStage2>().rend = Props.Renderer(done, "bag");
            return done;
        });
        return pops.Select(p => {
            var mould = Object.Instantiate(mouldPf);
            var data = mould.AddComponent<PopsicleData>();
            data.SourceCount = p.sources;
            data.Fruits.AddRange(p.fruits);
            Scenery.Obj("棒子", mould.transform.Find("body/mould/StickParent").gameObject);
            var stage1 = new GameObject("包装袋").AddComponent<PopCoverStage1>();
            stage1.popsicleScale = 0.25f;
            stage1.rend = Props.Renderer(stage1.gameObject, "bag");
            // The stage-one shell packs the mould at once, and the sealed package forms from that
            // shell; payments later report pops' fruits in this order.
            stage1.InstantPack(mould, Vector3.zero);
            var package = Object.Instantiate(stage2Pf);
            package.GetComponent<PopCoverStage2>().Form(stage1);
            return package;
        }).ToArray();
    }

    // Records each payment as the till receives it; watched through a scene object, so the
    // handler goes with the scene.
    class PayRecorder : MonoBehaviour {
        public readonly List<(CharBuyer buyer, int reaction, int coins, string fruits)> paid = new();
        public CashRegister till;

        /// <summary>
        /// The sender is the paying buyer, so its reaction is read at the moment of payment; the
        /// fruits are comma-joined, e.g. "猕猴桃,香蕉".
        /// </summary>
        public void OnPay(Notifier.Args a) {
            var buyer = (CharBuyer)a.sender;
            paid.Add((buyer, buyer.GetComponent<Animator>().GetInteger("reaction"),
                (int)Scenery.Get(till, "targetCoins"), string.Join(",", ((PayData)a.data).popData.Fruits)));
        }
    }

    static SellingStage StartSelling() => HandedOver<SellingStage>(Packaged);

    /// <summary>
    /// The recorder is a scene object, so reloading the scene removes it along with its handler.
    /// </summary>
    static PayRecorder Record(SellingStage selling) {
        var recorder = new GameObject("recorder").AddComponent<PayRecorder>();
        recorder.till = selling.casher;
        GNotify.GAME.Watch("sell_pay", recorder.OnPay);
        return recorder;
    }

    [Fact]
    public void EachCustomerEatsOnePopsicleAndPaysForItThenTheShopCloses() {
        // Every played popsicle is one juice and a kiwi, so each of the three sales expects "猕猴桃",
        // 2 coins and 6 in all.
        var pfg = PlayThrough(MixingTests.Play, CutFruitTests.Play, MouldTests.Play, StickTests.Play, FreezingTests.Play, PackagingTests.Play);
        var selling = Assert.IsType<SellingStage>(pfg.CurrentStage);
        var recorder = Record(selling);

        // The final idle line is held back so the fourth customer's sad state and the hidden sign
        // can be checked first.
        Perform(Play.Take(Play.Length - 1));
        var p = recorder.paid;
        Assert.Equal(3, p.Select(x => x.buyer).Distinct().Count());
        Assert.Equal(new[] { "猕猴桃", "猕猴桃", "猕猴桃" }, p.Select(x => x.fruits));
        Assert.Equal(new[] { 2, 2, 2 }, p.Select(x => x.coins));
        Assert.Equal(6, pfg.store.Money);
        Assert.Equal("6", ((UnityEngine.UI.Text)Scenery.Get(pfg.ui.money, "textfield")).text);
        var last = selling.charMgr.CurrentBuyer;
        Assert.DoesNotContain(last, p.Select(x => x.buyer));
        Assert.True(last.GetComponent<Animator>().GetBool("sad"));
        Assert.False(selling.sign.gameObject.activeSelf);

        // The sign must reach its target within 3 seconds, then a different PFG must start a stage
        // within 5, still holding the 6 coins.
        Player.Run(Play[^1]);
        Assert.True(Engine.RunUntil(() => selling.sign.transform.position == selling.sign.targetPosition.position, 3));
        Assert.True(Engine.RunUntil(() => PFG.Ins != null && PFG.Ins != pfg && PFG.Ins.CurrentStage != null, 5));
        Assert.Equal("Opening", PFG.Ins.CurrentStage.StageName);
        Assert.Equal(6, PFG.Ins.store.Money);
        AssertNoExceptions();
    }

    [Fact]
    public void CustomersReactToTheirFruitsAndPayForJuicesAndFruits() {
        var selling = StartSelling();
        var recorder = Record(selling);
        // The coin reminder, on before the first coin, waits for coins to pulse.
        selling.casher.coinScale.enabled = true;
        // Sales of 4, 3 and 2 coins; the till's target for each must match these counts.
        Perform(Sale(13, 4).Concat(Sale(4, 3)).Concat(Sale(4, 2)));
        var p = recorder.paid;
        Assert.Equal(new[] { "猕猴桃,香蕉", "生姜,辣椒", "洋葱" }, p.Select(x => x.fruits));
        Assert.InRange(p[0].reaction, 0, 2);
        Assert.Equal(3, p[1].reaction);
        Assert.Equal(-1, p[2].reaction);
        Assert.Equal(new[] { 4, 3, 2 }, p.Select(x => x.coins));
        // The host fires the animation event directly, with the argument "bad", to show the third
        // buyer's awful effect.
        p[2].buyer.GetComponent<Animator>().HostAnimationEvent("PlayEffect", "bad");
        Assert.True(p[2].buyer.awfulFx.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void APopsicleDroppedAwayGoesBackToTheFridge() {
        var selling = StartSelling();
        Player.Run(Play[0]);
        var pop = Player.Find(Package);
        var origin = pop.transform.position;
        // Pressing picks the package up: the buyer waits (qidai) and the package's collider is
        // off.
        Player.Run($"press {Package}");
        var buyer = selling.charMgr.CurrentBuyer.GetComponent<Animator>();
        Assert.True(buyer.GetBool("qidai"));
        Assert.False(pop.GetComponent<Collider>().enabled);
        // The pointer moves over the counter and steps before the release, so the drop lands away
        // from the customer.
        Engine.SetMouse(Engine.ScreenPointOf(Player.Find("柜台")));
        Engine.Step();
        Perform(new[] { "release", "wait 1" });

        Assert.True(origin == pop.transform.position);
        Assert.True(pop.GetComponent<Collider>().enabled);
        Assert.False(buyer.GetBool("qidai"));
        Assert.Null(selling.process.SelectedPop);
        // All three packages, this one included, must be back in the fridge.
        Assert.Equal(3, selling.fridgeContainer.GetComponentsInChildren<PopCoverStage2>().Length);
        AssertNoExceptions();
    }

    [Fact]
    public void ACoinDroppedOffTheTillReturnsToTheDesk() {
        var selling = StartSelling();
        // TakeWhile stops before the first coin drag, after the customer has paid and the coins
        // lie on the desk.
        Perform(Play.TakeWhile(l => !l.StartsWith("drag 硬币区")));
        var till = selling.casher;
        var coins = (GameObject[])Scenery.Get(till, "coins");
        var places = coins.Select(c => c.transform.position).ToArray();

        // Dropped on the counter instead of the slot, each coin must be at one of its recorded
        // places, with nothing counted: 4 coins left, lcd "0", money 0.
        Perform(new[] { "drag 硬币区 柜台", "wait 1" });
        Assert.All(coins, c => Assert.Contains(places, v => v == c.transform.position));
        Assert.Equal(4, coins.Count(c => c != null));
        Assert.Equal("0", till.lcd.text);
        Assert.Equal(0, PFG.Ins.store.Money);

        // One coin in the slot leaves 3 non-null entries and shows "1".
        Perform(new[] { "drag 硬币区 投币口", "wait 1" });
        Assert.Equal("1", till.lcd.text);
        Assert.Equal(3, coins.Count(c => c != null));
        AssertNoExceptions();
    }
}
