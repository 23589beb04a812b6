/*
 * Sets the device's local clock by filling a SYSTEMTIME from a DateTime with FromDateTime and
 * passing it to coredll's SetLocalTime.
 */
using System;
using System.Runtime.InteropServices;

namespace NorleRio
{
    /// <summary>
    /// Sets the device clock.
    /// </summary>
    public class SysDate
    {
        /// <summary>
        /// Eight consecutive ushorts (16 bytes) in the order the native call reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;

            public void FromDateTime(DateTime time)
            {
                wYear = (ushort)time.Year;
                wMonth = (ushort)time.Month;
                // DayOfWeek casts Sunday to 0 through Saturday to 6.
                wDayOfWeek = (ushort)time.DayOfWeek;
                wDay = (ushort)time.Day;
                wHour = (ushort)time.Hour;
                wMinute = (ushort)time.Minute;
                wSecond = (ushort)time.Second;
                wMilliseconds = (ushort)time.Millisecond;
            }
        }

        /// <summary>
        /// Returns false when the clock was not changed.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool SetLocalTime(ref SYSTEMTIME lpSystemTime);
    }
}
