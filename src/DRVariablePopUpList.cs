/*
 * Base for list pop-ups whose window size follows the item count. Initialize turns ListItemNum
 * into a row count, clamps it to 1..HeightLimitCount and stores it minus one as VariableIndex.
 * That index picks the background height and close-button y from the inspector lists.
 * GetStartHeight and GetStartWidth give the first item's position so the visible block is centred.
 * ListItemNum must be set before Initialize runs.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 項目の数に合わせて高さが変わる一覧ポップアップの基底クラス
/// 行数(最大 HeightLimitCount)から VariableIndex を決め、各高さリストはその添字で引く
/// </summary>
public class DRVariablePopUpList : DRPopUpWindowBase
{
	#region インスペクター

	/// <summary>項目を出すプール名</summary>
	public string SpawnPoolName;
	/// <summary>項目のプレハブ</summary>
	public Transform RefListItemTransform;
	/// <summary>横に並べる数</summary>
	public int WidthLimitCount = 1;
	/// <summary>スクロールせずに見せる行数</summary>
	public int HeightLimitCount = 1;
	/// <summary>項目の幅・高さ</summary>
	public float DataWidth;
	public float DataHeight;
	/// <summary>一覧の中心の高さ</summary>
	public float ListCenterHeight;

	/// <summary>ウィンドウ背景と、行数ごとの高さ</summary>
	public UIWidget RefBackgroundWidget;
	public List<int> BackgroundHeightList = new List<int>();
	/// <summary>タイトルの行数ごとの高さ</summary>
	public List<float> TitleLabelHeightList = new List<float>();
	/// <summary>閉じるボタンと、行数ごとの高さ</summary>
	public Transform RefCloseButtonTransform;
	public List<float> CloseButtonHeightList = new List<float>();

	#endregion

	/// <summary>項目を出すプール</summary>
	protected SpawnPool ListItemPoolData;
	/// <summary>項目の数</summary>
	protected int ListItemNum;
	/// <summary>表示する行数 - 1</summary>
	protected int VariableIndex { get; private set; }

	/// <summary>
	/// 項目の数から表示する行数を決めて、ウィンドウの大きさを合わせる
	/// </summary>
	protected virtual void Initialize()
	{
		// Ceiling division: 7 items with 3 per row gives (7+2)/3 = 3 rows. 0 items gives 0 rows,
		// which the clamp raises to one. WidthLimitCount must be positive here.
		int rowCount = (ListItemNum + WidthLimitCount - 1) / WidthLimitCount;
		VariableIndex = Mathf.Clamp(rowCount, 1, HeightLimitCount) - 1;

		// An index past the end of a height list leaves that element unchanged instead of
		// throwing.
		if (RefBackgroundWidget != null && VariableIndex < BackgroundHeightList.Count)
		{
			RefBackgroundWidget.height = BackgroundHeightList[VariableIndex];
		}
		if (RefCloseButtonTransform != null && VariableIndex < CloseButtonHeightList.Count)
		{
			Vector3 pos = RefCloseButtonTransform.localPosition;
			pos.y = CloseButtonHeightList[VariableIndex];
			RefCloseButtonTransform.localPosition = pos;
		}
	}

	/// <summary>
	/// 1行目の高さ(表示する行が一覧の中心に来るように)
	/// </summary>
	protected float GetStartHeight()
	{
		// With VariableIndex 2 (three rows) and DataHeight 100, the first row sits 100 above
		// ListCenterHeight, so the rows straddle the centre.
		return ListCenterHeight + VariableIndex * DataHeight * 0.5f;
	}

	/// <summary>
	/// 1列目の位置(並べる列が中央に来るように)
	/// </summary>
	protected float GetStartWidth()
	{
		// Columns are the item count capped by WidthLimitCount. With 2 items and DataWidth 80, the
		// first column starts at -40, so the items sit at -40 and 40.
		int columnCount = Mathf.Clamp(ListItemNum, 1, WidthLimitCount);
		return -(columnCount - 1) * DataWidth * 0.5f;
	}

	/// <summary>
	/// 閉じるボタン: 項目をプールに戻して閉じる
	/// </summary>
	public virtual void OnPushCloseButton()
	{
		if (ListItemPoolData != null)
		{
			ListItemPoolData.DespawnAll();
		}
		ClosePopUpWindow();
	}
}
