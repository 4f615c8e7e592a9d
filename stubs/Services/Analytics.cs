// Stand-in for the analytics SDKs (DataCollector, AnalyticsUtility, UmengStringHelper): calls are recorded, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class DataCollector
{
    // host: the age group whose id the array overload picks.
    public static int ageGroup = 0;

    static readonly HashSet<string> sections = new HashSet<string>();

    public static void CollectByAge(string id, string label)
    {
        ServiceLog.Add("DataCollector.CollectByAge", id, label);
    }

    public static void CollectByAge(string[] ids, string label)
    {
        CollectByAge(ids[ageGroup], label);
    }

    public static void CollectSectionByAge(string section)
    {
        sections.Add(section);
        ServiceLog.Add("DataCollector.CollectSectionByAge", section);
    }

    public static void StopSection(string section)
    {
        if (sections.Remove(section))
        {
            ServiceLog.Add("DataCollector.StopSection", section);
        }
    }

    public static void RecordOnlyOnceByAge(string id, string label)
    {
        string key = "DataCollector.once." + id;
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        ServiceLog.Add("DataCollector.RecordOnlyOnceByAge", id, label);
    }
}

namespace Talmenix.Framework.Extension
{
    public static class AnalyticsUtility
    {
        public static void Event(string id, string label)
        {
            ServiceLog.Add("AnalyticsUtility.Event", id, label);
        }
    }

    public static class UmengStringHelper
    {
        public static string LanguageSwitch()
        {
            return "zh";
        }
    }
}
