/*
 * Turns a usage screen's period name into a concrete time range and a statistics bucket size. Each
 * range is taken from the clock at construction and ends on a day or month boundary rather than at
 * the current moment. An unknown name makes both the constructor and Interval throw
 * ArgumentOutOfRangeException.
 */
using System;

namespace Minonex.Services.WebHosting.Frontend
{
    internal struct DateTimePeriod
    {
        public DateTime Start;
        public DateTime End;
        public string Type;

        /// <summary>
        /// The period a usage screen's selection names, up to now: this day, the last seven
        /// days, this month, the billing cycle running (from its start day) or the last twelve months.
        /// </summary>
        public DateTimePeriod(string type, int billingCycleStartDay)
        {
            DateTime now = DateTime.Now;
            Type = type;
            switch (type)
            {
                case "day":
                    Start = BeginningOfDay(now);
                    End = EndOfDay(now);
                    break;
                case "week":
                    // Six days back through the end of today covers seven calendar days. Called on
                    // the 10th, it runs from the 4th at midnight to the 11th at midnight.
                    Start = BeginningOfDay(now.AddDays(-6));
                    End = EndOfDay(now);
                    break;
                case "month":
                    Start = BeginningOfMonth(now);
                    End = EndOfMonth(now);
                    break;
                case "billingcycle":
                    // If today is before the start day, the cycle began last month: with start day
                    // 15 on the 10th of March, it runs from February 15 to March 15. The start day
                    // must exist in that month, or the DateTime constructor throws.
                    DateTime month = now.Day >= billingCycleStartDay ? now : now.AddMonths(-1);
                    Start = new DateTime(month.Year, month.Month, billingCycleStartDay);
                    End = Start.AddMonths(1);
                    break;
                case "year":
                    // Covers twelve calendar months including the current one: in June, from the
                    // first of the previous July to the first of this July.
                    Start = BeginningOfMonth(now).AddMonths(-11);
                    End = EndOfMonth(now);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public Minonex.WVH.StatisticInterval Interval
        {
            get
            {
                switch (Type)
                {
                    case "day":
                        return Minonex.WVH.StatisticInterval.Hour;
                    case "week":
                        return Minonex.WVH.StatisticInterval.Day;
                    case "month":
                        return Minonex.WVH.StatisticInterval.Day;
                    case "billingcycle":
                        return Minonex.WVH.StatisticInterval.Day;
                    case "year":
                        return Minonex.WVH.StatisticInterval.Month;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private static DateTime BeginningOfDay(DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, 0, 0, 0, 0);
        }

        /// <summary>
        /// Returns midnight at the start of the next day, so a day range covers all of today with
        /// no gap.
        /// </summary>
        private static DateTime EndOfDay(DateTime d)
        {
            return BeginningOfDay(d.AddDays(1));
        }
    
        private static DateTime BeginningOfMonth(DateTime d)
        {
            return new DateTime(d.Year, d.Month, 1);
        }

        private static DateTime EndOfMonth(DateTime d)
        {
            return BeginningOfMonth(d).AddMonths(1);
        }
    }
}
