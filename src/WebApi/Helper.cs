/*
 * Static helpers that each response type uses to pull typed values out of decoded JSON
 * dictionaries. Scalars go through Convert.ChangeType, arrays are copied element by element, and
 * nested objects are built by reflection from a type's IDictionary constructor.
 */
using System;
using System.Collections;

namespace WebApi
{
	public static class Helper
	{
		/// <summary>
		/// A plain cast: a value of another type throws InvalidCastException, while a null value
		/// comes back as null.
		/// </summary>
		public static T Cast<T>(IDictionary json, string key) where T : class
		{
			return (T)json[key];
		}

		/// <summary>
		/// Returns null when the key is absent, so callers can treat the object as optional.
		/// </summary>
		public static T CastNullable<T>(IDictionary json, string key) where T : class
		{
			if (json.Contains(key))
				return Cast<T>(json, key);
			else
				return null;
		}

		/// <summary>
		/// Convert.ChangeType turns, for example, a boxed long into int or a string into DateTime;
		/// a null value becomes null for reference types but throws for value types.
		/// </summary>
		public static void Parse<T>(IDictionary json, string key, out T ret, bool validate = true)
		{
			ret = (T)Convert.ChangeType(json[key], typeof(T));
		}

		/// <summary>
		/// Falls back to default_value for a missing key or a null value; a present value that
		/// cannot be converted still throws.
		/// </summary>
		public static void TryParse<T>(IDictionary json, string key, out T ret, T default_value)
		{
			if (json.Contains(key) && json[key] != null)
				ret = (T)Convert.ChangeType(json[key], typeof(T));
			else
				ret = default_value;
		}

		public static void ParseNullable<T>(IDictionary json, string key, out T? ret) where T : struct
		{
			if (json[key] == null)
				ret = null;
			else
				ret = (T)Convert.ChangeType(json[key], typeof(T));
		}

		public static void ParseNullable(IDictionary json, string key, out string ret)
		{
			if (json[key] == null)
				ret = null;
			else
				ret = (string)json[key];
		}

		public static T ParseHash<T>(IDictionary json, string key) where T : class
		{
			return (T)Activator.CreateInstance(typeof(T), Cast<IDictionary>(json, key));
		}

		/// <summary>
		/// T needs a public constructor taking one IDictionary, otherwise Activator throws
		/// MissingMethodException; each element must itself be an object.
		/// </summary>
		public static T[] ParseArray<T>(IDictionary json, string key) where T : class
		{
			IList	list = Cast<IList>(json, key);
			T[]		ret = new T[list.Count];

			for (int i = 0; i < ret.Length; ++i)
				ret[i] = (T)Activator.CreateInstance(typeof(T), (IDictionary)list[i]);

			return ret;
		}

		/// <summary>
		/// Example: converting a JSON value of 3000000000 to int throws OverflowException, while
		/// converting it to long succeeds.
		/// </summary>
		public static T[] ParseArrayStruct<T>(IDictionary json, string key) where T : struct
		{
			IList	list = Cast<IList>(json, key);
			T[]		ret = new T[list.Count];

			for (int i = 0; i < ret.Length; ++i)
				ret[i] = (T)Convert.ChangeType(list[i], typeof(T));

			return ret;
		}

		/// <summary>
		/// Elements are cast, not converted, so a number in the array throws InvalidCastException;
		/// null elements stay null.
		/// </summary>
		public static string[] ParseArrayString(IDictionary json, string key)
		{
			IList	list = Cast<IList>(json, key);
			string[] ret = new string[list.Count];

			for (int i = 0; i < ret.Length; ++i)
				ret[i] = (string)list[i];

			return ret;
		}

		public static void Assert(bool cond, string message = "")
		{
		}

		public static void AssertKeyExists(IDictionary json, string key)
		{
		}
	}
}
