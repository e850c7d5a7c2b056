/*
 * Read-only chain data for an active skill: element and class flags, an optional count, and
 * chainless and chain-scaled amounts.
 */
using UnityEngine;

namespace DRData
{
	public interface IDRDataChainActiveSkill
	{
		bool[] ChainElementFlags { get; }
		bool[] ChainClassFlags { get; }
		int? ChainCount { get; }
		float AmountChainless { get; }
		float? AmountChainBase { get; }
		float? AmountChainFactor { get; }

		bool IsChainable {
			get;
		}
	}
}
