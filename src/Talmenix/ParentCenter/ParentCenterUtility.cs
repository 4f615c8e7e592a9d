/*
 * Converts between hour, minute and second values and one float counting fractional hours, the
 * form PCTime's float casts use.
 */
using UnityEngine;
using UnityEngine.Events;
using Talmenix.ParentCenter.Core;
namespace Talmenix.ParentCenter
{
    public static class ParentCenterUtility {

	    public static float TimeToNumber(int hour, int miniute, int second)
	    {
	        return (second / 60f + miniute) / 60f + hour;
	    }
	
	    public static float TimeToNumber(PCTime time)
	    {
	        return TimeToNumber(time.Hour, time.Minute, time.Second);
	    }
	
	    /// <summary>
	    /// Truncates to whole hours and minutes and rounds only the seconds, so 1.5 gives 1:30:00.
	    /// A second that rounds to 60 is carried into the minute by the PCTime constructor.
	    /// </summary>
	    public static PCTime NumberToTime(float time)
	    {
	        int hour =(int) time;
	        var tempmin = (time - hour) * 60;
	        int minute =(int) tempmin;
	        var tempsec = (tempmin - minute) * 60;
	        int second = Mathf.RoundToInt(tempsec);
	        return new PCTime(hour,minute,second);
	    }
	}
}
