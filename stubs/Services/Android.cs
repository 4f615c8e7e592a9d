// Stand-in for the Android plugins (SystemPlugin, AppUpdatePlugin, ParentVerification, ThreadHelper): calls recorded, no callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Talmenix.Framework.Android
{
    public static class SystemPlugin
    {
        // host: package names that count as installed.
        public static HashSet<string> installedApps = new HashSet<string>();

        public static bool IsAppInstalled(string packageName) => installedApps.Contains(packageName);
        public static void LaunchApp(string packageName) => ServiceLog.Add("SystemPlugin.LaunchApp", packageName);
        public static void InstallApp(string apkPath) => ServiceLog.Add("SystemPlugin.InstallApp", apkPath);
        public static void LaunchMarket(string packageName) => ServiceLog.Add("SystemPlugin.LaunchMarket", packageName);
    }

    public static class AppUpdatePlugin
    {
        public enum Platform { Auto }

        // The update server is never asked, so the listener is never called back.
        public static void GetUpdateInfo(string packageName, int versionCode, string appKey, string channel,
            Platform platform, Callbacks.APPUpdateListener listener)
        {
            ServiceLog.Add("AppUpdatePlugin.GetUpdateInfo", packageName, versionCode, appKey, channel, platform);
        }
    }
}

namespace Talmenix.Framework.Android.Callbacks
{
    public abstract class APPUpdateListener
    {
        public abstract void onCheckComplete(string url);
    }
}

namespace Talmenix.Framework
{
    public enum VerifyType { WifiVerify }

    public static class ParentVerification
    {
        // Never invoked here: only the host's own call to it passes the parental check.
        public static UnityAction OnComplete;

        public static void Show(VerifyType type)
        {
            ServiceLog.Add("ParentVerification.Show", type);
        }
    }

    public static class ThreadHelper
    {
        static readonly Queue<Action> queue = new Queue<Action>();
        static Runner runner;

        public static void QueueOnMainThread(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
            }
            if (runner == null)
            {
                var go = new GameObject("ThreadHelper");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                Action[] actions;
                lock (queue)
                {
                    actions = queue.ToArray();
                    queue.Clear();
                }
                foreach (var action in actions)
                {
                    action();
                }
            }
        }
    }
}
