/*
 * Drives the welcome scene through simulated taps, frame runs and focus events, and checks the
 * platform-service calls it makes, which ServiceLog records as strings. The constructor resets
 * static flags, installed apps, the channel and the parent-verification callback so each test
 * behaves like a first launch, and it counts main-scene builds. Enter loads the first scene, lets
 * it settle for a second and clears the log. Tests then cover the play transition, the candy
 * factory's launch, install and fetch branches by network state, and the ad timer per channel.
 */
using System.IO;
using System.Reflection;
using Talmenix.AD.Appodeal;
using Talmenix.Framework;
using Talmenix.Framework.Android;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WelcomeTests : EngineTest {

    /// <summary>
    /// From the welcome scene into 主场景, where PFG starts the first stage.
    /// </summary>
    public static readonly string[] Play = { "tap 开始按钮", "wait 8" };

    /// <summary>
    /// This package id both marks the app as installed and builds the cached installer path.
    /// </summary>
    const string Candy = "com.lormevo.talmenix.candy";
    /// <summary>
    /// TheFactoryInstallsACachedInstaller writes an empty file at this path and deletes it
    /// afterwards.
    /// </summary>
    static readonly string apk = BabySystem.GetSDCardTalmenixPath() + "/apks/" + Candy + ".apk";
    int mainLoads;

    public WelcomeTests() {
        ServiceLog.Calls.Clear();
        SystemPlugin.installedApps.Clear();
        BabySystem.umengChannel = "";
        ParentVerification.OnComplete = null;
        ShowADctr.timerLock = false;
        ShowADctr.isAlreadyShowADinGameScene = false;
        // The game's statics live as long as the process; each test starts as a fresh launch.
        typeof(WelcomeMrg).GetField("isFirstWelcome", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        // Counting builds lets a test prove the main scene loads exactly once, even after repeated
        // taps.
        Engine.RegisterScene(Scenes.Main, () => { mainLoads++; MainScene.Build(); });
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static void Near(Vector3 expected, Vector3 actual) {
        // Compares within 0.01 units rather than requiring exact equality of tweened positions.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }

    static WelcomeMrg Enter() {
        Engine.LoadScene(Scenes.First);
        Engine.Run(1);
        // Clearing after the scene settles drops start-up calls, so later Equal and Single checks
        // see only calls the test itself caused.
        ServiceLog.Calls.Clear();
        return Object.FindObjectOfType<WelcomeMrg>();
    }

    static void PlayIntoMain() {
        Player.Run(Play[0]);
        // Allows 9 seconds, one more than the 8-second wait in Play.
        Assert.True(Engine.RunUntil(() => Scene == Scenes.Main, 9));
    }

    [Fact]
    public void PlayRunsTheCameraAndCharactersThenLoadsTheMainSceneOnce() {
        var welcome = Enter();
        var button = Player.Find("开始按钮").transform;
        // The button must not already sit at the scale the tap tweens it to, or the later scale
        // check would prove nothing.
        Assert.NotEqual(2.626756f, button.localScale.x, 3);

        Player.Run(Play[0]);
        // The time of the first tap is the reference for the 7.5-second total checked below.
        float tapped = Time.time;
        Assert.False(button.GetComponent<ZALVENIATweenScale>().enabled);
        Engine.Run(0.9f);
        // A second tap mid-transition must not restart the transition, and mainLoads staying at 1
        // confirms this.
        Player.Run("tap 开始按钮");
        Engine.Run(1.1f);
        Near(welcome.camGoPos[0].position, Camera.main.transform.position);
        Near(new Vector3(2.626756f, 2.626756f, 0), button.localScale);
        Engine.Run(3.6f);
        Near(welcome.camGoPos[1].position, Camera.main.transform.position);
        Near(welcome.hemaTargetPos.position, welcome.hema.transform.position);
        Near(welcome.ciweiTargetPos.position, welcome.ciwei.transform.position);
        Assert.Equal(Scenes.Welcome, Scene);
        // The camera and characters have already arrived, but the scene only leaves after this
        // animation event fires.
        Player.Run("event WelcomeMrg HemaPickup");

        Assert.True(Engine.RunUntil(() => Scene == Scenes.Main, 2));
        // From the first tap to the main scene takes 7.5 seconds when rounded to one decimal
        // place.
        Assert.Equal(7.5f, Time.time - tapped, 1);
        Assert.True(Engine.RunUntil(() => PFG.Ins.CurrentStage != null, 1));
        Assert.IsType<OpeningStage>(PFG.Ins.CurrentStage);
        Engine.Run(3);
        Assert.Equal(1, mainLoads);
        Assert.Contains("DataCollector.CollectByAge(xggc062, 场景进入-loading)", ServiceLog.Calls);
        Assert.Contains("DataCollector.StopSection(场景时长-loading)", ServiceLog.Calls);
        Assert.Contains("DataCollector.StopSection(场景时长-欢迎界面)", ServiceLog.Calls);
        AssertNoExceptions();
    }

    [Fact]
    public void OfflineWithNothingInstalledTheFactoryOnlyPlaysTheLostNetworkAudio() {
        Engine.InternetReachability = NetworkReachability.NotReachable;
        Enter();
        var cam = Camera.main.transform.position;
        Player.Run("tap 糖果工厂");
        Engine.Run(5);
        // Equal is used rather than Contains because the lost-network audio must be the only call,
        // so nothing is installed, launched or fetched.
        Assert.Equal(new[] { "AudioHelper.PlayLostWiFiAudio(False)" }, ServiceLog.Calls);
        Assert.Equal(cam, Camera.main.transform.position);
        Assert.True(Player.Find("糖果气泡").activeSelf);
    }

    [Fact]
    public void TheFactoryLaunchesAnInstalledAppEvenOffline() {
        Engine.InternetReachability = NetworkReachability.NotReachable;
        SystemPlugin.installedApps.Add(Candy);
        Enter();
        var candy = Object.FindObjectOfType<CandyMgr>();
        Player.Run("tap 糖果工厂");
        Engine.Run(1.1f);
        // After 1.1 s the camera is at the factory and its UI is hidden, but the launch only
        // follows a few seconds later.
        Near(candy.CamPos.position, Camera.main.transform.position);
        Assert.False(candy.Ui.activeSelf);
        Assert.DoesNotContain("SystemPlugin.LaunchApp(" + Candy + ")", ServiceLog.Calls);
        Engine.Run(3);
        Assert.Contains("SystemPlugin.LaunchApp(" + Candy + ")", ServiceLog.Calls);
        Assert.DoesNotContain(ServiceLog.Calls, c => c.StartsWith("SystemPlugin.InstallApp") || c.StartsWith("AppUpdatePlugin"));
    }

    [Fact]
    public void ComingBackFromTheStorePageBringsTheCameraAndTheBubbleBack() {
        Enter();
        var cam = Camera.main.transform.position;
        Player.Run("tap 糖果工厂");
        Engine.Run(4.5f);
        Assert.Contains(ServiceLog.Calls, c => c.StartsWith("AppUpdatePlugin.GetUpdateInfo"));
        Assert.False(Player.Find("糖果工厂").GetComponent<CandyMgr>().Ui.activeSelf);
        // After focus is lost and regained, the camera and the bubble must be restored within 1.1
        // s.
        Perform("focus off", "focus on", "wait 1.1");
        Near(cam, Camera.main.transform.position);
        Assert.True(Player.Find("糖果气泡").activeSelf);
    }

    [Fact]
    public void TheFactoryInstallsACachedInstaller() {
        Directory.CreateDirectory(Path.GetDirectoryName(apk));
        // An empty file at the cached path is enough for the factory to install instead of
        // fetching.
        File.WriteAllText(apk, "");
        try {
            Enter();
            Player.Run("tap 糖果工厂");
            Engine.Run(4.5f);
            Assert.Contains("SystemPlugin.InstallApp(" + apk + ")", ServiceLog.Calls);
            Assert.DoesNotContain(ServiceLog.Calls, c => c.StartsWith("AppUpdatePlugin"));
        } finally {
            // The file is deleted in finally so that a failed assertion does not leave an
            // installer behind for other tests.
            File.Delete(apk);
        }
    }

    [Fact]
    public void OnMobileDataOnlyThePassedParentCheckFetchesTheApp() {
        Engine.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Enter();
        Player.Run("tap 糖果工厂");
        Engine.Run(4.5f);
        Assert.Contains("AudioHelper.PlayLostWiFiAudio(False)", ServiceLog.Calls);
        Assert.Contains("ParentVerification.Show(WifiVerify)", ServiceLog.Calls);
        // Even after 30 s with no passed parent check, nothing is fetched.
        Engine.Run(30);
        Assert.DoesNotContain(ServiceLog.Calls, c => c.StartsWith("AppUpdatePlugin"));

        // Calling the callback directly stands for passing the check, and the fetch is logged
        // without running any frames.
        ParentVerification.OnComplete();
        Assert.Contains("AppUpdatePlugin.GetUpdateInfo(" + Candy + ", 1, appkey, channel, Auto)", ServiceLog.Calls);
    }

    [Fact]
    public void OnA005TheNativeAdComesEvery240SecondsOutsideTheWelcomeScene() {
        BabySystem.umengChannel = "A005";
        Enter();
        // Spending 300 s in the welcome scene must not count toward the main-scene ad timer.
        Engine.Run(300, 0.5f);
        PlayIntoMain();
        // 238 s is just short of 240, and the next 4 s, in 0.5 s steps, cross that mark.
        Engine.Run(238, 0.5f);
        Assert.DoesNotContain("BabyAnd.ShowOlderAgeNative()", ServiceLog.Calls);
        Engine.Run(4, 0.5f);
        Assert.Single(ServiceLog.Calls, "BabyAnd.ShowOlderAgeNative()");
        Assert.True(ShowADctr.isAlreadyShowADinGameScene);
        Engine.Run(240, 0.5f);
        // A second ad after another 240 s shows that the timer repeats.
        Assert.Equal(2, ServiceLog.Calls.FindAll(c => c == "BabyAnd.ShowOlderAgeNative()").Count);
    }

    [Fact]
    public void OnOtherChannelsTheAdFlagRisesAfter240SecondsInTheMainSceneAndTheWelcomeClearsIt() {
        Enter();
        PlayIntoMain();
        var ad = ShowADctr.Instance;
        Engine.Run(238, 0.5f);
        Assert.False(ad._isShowAD);
        Engine.Run(4, 0.5f);
        Assert.True(ad._isShowAD);

        // Going back to the welcome scene keeps the same ShowADctr instance but clears its flag,
        // without showing any ad.
        Player.Run("tap 返回");
        Assert.True(Engine.RunUntil(() => Scene == Scenes.Welcome, 1));
        Engine.Run(1);
        Assert.Same(ad, ShowADctr.Instance);
        Assert.False(ad._isShowAD);
        Assert.DoesNotContain(ServiceLog.Calls, c => c.StartsWith("BabySystem.ShowAdPlane") || c.StartsWith("BabyAnd.ShowOlderAgeNative"));
    }
}
