/*
 * Describes an exchangeable reward's limits: exchange count, an optional cap and last exchange
 * time, the reset period as a kind and in days, an end date and time conditions.
 */
using System;
using UnityEngine;

public interface IExchangeReward
{
	/// <summary>交換回数.</summary>
	int ExchangeCount { get; }

	/// <summary>上限交換所有数.</summary>
	int? MaxExchangeCount { get; }

	/// <summary>最終交換日時.</summary>
	DateTime? ExchangedAt { get; }

	/// <summary>交換回数リセット周期区分.</summary>
	DRData.EExchangePeriodType PeriodType { get; }

	/// <summary>交換回数リセット周期の日数換算値.</summary>
	int PeriodCount { get; }

	/// <summary>終了日.</summary>
	DateTime EndDateTime { get; }

	/// <summary>交換条件グループセット.</summary>
	DRData.DRDataTimeConditionGroupSet TimeConditionGroupSet { get; }
}
