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
    public class DRDataTimeConditionMonthOfYear : DRDataTimeCondition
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

        /// <summary>
        /// 条件を満たす時間の境界値を取得する
        /// </summary>
        /// <param name="queryTime">現在の時刻</param>
        /// <param name="boundaryType">境界の逆方向に探索をする場合Endを、順方向に探索する場合Startを指定する。</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary( DateTime queryTime, EPeriodBoundaryType boundaryType )
        {
            var dic = boundaryType == EPeriodBoundaryType.Start ? -1 : 1;
            DateTime? resultTime = null;
            if( IsConditionMet( queryTime ) )
            {
                var month = queryTime.Month;

                // 境界割り出し
                var target = 0;

                // Modulo 11 cannot cover 12 months, so the seek values do not map onto calendar
                // months in order.
                for( target = 0; target < 11; target++ )
                {
                    var seek = ( ( month + dic * ( target + 1 ) + 11 ) % 11 );
                    if( !MonthList.Contains( ( int ) ( seek + 1 ) ) )
                    {
                        break;
                    }
                }

                // The result moves by whole days from the query day, not to month edges.
                resultTime = new DateTime( queryTime.Year, queryTime.Month, queryTime.Day );

                float result = 0f;

                // 日付が整数ぽっきり外すと23:59になってしまうので日付とのずれ分を加算する
                if( dic > 0 )
                {
                    result = 1.01f + target;
                }
                else
                {
                    result = 0.01f - target;
                }

                resultTime = resultTime.Value.AddDays( result );
                resultTime = new DateTime( resultTime.Value.Year, resultTime.Value.Month, resultTime.Value.Day );
            }

            return resultTime;
        }

        public override string ToString()
        {
            return string.Join( ",", ( from val in MonthList
                                       select val.ToString() )
                                           .ToArray() );
        }
    }
}
