/*
 * Runs the coin-payment minigame at the register. When the "sell_pay" notification arrives, it
 * spawns one coin per priced part of the popsicle and flies the coins from the buyer's hand onto
 * desk slots. The player then drags each coin with the mouse onto a target collider. The coins
 * array is the pool of coins still on the desk: Update takes a coin from it on press and puts it
 * back when a drop misses. Once every coin has finished falling, the amount is reported, added to
 * the store money, and the register closes. WaitForCoins resets the counters so CollectComplete
 * reads false until the next payment begins.
 */
using DraveTia;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DraveTia.Event;
using System.Linq;

public class CashRegister : MonoBehaviour {
    /// <summary>
    /// Event ids passed, together with the collected amount, to DataCollector.CollectByAge when a
    /// payment finishes.
    /// </summary>
    private static readonly string[] INCOME_EVENT_ID_LIST = new string[] {
        "xggc009",
        "xggc010",
        "xggc011",
        "xggc012",
        "xggc013",
        "xggc014",
    };

    [PrefToString]
    public GameObject coinPrefab;
    [PrefToString]
    public Transform coinPositionRoot;
    [PrefToString]
    public Collider targetCollider;
    public CoinFall coinFall;
    public Text lcd;
    public CoinScale coinScale;

    /// <summary>
    /// Before any payment both counters default to zero, so this reads true. WaitForCoins sets
    /// target 0 and collected -1, making it false until PayFromBuyer sets the real target.
    /// </summary>
    public bool CollectComplete { get { return targetCoins == collectedCoins; } }

    Animator anim;

    void Start() {
        anim = GetComponent<Animator>();
        // OnBuyerPay runs for every "sell_pay" notification.
        GNotify.GAME.Watch("sell_pay", OnBuyerPay);
    }

    public void WaitForCoins() {
        this.targetCoins = 0;
        this.collectedCoins = -1;
        this.putCoins = -1;
    }

    public void PayFromBuyer(PopsicleData data, Transform handPosition) {
        // One coin for a single source and two for more than one, plus one per fruit. For example,
        // SourceCount 3 with 2 fruits gives 2 + 2 = 4 coins, so at least one coin is always made.
        int specialCount = 1;
        if (data.SourceCount > 1)
            specialCount = 2;
        //还有主食和小料的钱
        int additionalCoin = data.Fruits.Count();
        //总钱数
        int totalCoin = specialCount + additionalCoin;

        coins = new GameObject[totalCoin];

        Tween playerCoinTween = null;
        for (int i = 0; i < totalCoin; i++) {
            GameObject newCoin = Instantiate(coinPrefab);
            coinScale.AddCoin(newCoin);
            // Coins beyond the slot count share the last slot: with 3 slots, coins 3 and 4 both go
            // to child 2.
            Transform coinPos = coinPositionRoot.GetChild(Mathf.Min(i, coinPositionRoot.childCount - 1));

            //初始化硬币
            newCoin.transform.position = handPosition.position + new Vector3(0, 0.5f, 0.2f);
            newCoin.transform.localScale = 0.2f * Vector3.one;
            newCoin.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360f), 0);

            //动画硬币
            newCoin.transform.DOMove(coinPos.position, 0.6f);
            // Only the last coin's scale tween is kept. Every tween lasts 0.6 s, so its completion
            // marks the moment all coins have landed.
            playerCoinTween = newCoin.transform.DOScale(coinPos.localScale, 0.6f);

