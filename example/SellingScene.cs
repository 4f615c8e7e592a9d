using DraveTia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selling stage: the shop (counter, the fridge with its fake fridge shelf, Miaomiao's marks
/// and plate slots), the customers as prefab assets walking in from the left, the hand-over zone
/// in front of the customer, the till with its coin desk, slot, coin prefab, LCD and coin fall,
/// the closed sign and the cameras 封口_01, 封口_02, 收银. The selling camera looks along -z, so the
/// scripts' drag depth (camera z minus the object's z) lies in front of it.
/// Customers all share the root name 顾客 (what tells them apart is their model), so the host
/// reaches the one at the counter as 顾客(Clone).
/// </summary>
public static class SellingScene {

    public static readonly string[] Fruits = { "猕猴桃", "香蕉", "苹果", "辣椒", "生姜", "洋葱", "杨桃", "巧克力", "西瓜" };
    static readonly Vector3 shop = new Vector3(-40, 0, 0);

    public static PFStage Build() {
        var stage = Scenery.Obj("Selling", MainScene.Pfg.gameObject).AddComponent<SellingStage>();
        MainScene.Camera("封口_01", shop + new Vector3(-5, 1.6f, 4), new Vector3(10, 160, 0), 50);
        MainScene.Camera("封口_02", shop + new Vector3(-2.5f, 2, 4.5f), new Vector3(15, 180, 0), 50);
        MainScene.Camera("收银", shop + new Vector3(0, 2.4f, 5), new Vector3(20, 180, 0), 50);

        var root = Scenery.Obj("商店", MainScene.World, shop);
        Props.Renderer(Scenery.Obj("柜台", root, new Vector3(0, 0.4f, -0.8f)), "counter");
        stage.miaoImportTrans = Scenery.Obj("喵喵进来", root, new Vector3(-6, 0, 2), new Vector3(0, 90, 0)).transform;
        stage.miaoImportOverTrans = Scenery.Obj("喵喵到冰柜", root, new Vector3(-2.2f, 0, 1.4f), new Vector3(0, 180, 0)).transform;
        stage.platePosition = Slots("盘子位置", root, Vector3.zero, 0.2f, 0.3f, 3).transform;
        stage.fridge = BuildFridge(root);
        stage.fridgeContainer = Slots("冰柜格", root, new Vector3(-2.2f, 0.9f, 0.3f), 0.5f, 0.6f, 3).transform;
        stage.finalPopPosition = Scenery.Obj("吃的位置", root, new Vector3(0, 1.2f, -1.6f)).transform;
        stage.sign = Scenery.Obj("暂停营业", root, new Vector3(0, 3.5f, -0.6f)).AddComponent<ClosedSign>();
        stage.sign.targetPosition = Scenery.Obj("牌子落点", root, new Vector3(0, 1.6f, -0.6f)).transform;
        stage.sign.gameObject.SetActive(false);

        stage.charMgr = Scenery.Obj("顾客们", root).AddComponent<CharManager>();
        stage.charMgr.enterTrans = Scenery.Obj("进店", root, new Vector3(-4, 0, -2), new Vector3(0, 90, 0)).transform;
        stage.charMgr.interactTrans = Scenery.Obj("柜台前", root, new Vector3(0, 0, -2)).transform;
        stage.charMgr.exitTrans = Scenery.Obj("出店", root, new Vector3(4, 0, -2), new Vector3(0, 90, 0)).transform;
        stage.charMgr.fruitIconPrefabs = System.Array.ConvertAll(Fruits, f => Scenery.Prefab(() => new GameObject(f)));
        var eatAnim = new RuntimeAnimatorController { name = "binggun" };
        stage.charMgr.charPfs = System.Array.ConvertAll(new[] { "猫", "狗", "兔", "熊" }, m => Customer(m, eatAnim));

        // Off until the stage enables it for a customer at the counter.
        stage.process = Scenery.Obj("售卖", root).AddComponent<SellingProcess>();
        stage.process.enabled = false;
        var handOver = Scenery.Box("递冰棒", root, new Vector3(0, 1.3f, -1.4f), new Vector3(1.2f, 1, 0.2f)).GetComponent<Collider>();
        handOver.enabled = false;
        stage.process.targetCollider = handOver;
        stage.process.popForEatPf = PopForEat();

        stage.casher = BuildTill(root);
        return stage;
    }

    // A holder whose first children are the slots, side by side.
    static GameObject Slots(string name, GameObject parent, Vector3 position, float spacing, float scale, int count) {
        var holder = Scenery.Obj(name, parent, position);
        for (int i = 0; i < count; i++) {
            var slot = Scenery.Obj("位" + i, holder, new Vector3((i - (count - 1) / 2f) * spacing, 0, 0));
            slot.transform.localScale = Vector3.one * scale;
        }
        return holder;
    }

    static Fridge BuildFridge(GameObject root) {
        var go = Scenery.Obj("冰柜", root, new Vector3(-2.2f, 0, 0));
        Props.Renderer(go, "fridge");
        go.AddComponent<Animator>();
        var fridge = go.AddComponent<Fridge>();
        fridge.openFx = Scenery.Effect("开门特效", go, new Vector3(0, 1.2f, 0.4f));
        return fridge;
    }

    static CashRegister BuildTill(GameObject root) {
        var go = Scenery.Obj("收银机", root, new Vector3(2, 0.9f, 0.2f));
        Props.Renderer(go, "till");
        go.AddComponent<Animator>();
        var till = go.AddComponent<CashRegister>();
        till.coinPrefab = Scenery.Prefab(() => {
            var coin = new GameObject("硬币");
            Props.Renderer(coin, "coin");
            return coin;
        });
        var desk = Scenery.Box("硬币区", root, new Vector3(0.9f, 0.9f, 0.4f), new Vector3(1.1f, 0.1f, 0.5f));
        for (int i = 0; i < 5; i++) {
            Scenery.Obj("币位" + i, desk, new Vector3(-0.4f + 0.2f * i, 0.05f, 0)).transform.localScale = Vector3.one * 0.3f;
        }
        till.coinPositionRoot = desk.transform;
        till.targetCollider = Scenery.Box("投币口", go, new Vector3(0, 0.4f, 0), new Vector3(0.4f, 0.2f, 0.4f)).GetComponent<Collider>();
        till.coinFall = Scenery.Obj("落币", go).AddComponent<CoinFall>();
        till.coinFall.starPoint = Scenery.Obj("落币起点", go, new Vector3(0, 0.6f, 0)).transform;
        till.coinFall.endPoint = Scenery.Obj("落币终点", go, new Vector3(0, 0.1f, 0)).transform;
        till.coinFall.fx = Scenery.Effect("落币特效", go, new Vector3(0, 0.5f, 0));
        till.lcd = Scenery.Obj("显示屏", go, new Vector3(0, 0.3f, 0.25f)).AddComponent<Text>();
        till.lcd.text = "WELCOME";
        till.lcd.gameObject.SetActive(false);
        // Pulses a coin now and then while coins wait on the desk; off until a customer pays.
        till.coinScale = Scenery.Obj("硬币提示", go).AddComponent<CoinScale>();
        till.coinScale.originScale = 0.3f;
        till.coinScale.targetScale = 0.4f;
        till.coinScale.dragReminderRange = new Vector2(3, 5);
        till.coinScale.enabled = false;
        return till;
    }

    // A customer: walks with its animator, holds out a hand for the coins, thinks of the fruits it
    // tasted. Leaving the eat state (its reaction) hides the bubble.
    static GameObject Customer(string model, RuntimeAnimatorController eatAnim) {
        return Scenery.Prefab(() => {
            var go = new GameObject("顾客");
            Props.Renderer(Scenery.Obj(model, go), model);
            var anim = go.AddComponent<Animator>();
            var onExit = ScriptableObject.CreateInstance<CharBuyerEatBehaviour>();
            onExit.messageName = "OnReactionExit";
            onExit.doSendOnExit = true;
            anim.HostAddStateBehaviour("eat", onExit);
            var sounds = go.AddComponent<SoundContainer>();
            sounds.sounds = new[] { new SoundData { key = "walk", audio = Scenery.Clip("walk", 2) } };
            sounds.objectSoundContainer = new Transform[0];
            sounds.defaultAudioSource = go.AddComponent<AudioSource>();
            var buyer = go.AddComponent<CharBuyer>();
            buyer.popAnim = eatAnim;
            buyer.handTrans = Scenery.Obj("手", go, new Vector3(0.35f, 1, 0.3f)).transform;
            var bubble = Scenery.Obj("想法", go, new Vector3(0.6f, 2.2f, 0));
            Scenery.Obj("果子", bubble);
            bubble.SetActive(false);
            buyer.bubble = bubble.AddComponent<ThinkingBubble>();
            buyer.niceFx = Scenery.Off(Scenery.Obj("好吃", go, new Vector3(0, 2, 0)));
            buyer.awfulFx = Scenery.Off(Scenery.Obj("难吃", go, new Vector3(0, 2, 0)));
            buyer.hotFx = Scenery.Off(Scenery.Obj("好辣", go, new Vector3(0, 2, 0)));
            buyer.disappointFx = Scenery.Off(Scenery.Obj("失望", go, new Vector3(0, 2, 0)));
            return go;
        });
    }

    // The popsicle a customer eats: its wrapper takes the package's material, the ice and the
    // mould's pieces go under 冰棒, the stick under 棒子.
    static GameObject PopForEat() {
        return Scenery.Prefab(() => {
            var go = new GameObject("吃的冰棒");
            go.AddComponent<Animator>();
            var pop = go.AddComponent<PopsicleTransform>();
            pop.packageRend = Props.Renderer(Scenery.Obj("包装纸", go), "wrapper");
            pop.popTrans = Scenery.Obj("冰棒", go).transform;
            pop.stickTrans = Scenery.Obj("棒子", go, new Vector3(0, -0.3f, 0)).transform;
            return go;
        });
    }
}
