/*
 * Holds a time of day or a duration as hour, minute and second fields. It can be built from a
 * DateTime, an "h:m:s" string or a fractional-hour float through ParentCenterUtility. The
 * constructor normalizes overflowing seconds and minutes, and the arithmetic operators rely on it
 * after their own borrow or carry. Comparisons order by hour, then minute, then second.
 */
using System;
using System.Text.RegularExpressions;
namespace Talmenix.ParentCenter.Core
{
    [Serializable]
    public struct PCTime
    {
        public int Hour;
        public int Minute;
        public int Second;
        /// <summary>
        /// Carries whole minutes out of second and whole hours out of the summed minutes, and hours
        /// are not wrapped at 24. For example, (1, 70, 130) gives s = 10 and totalMin = 2 + 70 =
        /// 72, so Hour = 2 and Minute = 12. Negative inputs keep their sign under % and stay
        /// unnormalized.
        /// </summary>
        public PCTime(int hour,int minute,int second)
        {
            var s = second % 60;
            var totalMin = second / 60 + minute;
            var totalHour = totalMin / 60 + hour;
            this.Hour = totalHour;
            this.Minute = totalMin % 60;
            this.Second = s;
        }
        public PCTime(DateTime date)
            : this(date.Hour, date.Minute, date.Second)
        {
            
        }
        /// <summary>
        /// Reads up to three colon-separated integers, and missing trailing parts default to 0, so
        /// "8:30" gives 8:30:00. Split always yields at least one element, so an empty or
        /// non-numeric part reaches Convert.ToInt32 and throws FormatException.
        /// </summary>
        public static PCTime Parse(string time)
        {
            string[] timeparts = time.Split(new char[] { ':' });
            if (timeparts == null)
                return default(PCTime);
            if (timeparts.Length <= 0)
                return default(PCTime);
            int hour = System.Convert.ToInt32(timeparts[0]);
            var minute = 0;
            var second = 0;
            if(timeparts.Length>=2)
               minute= System.Convert.ToInt32(timeparts[1]);
            if (timeparts.Length >= 3)
                second = System.Convert.ToInt32(timeparts[2]);
            return new PCTime(hour, minute, second);
        }

        /// <summary>
        /// Zero parts are left out, so 1:00:05 gives "1小时5秒" and an all-zero time gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            string houestr = this.Hour >= 1 ? this.Hour.ToString() + "小时" : string.Empty;
            string minutestr = this.Minute >= 1 ? this.Minute.ToString() + "分钟" : string.Empty;
            string secondstr = this.Second >= 1 ? this.Second.ToString() + "秒" : string.Empty;
            return houestr + minutestr + secondstr;
        }
        public string ToString(string format)
        {
            format = Format(this.Hour, "(H+)", format);
            format = Format(this.Minute, "(M+)", format);
            format = Format(this.Second, "(S+)", format);
            return format;
        }

        public int ToMinute()
        {
            return this.Hour * 60 + this.Minute;
        }

        /// <summary>
        /// Every match is replaced by the value left-padded with zeros to the first match's length,
        /// so "HH" with hour 9 yields "09". A longer value is never truncated, so 123 in "H" stays
        /// "123".
        /// </summary>
        private string Format(int v, string regv, string input)
        {
            var reg = new Regex(regv);
            if (reg.IsMatch(input))
            {
                var placelength = reg.Match(input).Groups[0].Value.Length;
                input = reg.Replace(input, v.ToString().PadLeft(placelength, '0'));
            }
            return input;
        }
        /// <summary>
        /// Expresses the time in fractional hours, for example 1:30:00 becomes 1.5.
        /// </summary>
        public static implicit operator float(PCTime time)
        {
            return ParentCenterUtility.TimeToNumber(time);
        }
        public static explicit operator PCTime(float number)
        {
            return ParentCenterUtility.NumberToTime(number);
        }

        public static explicit operator PCTime(DateTime date)
        {
            return new PCTime(date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// Subtracts field by field with one borrow each for seconds and minutes. For 10:05:20 −
        /// 8:50:40, tsec −20 becomes 40 and tmin −46 becomes 14, giving 1:14:40. If time2 is later,
        /// Hour comes out negative.
        /// </summary>
        public static PCTime operator -(PCTime time1, PCTime time2)
        {
            var tsec = time1.Second - time2.Second;
            var tmin = time1.Minute - time2.Minute;
            var thour = time1.Hour - time2.Hour;
            if (tsec < 0) { tsec = 60 + tsec; tmin--; }
            if (tmin < 0) { tmin = 60 + tmin; thour--; }
            return new PCTime(thour,tmin,tsec);
        }

        /// <summary>
        /// Adds with one carry each for seconds and minutes, and the constructor renormalizes what
        /// remains. For 0:50:40 + 0:20:30, 70 s becomes 10 s, and 71 min becomes 11 min plus an
        /// hour, giving 1:11:10.
        /// </summary>
        public static PCTime operator +(PCTime time1, PCTime time2)
        {
            var tsec = time1.Second + time2.Second;
            var tmin = time1.Minute;
            var thour = time1.Hour;
            if (tsec >= 60) { tsec = tsec - 60; tmin++; }
            tmin += time2.Minute;
            if (tmin >= 60) { tmin = tmin - 60; thour++; }
            thour += time2.Hour;
            return new PCTime(thour, tmin, tsec);
        }

        public static bool operator >(PCTime time1, PCTime time2)
        {
            if (time1.Hour > time2.Hour)
                return true;
            else if (time1.Hour < time2.Hour)
                return false;

            if (time1.Minute > time2.Minute)
                return true;
            else if (time1.Minute < time2.Minute)
                return false;

            if (time1.Second > time2.Second)
                return true;


            return false;
        }

        public static bool operator <(PCTime time1, PCTime time2)
        {
            if (time1.Hour < time2.Hour)
                return true;
            else if (time1.Hour > time2.Hour)
                return false;

            if (time1.Minute < time2.Minute)
                return true;
            else if (time1.Minute > time2.Minute)
                return false;

            if (time1.Second < time2.Second)
                return true;

            return false;
        }

        public static bool operator ==(PCTime time1, PCTime time2)
        {
            if (time1.Hour == time2.Hour && time1.Minute == time2.Minute && time1.Second == time2.Second)
                return true;
            return false;
        }

        public static bool operator !=(PCTime time1, PCTime time2)
        {
            if (time1.Hour != time2.Hour)
                return true;
            if (time1.Minute != time2.Minute)
                return true;
            if (time1.Second != time2.Second)
                return true;
            return false;
        }

        /// <summary>
        /// Defined as not-less-than, and &lt;= as not-greater-than, so both hold for equal times.
        /// </summary>
        public static bool operator >=(PCTime time1, PCTime time2)
        {
            if (time1 < time2)
                return false;
            return true;
        }

        public static bool operator <=(PCTime time1, PCTime time2)
        {
            if (time1 > time2)
                return false;
            return true;
        }
    }
}
