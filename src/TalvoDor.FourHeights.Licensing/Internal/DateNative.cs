/*
 * Sequential, 8-byte-packed date record for the native licensing library, built from nine shorts.
 * FromManaged and SetFromManaged split a DateTimeOffset into these fields. ToManaged joins them
 * back into a DateTimeOffset.
 */
using System;
using System.Runtime.InteropServices;
namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// @private
    [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
    internal class DateNative
    {
        public short Year = 0;
        public short Month = 0;
        public short Day = 0;
        public short Hour = 0;
        public short Minute = 0;
        public short Second = 0;
        public short TZSign = 0;
        public short TZHour = 0;
        public short TZMinute = 0;

        private const int MAX_MINUTES = 840;
        private const int DAY_MINUTES = 1440;

        /// <summary>
        /// Builds the offset in minutes from sign, hours and minutes. Because DateTimeOffset
        /// accepts at most ±14 hours (840 minutes), out-of-range offsets are moved by whole days,
        /// and the difference is applied to the date. For example, +15:00 is 900 minutes, which
        /// becomes -540 minutes with dayOverflow -1, so the result is one day earlier.
        /// </summary>
        public DateTimeOffset ToManaged()
        {
            var offset = TZSign * ((TZHour * 60) + TZMinute);
            var dayOverflow = 0;

            while (offset > MAX_MINUTES)
            {
                offset -= DAY_MINUTES;
                dayOverflow--;
            }

            while (offset < -MAX_MINUTES)
            {
                offset += DAY_MINUTES;
                dayOverflow++;
            }

            return new DateTimeOffset(Year, Month, Day, Hour, Minute, Second, TimeSpan.FromMinutes(offset)).AddDays(dayOverflow);
        }

        /// <summary>
        /// A null input gives null rather than a zeroed record, so optional dates stay absent.
        /// </summary>
        public static DateNative? FromManaged(DateTimeOffset? datetime)
        {
            if (datetime == null)
            {
                return null;
            }

            var instance = new DateNative();
            instance.SetFromManaged(datetime.Value);
            return instance;
        }

        public void SetFromManaged(DateTimeOffset datetime)
        {
            Year = (short)datetime.Year;
            Month = (short)datetime.Month;
            Day = (short)datetime.Day;
            Hour = (short)datetime.Hour;
            Minute = (short)datetime.Minute;
            Second = (short)datetime.Second;
            // A zero offset gets sign -1, but TZHour and TZMinute are then 0, so the offset still
            // reads back as zero.
            TZSign = datetime.Offset.TotalMinutes > 0 ? (short)1 : (short)-1;
            TZHour = (short)Math.Abs(datetime.Offset.Hours);
            TZMinute = (short)Math.Abs(datetime.Offset.Minutes);
        }
    }
}
