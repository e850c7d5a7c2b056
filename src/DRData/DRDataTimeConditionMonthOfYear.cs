/*
 * Month-of-year time condition, met when a moment's month number (1 for January to 12 for
 * December) appears in MonthList, which DRDataTimeConditionGroup builds from the comma-separated
 * month column.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRData
{
    // ------------------------------
    // 月情報を格納する型
    // ------------------------------
    public partial class DRDataTimeConditionMonthOfYear : DRDataTimeCondition
    {
        public DRDataTimeConditionMonthOfYear( List<int> monthList )
            : base( ETimeConditionType.MonthOfYear )
        {
            this.MonthList = monthList;
        }

        /// <summary>月情報を格納したリスト</summary>
        public List<int> MonthList { get; private set; }

        public override bool IsConditionMet( DateTime dateTime )
        {
            return IsConditionMet( dateTime.Month );
        }

        public bool IsConditionMet( int month )
        {
            return MonthList.Contains( month );
        }

        public override string ToString()
        {
            // Joins the month numbers with commas, so [1,12] gives "1,12", the same form as the DB
            // column.
            return string.Join( ",", ( from val in MonthList
                                       select val.ToString() )
                                           .ToArray() );
        }
    }
}
