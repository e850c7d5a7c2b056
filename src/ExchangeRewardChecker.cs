/*
 * Decides, against DRServerTime.Time, whether an exchangeable reward can be exchanged again,
 * whether its limit is used up under the current condition, and when the next exchange becomes
 * possible. Each check reads the last exchange time, the exchange and maximum counts, the period
 * type and length, and the optional time-condition group set from the IExchangeReward.
 * CheckExchangeableInCycle holds the shared period rule: once a new period has begun, the count is
 * treated as reset.
 */
using System;

using DRData;

public static class ExchangeRewardChecker
{
    /// <summary>
    /// 1825 days, leap days ignored; compared with the whole days left in a condition's date range.
    /// </summary>
    private static readonly int FIVE_YEARS = 365 * 5;

	/// <summary>
	/// 交換可能かどうか
	/// </summary>
    public static bool IsExchangeable<T>(T data)
            where T : IExchangeReward
    {
        // The reset flag is discarded by this overload.
        var resetCount = true;
        return IsExchangeable(data, ref resetCount);
    }

    public static bool IsExchangeable<T>(T data, ref bool resetCnt)
            where T : IExchangeReward
    {
        // Returns true when there has been no exchange yet or no limit is set.
        if (!data.ExchangedAt.HasValue || !data.MaxExchangeCount.HasValue)
        {
            return true;
        }

        if (data.TimeConditionGroupSet == null)
        {
            return false;
        }

		bool enable = false;

        // 複数条件ならまだ有効
        if (data.TimeConditionGroupSet.TimeConditionGroupList.Count > 1)
        {
            // With several condition groups, a null current condition leaves the result false. An
            // exchange made outside the current condition does not count against it, so the reward
            // is open and the counter is reset.
            var condition = data.TimeConditionGroupSet.GetCurrentCondition();
            if(condition != null)
            {
                var isConditionMet = condition.IsConditionMet(data.ExchangedAt.Value);
                if(isConditionMet)
                {
                    enable = CheckExchangeableInCycle(data, ref resetCnt);
                }
                else
                {
                    enable = true;
                    resetCnt = true;
                }
            }
        }
        else
        {
            enable = CheckExchangeableInCycle(data, ref resetCnt);
        }

		return enable;
    }

    // 購入済みかどうか
    public static bool ExchangedItemForMaxCountInCurrentCondition<T>(T data) where T : IExchangeReward
    {
        // 購入してなければ
        if (!data.ExchangedAt.HasValue)
        {
            return false;
        }

        // 設定された購入回数を越えていれば「購入済み」
        var isOverExchangedAt = data.MaxExchangeCount.HasValue &&
            (data.ExchangeCount >= data.MaxExchangeCount.Value);

        // Forever rewards, and rewards without a condition set, are judged by the count alone.
        if(data.PeriodType == DRData.EExchangePeriodType.Forever)
        {
            return isOverExchangedAt;
        }

        if(data.TimeConditionGroupSet == null)
        {
            return isOverExchangedAt;
        }

        // 現在の条件
        var condition = data.TimeConditionGroupSet.GetCurrentCondition();
        if(condition != null)
        {
            // 条件にあっているかどうか
            var isConditionMet = condition.IsConditionMet(data.ExchangedAt.Value);

            // 終了時刻までの残り時間
            var timeSpan = condition.DateRange.EndDate - DRServerTime.Time;
            // When the current condition ends more than FIVE_YEARS days from now, the period
            // decides. If the next exchangeable date has already passed, the limit is not used up;
            // otherwise the count decides.
            if(timeSpan.Days > FIVE_YEARS)
            {
                // 次期交換可能な日時が現在時刻よりも前ならまだ買えるはず
                var nextExchangeableDate = GetNextExchangeableDate(data);
                if(nextExchangeableDate < DRServerTime.Time)
                {
                    return false;
                }

                // 残り時間がすっげぇ先ならもう買われてるかどうかで
                return isOverExchangedAt;
            }

            // 条件が外部なら自然とfalse
            return isConditionMet && isOverExchangedAt;
        }

        return isOverExchangedAt;
    }

    // 次に購入可能な日時を返す。すぐに購入可能ならNowを返す
    public static DateTime GetNextExchangeableDate<T>(T data) where T : IExchangeReward
    {
        if (!data.ExchangedAt.HasValue || data.PeriodType == DRData.EExchangePeriodType.Forever)
        {
            return DRServerTime.Time;
        }

        var lastExchangeDate = data.ExchangedAt.Value;
        var nextExchangeableDate = DRServerTime.Time;

        switch(data.PeriodType)
        {
            case DRData.EExchangePeriodType.Daily:
                // Example: Daily with PeriodCount 2 gives the AbsoluteStart of the date two days
                // after the last exchange.
                nextExchangeableDate = lastExchangeDate.AddDays(data.PeriodCount).AbsoluteStart();
                break;
            case DRData.EExchangePeriodType.Weekly:
                nextExchangeableDate = lastExchangeDate.AddDays(7 * data.PeriodCount).FirstDateOfWeek(DayOfWeek.Monday);
                break;
            case DRData.EExchangePeriodType.Monthly:
                // The first day of the month PeriodCount months after the last exchange, at 00:00;
                // period types not listed keep the current time.
                nextExchangeableDate = new DateTime(
                        lastExchangeDate.AddMonths(data.PeriodCount).Year,
                        lastExchangeDate.AddMonths(data.PeriodCount).Month, 1);
                break;
        }

        return nextExchangeableDate;
    }

    private static bool CheckExchangeableInCycle(IExchangeReward data, ref bool resetCnt)
    {
        var isExchangeable = false;
        var isNewPeriodBegan = false;
        var exchangedAt = data.ExchangedAt.Value;

        switch (data.PeriodType)
        {
            case DRData.EExchangePeriodType.Forever:
                // Forever periods never start over and leave resetCnt untouched.
                return (data.ExchangeCount < data.MaxExchangeCount.Value);

            case DRData.EExchangePeriodType.Daily:
                // Example: with PeriodCount 3 the boundary is AbsoluteEnd of the date two days
                // after the exchange, and the new period begins strictly after it.
                isNewPeriodBegan = (DRServerTime.Time > exchangedAt.AddDays(data.PeriodCount - 1).AbsoluteEnd());
                break;

            case DRData.EExchangePeriodType.Weekly:
                isNewPeriodBegan = (DRServerTime.Time >= exchangedAt.AddDays(7 * data.PeriodCount).FirstDateOfWeek(DayOfWeek.Monday));
                break;

            case DRData.EExchangePeriodType.Monthly:
                isNewPeriodBegan = (DRServerTime.Time >= new DateTime(
                        exchangedAt.AddMonths(data.PeriodCount).Year,
                        exchangedAt.AddMonths(data.PeriodCount).Month, 1));
                break;
        }

        // Across this class resetCnt is only ever set to true, never cleared, so the caller's
        // value stands when no reset happens. For period types not handled above, the count check
        // decides.
        if (isNewPeriodBegan)
        {
            isExchangeable = true;
            resetCnt = true;
        }
        else
        {
            isExchangeable = (data.ExchangeCount < data.MaxExchangeCount.Value);
        }

        return isExchangeable;
    }
}
