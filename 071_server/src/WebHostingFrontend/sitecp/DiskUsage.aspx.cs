using System;

namespace Minonex.Services.WebHosting.Frontend
{
    internal struct DateTimePeriod
    {
        public DateTime Start;
        public DateTime End;
        public string Type;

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
