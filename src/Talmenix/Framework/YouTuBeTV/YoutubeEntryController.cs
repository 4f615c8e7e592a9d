/*
 * Drives the lobby YouTube entry button. On Awake it removes itself unless the app is on the
 * international channel and in the welcome scene; otherwise it sends an analytics event. In both
 * cases it then hooks its click handler. A click plays a tap sound and, when online, opens the
 * YouTube channel, either at once or, for kids, behind a long-press gate with a mask shown.
 * Offline, it shows a mask and plays the lost-WiFi audio. Every click also sends an analytics
 * event.
 */
using Talmenix.BabyModule;
using Talmenix.Framework.Extension;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Talmenix.Framework.YouTuBeTV
{
    /// <summary>
    /// 大厅的 YouTube 入口
    /// </summary>
    public class YoutubeEntryController : Singleton<YoutubeEntryController>
    {
        Button entryBtn;

        private static Action kd;
        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
            // Unity's Destroy takes effect at the end of the frame, so the lines after it still
            // run this frame.
            if (!BabySystem.IsInternationalChannel() || !BabySystem.CurrentIsWelcomeScene)
            {
                Destroy(gameObject);
            }
            else
            {
                AnalyticsUtility.Event("B9E617258B627E175CC3707B196CEA79", UmengStringHelper.LanguageSwitch());
            }

            entryBtn = GetComponent<Button>();
            entryBtn.onClick.AddListener(ClickEntryBtn);
        }
        private void ClickEntryBtn()
        {
            Debug.Log("click");
            AudioClip tapSound = Resources.Load<AudioClip>("Audios/tap");
            AudioHelper.Play(tapSound, false);

            if (BabySystem.internetReachability != NetworkReachability.NotReachable)
            {
                Action ac = () =>
                {
                    BabySystem.JumpYouTubeChannel();
                };

                // For kids the jump is handed to LongPressHandler to run later instead of running
                // at once.
                if (BabySystem.GetIsForKids())
                {
                    TalmenixController.Instance.transform.FindChild("Mask").gameObject.SetActive(true);
                    LongPressHandler.instance.Show(ac);
                }
                else
                {
                    ac();
                }
                Debug.Log("播放youtube视频");
            }
            else
            {
                Debug.Log("没网络,不打开youtube");
                TalmenixController.Instance.ShowMask();
                AudioHelper.PlayLostWiFiAudio();
            }
            //海外版大厅点击YouTube ICON的次数
            AnalyticsUtility.Event("CD1D7EC92B3615E9FA86CE2A188C65DF", UmengStringHelper.LanguageSwitch());
        }
        /// <summary>
        /// Does nothing when no instance exists.
        /// </summary>
        public static void SetActive(bool isActive)
        {
            if (Instance != null)
            {
                Instance.gameObject.SetActive(isActive);
            }
        }
    }
}
