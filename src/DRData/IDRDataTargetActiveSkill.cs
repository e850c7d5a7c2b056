/*
 * Read-only targeting data for an active skill: element flags, class flags and an optional count.
 */
using UnityEngine;

namespace DRData
{
	public interface IDRDataTargetActiveSkill
	{
		bool[] TargetElementFlags { get; }
		bool[] TargetClassFlags { get; }
		int? TargetCount { get; }
	}
}
