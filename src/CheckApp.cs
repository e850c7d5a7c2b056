/*
 * Reports whether an Android package with the given name is installed. It asks the current Unity
 * activity's PackageManager for its installed applications and compares each entry's packageName
 * until one matches. CheckInstalledPackage walks the list by index and hands each entry to
 * GetPackageName, which opens its own JNI local frame so the references made for each entry are
 * released on every iteration. Failures are logged only in debug builds and yield false.
 */
using UnityEngine;

public class CheckApp : MonoBehaviour
{
	public bool CheckInstalledPackage( string packageName)
	{
		bool _exist = false;
		
		AndroidJNI.AttachCurrentThread(); // NOTE: 必ず呼ばないとアプリが落ちる
		// Paired with PopLocalFrame in finally, so local references made during the search are
		// freed even when an exception is thrown.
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
								// Exact, case-sensitive match; empty names from failed lookups
								// never match.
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
			AndroidJNI.PopLocalFrame(System.IntPtr.Zero); // NOTE: 必ず呼ばないとアプリが落ちる
		}
		
		return _exist;
	}
	
	private string GetPackageName( AndroidJavaObject joApplicationInfoList, int index)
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
			return string.Empty;
		}
		finally
		{
			AndroidJNI.PopLocalFrame(System.IntPtr.Zero); // NOTE: 必ず呼ばないとアプリが落ちる
		}
		
		return packageName;
	}
}
