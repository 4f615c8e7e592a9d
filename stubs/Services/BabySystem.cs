// Stand-in for the platform SDK (BabySystem, AudioHelper, BabyModule): fixed answers, calls recorded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class BabySystem
{
    public static readonly bool BABY_IS_AND = false;
    public static readonly bool BABY_IS_IOS = false;
    public static int AppodealTimeSpace = 240;
    // host: what GetUmengChanel returns.
    public static string umengChannel = "";

    public static NetworkReachability internetReachability => Application.internetReachability;
    public static bool isDebugBuild => Debug.isDebugBuild;
    public static bool CurrentIsWelcomeScene => SceneManager.GetActiveScene().name == "欢迎界面";

    public static string GetSDCardTalmenixPath() => Application.persistentDataPath;
    public static bool IsAndroidInternationalChannel() => false;
    public static bool IsA004Internation() => false;
    public static bool IsInternationalChannel() => false;
    public static bool GetIsForKids() => false;
    public static string GetLanguage() => "zh";
    public static string GetUmengChanel() => umengChannel;

    public static void OpenYouTubeWebView() => ServiceLog.Add("BabySystem.OpenYouTubeWebView");
    public static void PlayVideoList() => ServiceLog.Add("BabySystem.PlayVideoList");
    public static void JumpYouTubeChannel() => ServiceLog.Add("BabySystem.JumpYouTubeChannel");
    public static void ShowAdPlane() => ServiceLog.Add("BabySystem.ShowAdPlane");
}

namespace Talmenix.Framework.Extension
{
    public static class AudioHelper
    {
        public static void Play(AudioClip clip, bool loop)
        {
            ServiceLog.Add("AudioHelper.Play", clip == null ? "null" : clip.name, loop);
        }

        public static void PlayLostWiFiAudio(bool flag = true)
        {
            ServiceLog.Add("AudioHelper.PlayLostWiFiAudio", flag);
        }

        public static void Stop()
        {
            ServiceLog.Add("AudioHelper.Stop");
        }
    }
}

namespace Talmenix.Framework
{
    public class LongPressHandler
    {
        public static LongPressHandler instance = new LongPressHandler();

        // Waits for a long press that never comes: the action is not run.
        public void Show(Action onConfirmed)
        {
            ServiceLog.Add("LongPressHandler.Show");
        }
    }
}

namespace Talmenix.BabyModule
{
    public static class BabyAnd
    {
        public static void ShowOlderAgeNative()
        {
            ServiceLog.Add("BabyAnd.ShowOlderAgeNative");
        }

        public static void OpenLink(string url, bool inApp, string packageName, string title, string extra, int type)
        {
            ServiceLog.Add("BabyAnd.OpenLink", url, inApp, packageName, title, extra, type);
        }
    }

    public class TalmenixController : MonoBehaviour
    {
        public static TalmenixController Instance;

        void Awake()
        {
            Instance = this;
        }

        public void ShowMask()
        {
            transform.Find("Mask").gameObject.SetActive(true);
        }
    }
}
