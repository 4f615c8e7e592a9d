/*
 * Sends a tap on a door object to a separate candy app. A tap moves the main camera to CamPos,
 * waits, and then does one of these: launches the app if it is installed, installs a downloaded
 * apk if one is on disk, or opens a store page or download link, depending on the network and
 * channel. When the app gets focus back after such a tap, the camera eases back to CamOriginPos
 * and the hidden UI shows again. OnPointerDown sets both paused and isDown, and the focus return
 * clears them. Which UI is hidden depends on whether this GameObject's name equals "糖果工厂".
 */
using Talmenix;
using Talmenix.AD;
using Talmenix.Framework;
using Talmenix.Framework.Android;
using Talmenix.Framework.Android.Callbacks;
using Talmenix.Framework.Extension;
using DG.Tweening;
using DraveTia;
using Appodeal = Talmenix.AD.Appodeal;
using BabyModule = Talmenix.BabyModule;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 糖果工厂的入口
/// </summary>
public class CandyMgr : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
{

    /// <summary>
    /// 摄像机进入这个点的位置
    /// </summary>
    public Transform CamPos;
    /// <summary>
    /// 摄像机返回原始点的位置
    /// </summary>
    public Transform CamOriginPos;
    /// <summary>
    /// 游戏ui
    /// </summary>
    public GameObject Ui;
    /// <summary>
    /// 欢迎界面
    /// </summary>
    public WelcomeMrg Welcome;

    /// <summary>
    /// Set by a tap and cleared once the camera has returned. OnApplicationFocus only runs the
    /// return tween while this is true, so gaining focus without an earlier tap does nothing.
    /// </summary>
    private bool paused;
    /// <summary>
    /// Blocks further taps from the start of the camera move until the return tween completes.
    /// </summary>
    private bool isDown;
    // Use this for initialization
    private void Start()
    {
        Appodeal.ShowADctr.Instance.OneKeyResolveAD();
        // Built in Start, after the packageName field initializer has run. The result is the SD
        // path, then /apks/, then packageName plus .apk, and both OnPointerDown and DownLoad check
        // whether that file exists.
        apkpath= BabySystem.GetSDCardTalmenixPath() + "/apks/" + packageName + ".apk";

    }
    string apkpath;
    // Update is called once per frame

