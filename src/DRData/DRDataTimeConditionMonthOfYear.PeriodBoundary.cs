using System.Collections.Generic;
using System.Linq;
using System;

namespace DRData
{
    /// <summary>
    /// Matches whenever the month of the date is in MonthList, whatever the year.
    /// </summary>
    public partial class DRDataTimeConditionMonthOfYear : DRDataTimeCondition
    {
        #region public methods
        /// <summary>
        /// Returns null when queryTime is outside a listed month. Otherwise it walks outward from
        /// the current month over consecutive listed months, wrapping across the year end.
        /// </summary>
        public override DateTime? GetPeriodBoundary(DateTime queryTime, EPeriodBoundaryType boundaryType)
        {
            int monthSign = boundaryType == EPeriodBoundaryType.Start ? -1 : 1;
            DateTime? boundaryTime = default(DateTime?);
            if (IsConditionMet(queryTime) == true)
            {
                // check for the first non-matching month
                int curMonth = queryTime.Month;
                int nMatchingMonths = 0;
                // Capped at 11 steps so a list holding all 12 months still ends.
                for (; nMatchingMonths < 11; nMatchingMonths++)
                {
                    // go back far enough to ensure no negative numbers
                    int queryMonth = ((curMonth + (monthSign * (nMatchingMonths + 1))) + 12) % 12;
                    if (queryMonth == 0)
                    {
                        queryMonth = 12;
                    }

                    if (MonthList.Contains(queryMonth) == false)
                    {
                        break;
                    }
                }
                
                // round down to the first day of the month
                boundaryTime = new DateTime(queryTime.Year, queryTime.Month, 1);

                // get the month offset; end boundaries lie at the start of the month after the last matching one
                int boundaryDay = 0;
                // Example: months {3,4,5} at query month 4 give an End of June 1 (1 + 1 month past
                // April 1) and a Start of March 1 (1 month back).
                if (monthSign > 0)
                {
                    boundaryDay = 1 + nMatchingMonths;
                }
                else
                {
                    boundaryDay = -nMatchingMonths;
                }

                boundaryTime = boundaryTime.Value.AddMonths(boundaryDay);
            }

            return boundaryTime;
        }

        #endregion
    }
}
