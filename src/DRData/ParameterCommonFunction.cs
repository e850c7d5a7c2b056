/*
 * Shared helpers for the settings parameter classes. One reads an hour-minute range from a nested
 * dictionary node, two turn integer-keyed dictionaries into debug text, and one calls an action
 * only when a settings key has a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// パラメータ共通処理.
	/// </summary>
	public class ParameterCommonFunction
	{

		// コンストラクタ
		public ParameterCommonFunction () {}

		// 時刻データを取得
		protected DRDataTimeConditionClockRange GetFormatTime(IDictionary Node, string NodeKey, string ItemKey1, string ItemKey2)
		{
			try{
				// A missing node or sub node yields null rather than throwing.
				if( Node == null ){
					return null;
				}
				// A value that is not an IDictionary throws the cast exception, which the catch
				// turns into null.
				IDictionary SubNode = (IDictionary)Node[NodeKey];
				if( SubNode == null ){
					return null;
				}
				
				// Seconds are appended, so "09:30" becomes "09:30:00". A missing item throws on
				// ToString and gives null.
				string Start = SubNode[ItemKey1].ToString() + ":00";
				string End = SubNode[ItemKey2].ToString() + ":00";
				return Data.DBStringsToTimeConditionClockRange(Start, End);
			}catch(Exception){
				return null;
			}
		}

		/// <summary>
		/// 辞書の中身をデバック用にループで文字列にしていく
		/// </summary>
		/// <returns>The parameters for dictionary int int.</returns>
		/// <param name="Dict">Dict.</param>
		protected string DebugParametersForDictionaryIntInt(DRDataDictionary<int,int> Dict)
		{
			string ret = string.Empty;
			foreach(KeyValuePair<int,int> item in Dict){
				// Each pair adds " key=1, value=5"; an empty dictionary returns an empty string.
				ret += " key=" + item.Key + ", value=" + item.Value;
			}
			return ret;
		}

		/// <summary>
		/// 辞書の中身をデバック用にループで文字列にしていく
		/// </summary>
		/// <returns>The parameters for dictionary int string.</returns>
		/// <param name="Dict">Dict.</param>
		protected string DebugParametersForDictionaryIntString(DRDataDictionary<int,string> Dict)
		{
			string ret = string.Empty;
			foreach(KeyValuePair<int,string> item in Dict){
				ret += " key=" + item.Key + ", value=" + item.Value;
			}
			return ret;
		}


		/// <summary>
		/// SettingsDictに格納されているパラメーターセット
		/// </summary>
		/// <param name="settingsDict">Settings dict.</param>
		/// <param name="key">Key.</param>
		/// <param name="func">Func.</param>
		protected void SetSettingsDict(DRDataDictionary<string, string> settingsDict,string key,Action<string> func)
		{
			// The action runs only for a non-null value, so the target keeps its earlier value
			// otherwise.
			string value = settingsDict[key];
			if(value != null){
				func(value);
			}else{
			}
		}

	}
}
