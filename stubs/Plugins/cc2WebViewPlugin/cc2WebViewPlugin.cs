// Stand-in for the cc2WebViewPlugin web view plug-in: keeps its margin, visibility and page history, and reports each page as started and finished (nothing is shown).
using System;
using System.Collections.Generic;
using UnityEngine;

public class cc2WebViewPlugin : MonoBehaviour
{
	Action<string> onCommand;
	Action<string> onLoadStarted;
	Action<string> onLoadFinished;
	Action<string, string> onError;
	readonly List<string> history = new List<string>();

	/// <summary>Adds the web view to obj with the callbacks for game commands, page start, page finish and errors.</summary>
	public static cc2WebViewPlugin Create(GameObject obj, Action<string> onCommand, Action<string> onLoadStarted,
		Action<string> onLoadFinished, Action<string, string> onError)
	{
		cc2WebViewPlugin plugin = obj.AddComponent<cc2WebViewPlugin>();
		plugin.onCommand = onCommand;
		plugin.onLoadStarted = onLoadStarted;
		plugin.onLoadFinished = onLoadFinished;
		plugin.onError = onError;
		return plugin;
	}

	public RectOffset Margin { get; set; }
	public bool Visibility { get; set; }
	public string UserId { get; private set; }

	/// <summary>The page shown; setting it loads that page.</summary>
	public string Url
	{
		get { return history.Count > 0 ? history[history.Count - 1] : null; }
		set
		{
			history.Add(value);
			Load(value);
		}
	}

	public bool CanGoBack
	{
		get { return history.Count > 1; }
	}

	public void GoBack()
	{
		if (!CanGoBack)
		{
			return;
		}
		history.RemoveAt(history.Count - 1);
		Load(Url);
	}

	public void LoadUrlWithUserId(string url, string userId)
	{
		UserId = userId;
		Url = url;
	}

	public void ClearCache()
	{
	}

	void Load(string url)
	{
		if (onLoadStarted != null)
		{
			onLoadStarted(url);
		}
		if (onLoadFinished != null)
		{
			onLoadFinished(url);
		}
	}
}
