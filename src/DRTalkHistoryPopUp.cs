/*
 * Builds the talk history popup with one DRTalkHistoryData cell for each quest in the group that
 * has stored talks. The cells are stacked downward, and each selected talk ID is forwarded to the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRTalkHistoryPopUp : MonoBehaviour {
	[SerializeField]
	private Transform _scrollList;
	[SerializeField]
	private GameObject _listCellPrefab;
	[SerializeField]
	private UISprite _listBackground;
	[SerializeField]
	private GameObject _scrollBar;

	private Action<long> _selectCallback;

	private float spaceY = 10f;

	public void SettingTalkHistory(DRData.DRDataQuestGroup questGroupData, Action<long> callback)
	{
		List<DRDataQuest> list = questGroupData.QuestList;
		this._selectCallback = callback;
		float posY = 0;
		UIScrollView scrollView = this._scrollList.GetComponent<UIScrollView>();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			DRDataQuest questData = list[i];
			List<long> talkIDs = DRTalkSystemPlayerPrefs.GetTalkManagedIDList(questData.ID);
			// Quests without stored talks get no cell.
			if (talkIDs.Count <= 0) continue;
			GameObject item = DRUtility.Instantiate(this._listCellPrefab, this._scrollList);
			DRTalkHistoryData historyData = item.GetComponent<DRTalkHistoryData>();
			historyData.SetItemData(questData, this.OnSelectTalk, scrollView);
			historyData.transform.localPosition = new Vector2(0f, posY);
			// Each cell starts below the previous one by that cell's height plus 10.
			posY -= historyData.height + spaceY;
		}
		// The trailing gap is removed, so two 215-high cells give 440; with no cells the result is
		// -10, and the scrollbar appears only when the content is taller than the background.
		float viewHeight = Mathf.Abs(posY) - spaceY;
		this._scrollBar.SetActive(viewHeight > this._listBackground.height);
		Color color = this._listBackground.color;
		// The background is tinted black while keeping its alpha.
		color.r = 0;
		color.g = 0;
		color.b = 0;
		this._listBackground.color = color;
	}

	private void OnSelectTalk(long talkManagedId)
	{
		if (this._selectCallback != null) this._selectCallback(talkManagedId);
	}
}
