// Stand-in for the Prime31 plug-ins' JSON helper (Prime31.Json): writes an object graph as JSON text through System.Text.Json.
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		/// <summary>Dictionaries become objects, lists arrays, then strings, numbers, booleans and null.</summary>
		public static string jsonEncode(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}
	}
}