    string packageName = "com.lormevo.talmenix.candy";
    void Update()
    {

    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            return;
        }
    }

    /// <summary>
    /// Runs when the app comes back to the foreground, for example after the launched app or store
    /// closes. It acts only when focus is gained with paused set: it tweens the camera back over 1
    /// s and, when the rotation ends, restores the tip, the UI and the tap lock.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            return;
        }
        if (paused == false)
        {
            return;
        }
        Camera.main.transform.DOMove(CamOriginPos.position, 1f).SetEase(Ease.OutQuad);//并且长度为1s
        Camera.main.transform.DORotate(CamOriginPos.eulerAngles, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
         {
             Welcome.tipic.SetActive(true);
             isDown = false;
             // The object named "糖果工厂" hides and shows the whole Ui object. Any other object
             // toggles ThoughtMgr's imag and its own Image instead, undoing exactly what
             // OnPointerDown hid.
             if(name == "糖果工厂")
             {
                 Ui.SetActive(true);
             }
             else
             {
                 Ui.GetComponent<ThoughtMgr>().imag.SetActive(true);
                 GetComponent<Image>().enabled = true;
             }
            
             paused = false;
         });
    }

    /// <summary>
    /// Does the same camera return and UI restore as OnApplicationFocus, but without the focus and
    /// paused checks.
    /// </summary>
    void ReturnAction()
    {
        Debug.LogError("ReturnAction:");
        Camera.main.transform.DOMove(CamOriginPos.position, 1f).SetEase(Ease.OutQuad);//并且长度为1s
        Camera.main.transform.DORotate(CamOriginPos.eulerAngles, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Welcome.tipic.SetActive(true);
            isDown = false;
            if (name == "糖果工厂")
            {
                Ui.SetActive(true);
            }
            else
            {
                Ui.GetComponent<ThoughtMgr>().imag.SetActive(true);
                GetComponent<Image>().enabled = true;
            }

            paused = false;
        });
    }




    /// <summary>
    /// Ignores taps while time is frozen (timeScale 0) and after the welcome play button was
    /// pressed. With no network, it only goes on if the app is installed or the apk is already on
    /// disk, because otherwise nothing could be launched. In that case it plays the lost-WiFi audio
    /// and stops. A move already in progress is rejected after these checks.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        if (Welcome.isClickBtn)
        {
            return;
        }
        if(BabySystem.internetReachability == NetworkReachability.NotReachable&&!File.Exists(apkpath)&&!SystemPlugin.IsAppInstalled(packageName))
        {
            AudioHelper.PlayLostWiFiAudio(false);
            return;
        }

        if (isDown == true)
        {
            return;
        }
        Debug.Log("down:");

        //数据统计
        if (!PlayerPrefs.HasKey("FirstDownCandy"))
        {
            // Storing the key sends every later tap into the else branch, which reports the
            // repeat-tap event.
            PlayerPrefs.SetInt("FirstDownCandy", 1);
            DataCollector.CollectByAge("xggc001", "首次点击-糖果工厂");
            Debug.Log("xggc001:首次点击-糖果工厂");
        }
        else
        {
            DataCollector.CollectByAge("xggc002", "点击-糖果工厂");
            Debug.Log("xggc002:点击-糖果工厂");
        }
        // Both flags are set before the tween starts. This way a second tap during the move is
        // rejected, and a later focus return can restore the scene.
        paused = true;
        isDown = true;
        SoundMaster.Ins.PlayObjectSoundTo("00002", null);//点大门的音效
        if (name == "糖果工厂")
        {
            Ui.SetActive(false);
        }
        else
        {
            Ui.GetComponent<ThoughtMgr>().imag.SetActive(false);
            GetComponent<Image>().enabled = false;
        }

        // Rotation and move both take 1 s. Only the move's completion hides the tip and starts
        // WaitMe, so DownLoad runs about 4 s after the tap (1 s tween plus 3 s wait).
        Camera.main.transform.DORotate(CamPos.eulerAngles, 1f).SetEase(Ease.OutQuad);//并且长度为1s
        Camera.main.transform.DOMove(CamPos.position, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
         {
             Welcome.tipic.SetActive(false);
             Debug.Log("move:");
             StartCoroutine(WaitMe());
         });
    }

    IEnumerator WaitMe()
    {
        yield return new WaitForSeconds(3);
        DownLoad();
    }


    /// <summary>
    /// Takes the first route available: launch the installed app, install the local apk, or go
    /// online. The online work is wrapped in unityAction so it can run at once on a LAN, or only
    /// after parent verification on a carrier network.
    /// </summary>
    void DownLoad()
    {
        Debug.LogError("进入下载");
        Debug.LogError("SystemPlugin.IsAppInstalled(packageName):" + SystemPlugin.IsAppInstalled(packageName));
        if (SystemPlugin.IsAppInstalled(packageName))
        {      
            SystemPlugin.LaunchApp(packageName);
            return;
        }
        if (File.Exists(apkpath))
        {
            SystemPlugin.InstallApp(apkpath);
            return;
        }

        Debug.Log("checkingUpdateInfo:" + checkingUpdateInfo);


        UnityAction unityAction = () =>
        {

            // Marks an update lookup as pending. The listener's url callback clears it again
            // through updateAction.
            checkingUpdateInfo = true;

            // updateAction is static because MyAPPUpdateListener is a nested class with no
            // reference to this instance, so it reaches back through this delegate.
            updateAction = (string url) =>
            {

                checkingUpdateInfo = false;
                BabyModule.BabyAnd.OpenLink(url, false, packageName, "糖果工厂", string.Empty, 1);
            };
            // International channels open the store page and return before any update lookup, so
            // updateAction is assigned but not called on this path.
            if (BabySystem.IsAndroidInternationalChannel())
            {
                SystemPlugin.LaunchMarket(packageName);
                return;

            }
            // This channel opens the link with an empty url instead of looking one up.
            if (BabySystem.IsA004Internation())//安卓国际版
            {
                BabyModule.BabyAnd.OpenLink("", false, packageName, "糖果工厂", string.Empty, 1);
                return;
            }
            Debug.Log("unity_andorid" + packageName);
            AppUpdatePlugin.GetUpdateInfo(packageName, 1,
             "appkey", "channel", AppUpdatePlugin.Platform.Auto, new MyAPPUpdateListener());
        };


        // Covers all three NetworkReachability values. With no network it only plays the lost-WiFi
        // audio, which can happen if the connection dropped after the checks in OnPointerDown.
        switch (BabySystem.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    AudioHelper.PlayLostWiFiAudio(false);
                    break;
                }

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    if (BabySystem.IsA004Internation())//安卓国际和A004版都不需要确认流量
                    {
                        unityAction.Invoke();
                    }
                    else //进行流量验证
                    {
                        AudioHelper.PlayLostWiFiAudio(false);
                        // unityAction is handed to ParentVerification, so the online step only
                        // starts once the WifiVerify check completes.
                        ParentVerification.OnComplete = unityAction;
                        ParentVerification.Show(VerifyType.WifiVerify);
                    }
                    break;
                }

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    unityAction.Invoke();
                    break;
                }
        }
    }



    /// <summary>
    /// Gets the result of the update lookup and queues the static updateAction on the main thread
    /// through ThreadHelper. updateAction clears checkingUpdateInfo and opens the url.
    /// </summary>
    public class MyAPPUpdateListener : Talmenix.Framework.Android.Callbacks.APPUpdateListener
    {
        public override void onCheckComplete(string url)
        {
            ThreadHelper.QueueOnMainThread(() =>
            {
                updateAction(url);
            });
        
        }
    }
    static System.Action<string> updateAction;
    static bool checkingUpdateInfo = false;

}
