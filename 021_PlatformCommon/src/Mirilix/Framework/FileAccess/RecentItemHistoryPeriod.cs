/*
 * Groups history items into one named time bucket relative to today, such as Today, a weekday of
 * the current week, one to three weeks ago, a month, or Older. The first item passed to TryAdd
 * fixes the bucket through BuildPeriod. Later items join while their access date is not before the
 * bucket's start date, and duplicates are dropped by the hash set, which relies on BaseItem's
 * path-based equality. Sort then moves the set into an ordered list, which SubItems exposes. Reset
 * starts a new set, so the next TryAdd builds a fresh period.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public class RecentItemHistoryPeriod : RecentItem, IRecentItemHistoryPeriod
    {
        #region C O N S T R U C T O R

        /// <summary>
        /// Until TryAdd builds a period, the item reads as "All", starts at DateTime.MinValue and
        /// is open.
        /// </summary>
        public RecentItemHistoryPeriod()
        {
            m_sPeriodName = "All";
            m_dPeriodDate = DateTime.MinValue;
            m_bOpen = true;

            m_oRecentItemList = new List<IRecentItemHistory>();
            m_oRecentItemSet = new HashSet<IRecentItemHistory>();
        }

        #endregion

        #region P U B L I C  M E T H O D S

        /// <summary>
        /// Returns true when the item belongs to this period, whether or not it was newly added,
        /// and false when it is older than the period start. It must not be called between Sort and
        /// Reset, because Sort nulls the set read here.
        /// </summary>
        public Boolean TryAdd(IRecentItemHistory pRecentItemHistory)
        {
            Boolean tReturn = false;

            // An empty set means no period exists yet, so the first item decides the bucket and is
            // always accepted.
            if (m_oRecentItemSet.Count == 0)
            {
                BuildPeriod(pRecentItemHistory.LastAccessDate);
                m_oRecentItemSet.Add(pRecentItemHistory);
                tReturn = true;
            }
            else
            {
                // NOTE: The access date is the earliest access date for the filename
                if (pRecentItemHistory.LastAccessDate >= m_dPeriodDate)
                {
                    // Contains uses BaseItem's Equals and cached hash, so a second history entry
                    // with the same full path is not added again.
                    if (!m_oRecentItemSet.Contains(pRecentItemHistory))
                    {
                        m_oRecentItemSet.Add(pRecentItemHistory);
                    }
                    // Only the start date is checked, so a date later than the bucket's own range
                    // is accepted too.
                    tReturn = true;
                }
            }

            return tReturn;
        }

        /// <summary>
        /// Sets the period name, its start date m_dPeriodDate and the open flag. All three depend
        /// on how many whole days pDateTime lies before today, with negative counts for future
        /// days. Weeks start on Sunday, matching the DayOfWeek numbers Sunday 0 to Saturday 6.
        /// </summary>
        private void BuildPeriod(DateTime pDateTime)
        {
            // Only the Today bucket is left open; every other bucket starts closed.
            m_bOpen = false;

            DateTime tDateTimeNow = DateTime.Now.Date;
            DateTime tDateTime = pDateTime.Date;
            TimeSpan tDays = tDateTimeNow - tDateTime;

            // Both dates are truncated to midnight, so the difference is a whole number of days: 1
            // for any time yesterday, -1 for any time tomorrow.
            int tDaysTotal = (int)tDays.TotalDays;
            int tInProgress;
            switch (tDaysTotal)
            {
                case -1:
                    m_dPeriodDate = tDateTime;
                    m_sPeriodName = "Tomorrow";
                    return;
                case 0:
                    m_dPeriodDate = tDateTime;
                    m_sPeriodName = "Today";
                    m_bOpen = true;
                    return;
                case 1:
                    m_dPeriodDate = tDateTime;
                    m_sPeriodName = "Yesterday";
                    return;
            }

            // Dates within the current Sunday-to-Saturday week get their weekday name. Positive
            // counts reach back to Sunday and negative ones forward to Saturday. Example on a
            // Wednesday: 3 days back is Sunday, and 2 days ahead (-2) is Friday.
            switch (tDateTimeNow.DayOfWeek)
            {
                // On Saturday the week reaches back six days to Sunday, and no future weekday
                // remains after Tomorrow.
                case DayOfWeek.Saturday:
                    if (tDaysTotal == 2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Thursday";
                        return;
                    }
                    if (tDaysTotal == 3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Wednesday";
                        return;
                    }
                    if (tDaysTotal == 4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Tuesday";
                        return;
                    }
                    if (tDaysTotal == 5)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Monday";
                        return;
                    }
                    if (tDaysTotal == 6)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Sunday";
                        return;
                    }
                    break;

                case DayOfWeek.Friday:
                    if (tDaysTotal == 2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Wednesday";
                        return;
                    }
                    if (tDaysTotal == 3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Tuesday";
                        return;
                    }
                    if (tDaysTotal == 4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Monday";
                        return;
                    }
                    if (tDaysTotal == 5)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Sunday";
                        return;
                    }
                    break;

                // From Thursday, only Saturday (-2) lies ahead beyond Tomorrow, and Tuesday to
                // Sunday (2 to 4) lie behind.
                case DayOfWeek.Thursday:
                    if (tDaysTotal == -2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Saturday";
                        return;
                    }
                    if (tDaysTotal == 2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Tuesday";
                        return;
                    }
                    if (tDaysTotal == 3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Monday";
                        return;
                    }
                    if (tDaysTotal == 4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Sunday";
                        return;
                    }
                    break;

                case DayOfWeek.Wednesday:
                    if (tDaysTotal == -3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Saturday";
                        return;
                    }
                    if (tDaysTotal == -2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Friday";
                        return;
                    }
                    if (tDaysTotal == 2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Monday";
                        return;
                    }
                    if (tDaysTotal == 3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Sunday";
                        return;
                    }
                    break;

                case DayOfWeek.Tuesday:
                    if (tDaysTotal == -4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Saturday";
                        return;
                    }
                    if (tDaysTotal == -3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Friday";
                        return;
                    }
                    if (tDaysTotal == -2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Thursday";
                        return;
                    }
                    if (tDaysTotal == 2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Sunday";
                        return;
                    }
                    break;

                // On Monday, Sunday is 1 day back and already Yesterday, so only Wednesday to
                // Saturday (-2 to -5) are named here.
                case DayOfWeek.Monday:
                    if (tDaysTotal == -5)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Saturday";
                        return;
                    }
                    if (tDaysTotal == -4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Friday";
                        return;
                    }
                    if (tDaysTotal == -3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Thursday";
                        return;
                    }
                    if (tDaysTotal == -2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Wednesday";
                        return;
                    }
                    break;

                // Sunday is the first day of the week, so only future days -2 to -6 remain to be
                // named.
                case DayOfWeek.Sunday:
                    if (tDaysTotal == -6)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Saturday";
                        return;
                    }
                    if (tDaysTotal == -5)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Friday";
                        return;
                    }
                    if (tDaysTotal == -4)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Thursday";
                        return;
                    }
                    if (tDaysTotal == -3)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Wednesday";
                        return;
                    }
                    if (tDaysTotal == -2)
                    {
                        m_dPeriodDate = tDateTime;
                        m_sPeriodName = "Tuesday";
                        return;
                    }
                    break;
            }

            Int32 days = DateTime.DaysInMonth(tDateTimeNow.Year, tDateTimeNow.Month);
            // Counts the days the date lies before this week's Sunday: 0 is that Sunday, 1 the
            // Saturday before. Example: on a Wednesday (3), a date 10 days back gives 7.
            tInProgress = tDaysTotal - (int)tDateTimeNow.DayOfWeek;

            // At 21 or more days before this week's Sunday, the date is grouped by calendar month
            // instead of by week.
            if (tInProgress >= 21)
            {
                // This week's Sunday falls after the 21st, so a date 21 or more days before it can
                // still lie in the current month. Example: on Wednesday the 28th, 28 - 3 = 25.
                if (tDateTimeNow.Day - (int)tDateTimeNow.DayOfWeek > 21)
                {
                    // The date's day of month is today's day minus the count, so a count below
                    // today's day stays in this month. That bucket starts on the 1st.
                    if (tDaysTotal < tDateTimeNow.Day)
                    {
                        m_dPeriodDate = tDateTimeNow.AddDays(-tDateTimeNow.Day + 1);
                        m_sPeriodName = "Earlier This Month";
                        return;
                    }

                    // Here even the previous month gets its month name rather than Last Month. The
                    // variable days becomes a running total of the month lengths walked back.
                    days = 0;
                    for (int i = -1; i >= -12; i--)
                    {
                        DateTime tPeriodDate = tDateTimeNow.AddDays(-tDateTimeNow.Day + 1).AddMonths(i);
                        // The left side is read before the inner assignment, so this adds the
                        // month's length to the running total: one month's length after the first
                        // pass, two after the second.
                        days += days = DateTime.DaysInMonth(tPeriodDate.Year, tPeriodDate.Month);
                        // The date lies in the walked month when the count is at most today's day
                        // plus the summed lengths minus one. Example: on the 10th with a 30-day
                        // previous month, counts 10 to 39 match it.
                        if (tDaysTotal <= tDateTimeNow.Day + days - 1)
                        {
                            // The start date is the 1st of the matched month, reached by stepping
                            // back past this month's days and the summed lengths.
                            m_dPeriodDate = tDateTimeNow.AddDays(-tDateTimeNow.Day - days + 1);
                            // The name is the full month name, a dash and a two-digit year,
                            // formatted with the current culture.
                            m_sPeriodName = tPeriodDate.ToString("MMMM - yy");
                            return;
                        }
                    }
                }
                else
                {
                    // This week's Sunday is on or before the 21st, so a date 21 or more days
                    // before it always lies in an earlier month. The first candidate is last
                    // month, and days starts as last month's length.
                    days = DateTime.DaysInMonth((tDateTimeNow.AddMonths(-1).AddDays(-tDateTimeNow.Day + 1)).Year,
                                    (tDateTimeNow.AddMonths(-1).AddDays(-tDateTimeNow.Day + 1)).Month);
                    if (tDaysTotal <= tDateTimeNow.Day + days - 1)
                    {
                        m_dPeriodDate = tDateTimeNow.AddDays(-tDateTimeNow.Day - days + 1);
                        m_sPeriodName = "Last Month";
                        return;
                    }

                    // Months two to twelve back keep adding to days, which already holds last
                    // month's length.
                    for (int i = -2; i >= -12; i--)
                    {
                        DateTime tPeriodDate = tDateTimeNow.AddMonths(i).AddDays(-tDateTimeNow.Day + 1);
                        days += days = DateTime.DaysInMonth(tPeriodDate.Year, tPeriodDate.Month);
                        if (tDaysTotal <= tDateTimeNow.Day + days - 1)
                        {
                            m_dPeriodDate = tDateTimeNow.AddDays(-tDateTimeNow.Day - days + 1);
                            m_sPeriodName = tPeriodDate.ToString("MMMM - yy");
                            return;
                        }
                    }
                }
                // Nothing within twelve months matched, so the bucket starts at DateTime.MinValue
                // and accepts any later date.
                m_dPeriodDate = DateTime.MinValue;
                m_sPeriodName = "Older";
                return;
            }

            // From here the counts are in days from the start of this week: 1 to 7 is one week
            // ago, 8 to 14 two weeks, 15 to 20 three.
            tDaysTotal = tInProgress;
            // Only counts 15 to 20 reach this test, since 21 or more took the month branch above.
            if (tDaysTotal > 14)
            {
                // Each week bucket starts on a Sunday: today's weekday number takes the date back
                // to this week's Sunday, then 7, 14 or 21 more days go further back.
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek - 1 * 21);
                m_sPeriodName = "Three Weeks Ago";
            }
            else if (tDaysTotal > 7)
            {
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek - 1 * 14);
                m_sPeriodName = "Two Weeks Ago";
            }
            else if (tDaysTotal > 0)
            {
                // Example: on a Wednesday, counts 1 to 7 share a start on the Sunday ten days back
                // (3 + 7).
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek - 1 * 7);
                m_sPeriodName = "One Week Ago";
            }
            else if (tDaysTotal > -14)
            {
                // Counts from 0 down to -13 share this bucket, which starts at next week's Sunday.
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek + 7);
                m_sPeriodName = "Next Weeks";
            }
            else if (tDaysTotal > -21)
            {
                // Counts -14 to -20 start two weeks after this week's Sunday.
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek + 14);
                m_sPeriodName = "Two Weeks Away";
            }
            else if (tDaysTotal > -28)
            {
                // Counts -21 to -27 start three weeks after this week's Sunday.
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek + 21);
                m_sPeriodName = "Three Weeks Away";
            }
            else
            {
                // Dates 28 or more days after this week's Sunday get an empty name and a start 27
                // days after that Sunday.
                m_dPeriodDate = tDateTimeNow.AddDays(-(int)tDateTimeNow.DayOfWeek + 27);
                m_sPeriodName = string.Empty;

            }
        }

        #endregion

        #region P R O P E R T I E S

        public override string Name
        {
            get { return m_sPeriodName; }
        }

        public override string Path
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Stays empty until Sort fills the list; each call returns a new array.
        /// </summary>
        public IRecentItem[] SubItems
        {
            get { return m_oRecentItemList.ToArray(); }
        }

        #endregion

        #region P U B L I C  M E T H O D S

        /// <summary>
        /// OrderBy uses the default culture-aware string comparison on Name, unlike the lowercased
        /// comparisons in the folder and file classes.
        /// </summary>
        public void Sort()
        {
            var tOrderedRecentItemSet = m_oRecentItemSet.OrderBy(ri => ri.Name);
            m_oRecentItemList = tOrderedRecentItemSet.ToList();

            // The set is released, so TryAdd cannot run again until Reset supplies a new one.
            m_oRecentItemSet = null;
        }

        /// <summary>
        /// Clears only the set. The sorted list, name and start date remain until the next TryAdd,
        /// whose empty-set path rebuilds the period.
        /// </summary>
        public void Reset()
        {
            m_oRecentItemSet = new HashSet<IRecentItemHistory>();
        }

        /// <summary>
        /// Compares the exact DateTime with the start date, which is midnight of a day or
        /// DateTime.MinValue.
        /// </summary>
        public Boolean IsDate(DateTime pDate)
        {
            return m_dPeriodDate == pDate;
        }

        #endregion

        #region I N S T A N C E  M E M B E R

        private String m_sPeriodName;
        /// <summary>
        /// Inclusive lower bound used by TryAdd.
        /// </summary>
        private DateTime m_dPeriodDate;

        private Boolean m_bOpen;
        /// <summary>
        /// Collects items while the period is being filled; Sort sets it to null.
        /// </summary>
        private HashSet<IRecentItemHistory> m_oRecentItemSet;
        /// <summary>
        /// Sorted copy built by Sort from the set.
        /// </summary>
        private List<IRecentItemHistory> m_oRecentItemList;

        #endregion
    }
}
