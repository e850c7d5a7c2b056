/*
 * Copies the share message, link and hashtag strings from the settings dictionary unchanged;
 * ParametersToString prints all three with a leading comma so the result can be appended to other
 * output.
 */
using System;

namespace DRData
{
	public class SNSParameters
	{
		public string TwitterHashtag {get; private set;}
		public string Message {get; private set;}
		public string Link {get; private set;}
		
		public SNSParameters(DRDataDictionary<string, string> SettingsDict)
		{
			try {
				Message = SettingsDict.DRGetValue("sns_message", true);
				Link = SettingsDict.DRGetValue("sns_link", true);
				TwitterHashtag = SettingsDict.DRGetValue ("twitter_description", true);
			}
			catch (System.Exception) {
			}
		}
		
		public string ParametersToString ()
		{
			return string.Format(",Message=[{0}],Link=[{1}],TwitterHashtag=[{2}]", Message, Link ,TwitterHashtag);
		}
	}
}
