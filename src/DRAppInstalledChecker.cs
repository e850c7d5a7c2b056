/*
 * Static form of the same installed-package check, usable without a component instance. It lists
 * installed applications through the current activity's PackageManager and scans them by index for
 * an exact packageName match. Each lookup runs in GetPackageName inside its own JNI local frame,
 * nested in the outer frame that wraps the whole scan. Both frames are popped in finally, so
 * references are released on every path.
 */
using System;
using UnityEngine;

public class DRAppInstalledChecker {
	/// <summary>
	/// Determines whether this application is installed on Android.
	/// </summary>
	/// <returns>true if the application is installed Android</returns>
	/// <param name="packageName">Package name of checking Application</param>
	public static bool IsAppInstalled_Android(string packageName)
	{
		bool _exist = false;
		
		AndroidJNI.AttachCurrentThread(); // NOTE: 必ず呼ばないとアプリが落ちる
		AndroidJNI.PushLocalFrame(0);
		
		try 
		{
			using (AndroidJavaClass _unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject _unityAct = _unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaObject _pkgMgr = _unityAct.Call<AndroidJavaObject>("getPackageManager"))
					{
						using (AndroidJavaObject _appList = _pkgMgr.Call<AndroidJavaObject>("getInstalledApplications", 0))
						{
							int _length = _appList.Call<int>("size");
							for (var _i=0;_i<_length;++_i)
							{
								var _name = GetPackageName(_appList, _i);
								// String.Equals is ordinal, so "com.Example" does not match
								// "com.example"; empty names from failed lookups are skipped.
								if (!string.IsNullOrEmpty(_name) && packageName.Equals(_name))
								{
									_exist = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		catch(System.Exception e)
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning(e.Message);
			}
		}
		finally
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero); // NOTE: 必ず呼ばないとアプリが落ちる
		}
		
		return _exist;
	}
	
	private static string GetPackageName( AndroidJavaObject joApplicationInfoList, int index)
	{
		var packageName = string.Empty;
		
		AndroidJNI.AttachCurrentThread(); // NOTE: 必ず呼ばないとアプリが落ちる
		AndroidJNI.PushLocalFrame(0);
		
		try 
		{
			using (AndroidJavaObject _appInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", index))
			{
				packageName = _appInfo.Get<string>("packageName");
			}
		}
		catch(System.Exception e)
		{
			if(Debug.isDebugBuild)
			{
				Debug.LogWarning(e);
			}
			// The caller reads an empty result as no match, so one unreadable entry does not end
			// the scan.
			return string.Empty;
		}
		finally
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero); // NOTE: 必ず呼ばないとアプリが落ちる
		}
		
		return packageName;
	}
}
