// Stands in for the hints-and-tips page plug-in: there is no web view here, so a page request is only logged.
using UnityEngine;

public static class Orca
{
	public static void ShowRecommendPage(string hash, int startPath = 0, string optionalData = "")
	{
		Debug.Log("Orca: recommend page " + hash + " (start path " + startPath + ") " + optionalData);
	}
}
