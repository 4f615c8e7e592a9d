/*
 * Keeps one persistent object that times when ads are shown. Each frame, Update picks one of two
 * timers by the channel string. Channels other than A005 run TimeManager, which raises _isShowAD
 * after 240 seconds in the scene named 主场景. Channel A005 runs AppodealADTimer, a repeating
 * countdown of oldAgeTimer seconds that calls the native ad. The banner path fires only when
 * OneKeyResolveAD is called while both _isShowAD and isGoOther3Scene are set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Talmenix.AD.Appodeal
{
    public class ShowADctr : MonoBehaviour
    {
        //是否播放广告
        [Header("普通原生")]
        public bool _isShowAD;
        //当前游戏的时间
        public float _currentSceneTime;
        //是否进入游戏界面
        public bool isGoOther3Scene;
        private static float timeCountDown;
        public static bool isAlreadyShowADinGameScene;         // 是否已经播放原生广告 
        [Header("高龄原生")]
        public int oldAgeTimer = BabySystem.AppodealTimeSpace;

        static float realTime = 0f;
        private float tempTime = 10;                 // 计算出来的间隔时间
        public float reTiem = 0f;
        public static bool timerLock = false;

        // MAIN INS
        public static ShowADctr Instance = null;

        void Awake()
        {
            // Only the first instance becomes Instance and is kept across scene loads; any later
            // one returns without registering.
            if (Instance != null)
                return;
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            _isShowAD = false;
            // Debug builds and the editor shorten the native-ad interval to 60 seconds, overriding
            // the BabySystem.AppodealTimeSpace default.
            if (BabySystem.isDebugBuild || Application.isEditor)
            {
                oldAgeTimer = 60;
            }
        }
        void Update()
        {
            if (BabySystem.GetUmengChanel() != "A005")
                TimeManager();
            else
                AppodealADTimer();
        }

        /// <summary>
        /// 强制展现原生广告的倒计时
        /// </summary>
        private void AppodealADTimer()
        {
            string currentSceneName = SceneManager.GetActiveScene().name;
            if (currentSceneName != "欢迎界面")
            {
                // The deadline is fixed once per cycle. For example, oldAgeTimer 60 at Time.time 5
                // gives timeCountDown 65, and tempTime then counts from 60 down to 0.
                if (!timerLock)
                {
                    // 锁定TimeCountDown
                    timeCountDown = oldAgeTimer + Time.time;
                    timerLock = true;
                }
                tempTime = timeCountDown - Time.time;
            }

            // tempTime starts at 10 and is only recalculated outside the scene named 欢迎界面, so
            // inside that scene the last value is kept. When tempTime goes negative, the lock is
            // released and the next recalculation sets a new deadline from the current time.
            if (tempTime < 0)
            {
                timerLock = false;
                ShowOlderAgeNative();
                isAlreadyShowADinGameScene = true;
            }

            // reTiem is a public copy of the remaining seconds.
            reTiem = tempTime;
        }
        public void ShowOlderAgeNative()
        {
            Debug.Log("==ShowOlderAgeNative==");
            Talmenix.BabyModule.BabyAnd.ShowOlderAgeNative();
        }
        /// <summary>
        /// 处理开启广告条的函数
        /// </summary>
        void TimeManager()
        {
            if (SceneManager.GetActiveScene().name == "主场景")
            {
                _currentSceneTime = Time.timeSinceLevelLoad;
            }
            else
            {
                _currentSceneTime = 0;
            }
            // Leaving the main scene resets the time to 0 but does not clear _isShowAD; only
            // OneKeyResolveAD clears it.
            if (_currentSceneTime >= 240)
            {
                _isShowAD = true;
            }

        }

        void ShowAD_1S()
        {
            // Invoke looks up showAD by name, so renaming that method stops the delayed call.
            Invoke("showAD", 1);
        }
        void showAD()
        {
            Debug.Log("---展示广告---");
            BabySystem.ShowAdPlane();
        }

        bool isReadyADNow()
        {
            if (_isShowAD && isGoOther3Scene)
            {
                return true;
            }
            else return false;

        }
        public void OneKeyResolveAD()
        {
            if (isReadyADNow())
            {
                Debug.Log("isReadyADNow");
                ShowAD_1S();
                isGoOther3Scene = false;
                _isShowAD = false;
            }
            // Both flags are cleared whether or not an ad was scheduled, so each call consumes the
            // current readiness.
            isGoOther3Scene = false;
            _isShowAD = false;

        }


    }

}
