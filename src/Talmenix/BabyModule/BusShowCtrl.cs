/*
 * Keeps only obsolete static placeholders on a MonoBehaviour. The two properties always return
 * false, the three methods have empty bodies, and the delegate fields and IsRead are declared with
 * no logic attached.
 */
using UnityEngine;
using UnityEngine.Events;
using Talmenix.ParentCenter;
using DG.Tweening;
using System;

namespace Talmenix.BabyModule
{
    public class BusShowCtrl : MonoBehaviour
    {
        /*下面是已经删除的逻辑*/
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static UnityAction OnMoveComplete;
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static Func<bool> IsAbleToShow;
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static bool IsRead = false;
        /// <summary>
        /// Both properties are hard-wired to false, so any check on them takes the not-showing
        /// path.
        /// </summary>
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static bool IsShow { get { return false; } }
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static bool IsPlayBusShow { get { return false; } }
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static void SaveTime() { }
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static void LeaveWelcomeScene() { }
        [Obsolete("已经删除返回主场景展示巴士车的逻辑")]
        public static void IntoWelcomeScene() { }
    }
}
