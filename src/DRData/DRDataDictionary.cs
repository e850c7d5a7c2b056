/*
 * Gives Dictionary a lookup, DRGetValue, that returns the value type's default, null for reference
 * types, when the key is missing instead of throwing.
 */
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// Values for the logWarning argument of DRDataDictionary.DRGetValue.
	/// </summary>
	public static class DRDataDictionary
	{
		public const bool FLAG_NON_WARNING = false;
	}

	public class DRDataDictionary<TKey, TValue> : Dictionary<TKey, TValue> 
	{
		public TValue DRGetValue( TKey key, bool logWarning = true )
		{
			TValue value = default( TValue );
			bool retrieved = TryGetValue( key, out value );

			return value;
		}
	}
}
