/*
 * Builds the User-Agent header text from the game name and version, the OS text and device model
 * from SystemInfo, and a fixed DB tag.
 */
using UnityEngine;

namespace WebApi{
	public class UserAgent : ScriptableObject{
		public UserAgent(){}
		
		public static string GetUserAgent(){
			var clientName = string.Empty;
			var clientVersion = string.Empty;

			// Before SysGame exists, a fresh Preferences is created and initialised only to read
			// the name and version.
			if (!SysGame.IsCreate)
			{
				Preferences p = new Preferences();
				p.Init();
				clientName = p.GAME_NAME;
				clientVersion = p.VERSION;
			}
			else
			{
				clientName = SysGame.Config.GAME_NAME;
				clientVersion = SysGame.Config.VERSION;
			}
			
			var os 		= SystemInfo.operatingSystem;
			var body 	= SystemInfo.deviceModel;
			var dbVer	= "DB1";

			var manufacture = string.Empty;

			// The platform slot is always "Android", whatever the running OS.
			manufacture = "Android";

			string UA_FORMAT               = "{0}/{1} ({2}; {3}; {4}; {5})";
			// Example: name G and version 1.0 give "G/1.0 (Android; <os>; <model>; DB1)".
			string userAgent               = string.Format(UA_FORMAT, clientName    , clientVersion, manufacture, os, body, dbVer);
			return userAgent;
		}
	}
}