            coins[i] = newCoin;
        }
        // GetCoinOnDesk hands coins out in array order, so the order left here decides which coin
        // the player picks up next.
        PFUtil.Shuffle(coins);
        
        SoundMaster.Ins.PlayObjectSound("056");

        coinScale.enabled = true;
        // The counters are set only after all coins exist, so CollectComplete stays false until
        // each coin has been dropped in.
        targetCoins = totalCoin;
        collectedCoins = 0;
        putCoins = 0;
        lcd.text = "0";
        lcd.gameObject.SetActive(true);
        anim.SetBool("open", true);

        SoundMaster.Ins.PlayObjectSound("057");

        // Dragging is enabled only once the coins have landed, so a click during their flight does
        // nothing.
        if (playerCoinTween != null) {
            playerCoinTween.OnComplete(() => {
                isCollectingCoin = true;
            });
        } else {
            isCollectingCoin = true;
        }

        PFG.Ins.ui.money.Show();
    }

    /// <summary>
    /// Coins still on the desk. A slot is null while its coin is held or after that coin was
    /// dropped into the register.
    /// </summary>
    GameObject[] coins;
    GameObject currentCoin;
    Vector3 coinOrigin;
    float targetZ;
    Vector3 originSelectedPosition;
    bool isCollectingCoin;
    int collectedCoins;
    int putCoins;
    int targetCoins;

    void Update() {
        if (!isCollectingCoin)
            return;

        // Press, hold and release form one chain. The press frame picks a coin and later held
        // frames move it. On the release frame GetMouseButton is already false, so the else branch
        // decides between dropping and returning.
        if (Input.GetMouseButton(0)) {
            if (Input.GetMouseButtonDown(0)) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out var hit, 10f)) {
                    // A press only counts on the desk slot root, and the coin taken is the first
                    // one left in the array, not the one under the cursor.
                    if (hit.transform == coinPositionRoot) {
                        currentCoin = GetCoinOnDesk();
                        if (currentCoin != null) {
                            coinScale.StopScaling();

                            coinOrigin = currentCoin.transform.position;

                            //用离相机小一定比例的z轴坐标位置来还原出鼠标在世界坐标中的精确位置
                            targetZ = currentCoin.transform.position.z + 0.5f;
                            // The first follow position is stored so that a missed drop can tween
                            // back to it.
                            originSelectedPosition = UpdateCoinPosition();
                            SoundMaster.Ins.PlayObjectSound("058");
                        }
                    }
                }
            } else {
                if (currentCoin != null) {
                    UpdateCoinPosition();
                }
            }
        } else if (Input.GetMouseButtonUp(0)) {
            if (currentCoin != null) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out var hit, 10f) && hit.collider == targetCollider) {
                    // putCoins counts drops at once and only picks the sound: the first drop gives
                    // 1 + 6002 = 6003, formatted to five digits.
                    putCoins++;
                    SoundMaster.Ins.PlayObjectSoundTo((putCoins + 6002).ToString("00000"));
                    coinScale.RemoveCoin(currentCoin);
                    // collectedCoins grows only when a fall finishes, so the completion branch
                    // runs once, in the callback of the last coin to land.
                    coinFall.Fall(currentCoin, () => {
                        collectedCoins++;
                        lcd.text = collectedCoins.ToString();
                        if (CollectComplete) {
                            coinScale.enabled = false;
                            anim.SetBool("open", false);
                            SoundMaster.Ins.PlayObjectSound("060");

                            DataCollector.CollectByAge(INCOME_EVENT_ID_LIST, collectedCoins + "金币");

                            //变更当前金钱
                            PFG.Ins.store.ChangeMoney(collectedCoins);
                            // A sound plays one second after completion, and the display and money
                            // panel reset after two.
                            DOVirtual.DelayedCall(1, () => {
                                SoundMaster.Ins.PlayObjectSoundTo("06002");
                            });
                            DOVirtual.DelayedCall(2, () => {
                                lcd.text = "WELCOME";
                                PFG.Ins.ui.money.Hide();
                            });
                        }
                    });
                    // Cleared right away so a new press can pick another coin while this one is
                    // still falling.
                    currentCoin = null;
                } else {
                    // Local copies are needed because currentCoin and coinOrigin can be
                    // overwritten by the next pick before this return tween ends.
                    var obj = currentCoin;
                    var origin = coinOrigin;
                    currentCoin.transform.DOMove(originSelectedPosition, 0.5f)
                        .OnComplete(() => {
                            // The coin goes back into the first empty slot and is snapped to where
                            // it was picked up, not left at the tween's end point.
                            SetCoinToDesk(obj);
                            obj.transform.position = origin;
                        });
                    currentCoin = null;
                }
            }
        }
    }

    /// <summary>
    /// Takes the first non-null coin and clears its slot so the same coin is not handed out twice.
    /// Returns null when the desk is empty.
    /// </summary>
    private GameObject GetCoinOnDesk() {
        for (int i = 0; i < coins.Length; i++) {
            if (coins[i] != null) {
                GameObject coin = coins[i];
                coins[i] = null;
                return coin;
            }
        }
        return null;
    }

    /// <summary>
    /// Fills the first null slot; if no slot is null, the coin is not stored.
    /// </summary>
    private void SetCoinToDesk(GameObject go) {
        for (int i = 0; i < coins.Length; i++) {
            if (coins[i] == null) {
                coins[i] = go;
                return;
            }
        }
    }

    private static TweenCallback pw;

    /// <summary>
    /// ScreenToWorldPoint reads mp.z as a distance in front of the camera, taken here as the
    /// world-z gap to targetZ. For example, camera z 5 and coin z 1 give targetZ 1.5 and a depth of
    /// 3.5.
    /// </summary>
    private Vector3 UpdateCoinPosition() {
        Vector3 mp = Input.mousePosition;

        mp.z = Camera.main.transform.position.z - targetZ;

        Vector3 precisePos = Camera.main.ScreenToWorldPoint(mp);

        currentCoin.transform.position = precisePos;

        return precisePos;
    }

    private void OnBuyerPay(Notifier.Args args) {
        // args.data is expected to be a PayData carrying the popsicle and the buyer's hand
        // transform.
        var payData = args.data as PayData;
        PayFromBuyer(payData.popData, payData.handTrans);
    }
}
