/*
 * A simpler account picker without server choice. Start hides its own GameObject. OnStartScene
 * fills a pooled label list from the keys of SysDebugUUIDSetting.UUIDDict and scrolls to the name
 * saved under OutsideAccountNameSaveKey. OnScrollMoveFinish tracks the centred label.
 * OnLoginButtonClick applies that account's UUID with UseGUID off and WWWTemplete.url, saves the
 * name and goes to the title scene without clearing saved preferences.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class SysOutsideAccountSelect : MonoBehaviour {
	//リストオブジェクト
	public GameObject RefAccountNameListObj;	
	//テンプレートラベルオブジェクト
	public GameObject RefAccountNameLabelObj;
	//Gridオブジェクト
	public GameObject RefGridObj;
	//ラベルの表示場所計算用
	public UICenterOnChild RefUICenterOfChild;
	private DRWWWConstant.EURL TryTransURL;

	//SysDebugUUIDSettingの一時保管場所
	private List<string> TempUUIDKeyList = new List<string>();
	//生成したラベルのリスト
	private List<GameObject> AccountNameList = new List<GameObject>();
	//ボタンの幅
	private float ListHeight = 60;
	//現在選択中のアカウント名
	private string SelectAccountName = string.Empty;

	void Start () {
		// The object starts hidden; OnEnable subscribes the scroll callback again whenever it is
		// activated.
		gameObject.SetActive(false);
	}
	void OnEnable()
	{
		RefUICenterOfChild.onFinished += OnScrollMoveFinish;
	}
	void OnDisable()
	{
		RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
	}
	void OnStartScene()
	{
		TempUUIDKeyList = new List<string>(SysDebugUUIDSetting.UUIDDict.Keys);
		CreateAccountNameList();
		//初めての時は普通アカウント
		if(DRPlayerPrefs.HasKey(DRCommonUIUtility.OutsideAccountNameSaveKey))
		{
			// If the saved name matches a label, the list scrolls to it; otherwise it stays
			// unscrolled.
			SelectAccountName = DRPlayerPrefs.GetString(DRCommonUIUtility.OutsideAccountNameSaveKey);
			for(int i=0; i<AccountNameList.Count; i++)
			{
				if(SelectAccountName == AccountNameList[i].GetComponentInChildren<UILabel>().text)
				{
					RepositionAccountNameList(i);
					break;
				}
			}
		}
		else {
			// With no saved name the first dictionary key is selected without scrolling.
			SelectAccountName = TempUUIDKeyList[0];
		}
	}
	public void OnLoginButtonClick()
	{
		// The click is ignored when the selected name is not a UUIDDict key.
		if(!SysDebugUUIDSetting.UUIDDict.ContainsKey(SelectAccountName))
			return;
		//ユーザーID上書き
		SysDebugUUIDSetting.UseGUID = false;
		SysDebugUUIDSetting.PlayerUUID = SysDebugUUIDSetting.UUIDDict[SelectAccountName];
		//リダイレクトされないURLに変更してやる
		SysDebugUUIDSetting.PlayURL = WWWTemplete.url;
		DRPlayerPrefs.SetString(DRCommonUIUtility.OutsideAccountNameSaveKey, SelectAccountName);
		DRCommonUIUtility.ChangeScene("BootTitleScene");
	}
	//スクロール後に中央に来た要素を記録
	public void OnScrollMoveFinish()
	{
		if(SysDebugUUIDSetting.UUIDDict.ContainsKey(RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text))
		{
			SelectAccountName = RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text;
		}
	}
	
	//localPositionから一覧を作成する
	private void CreateAccountNameList()
	{
		// Uses its own pool, so its labels stay separate from the debug picker's.
		SpawnPool poolObj = PoolManager.Pools["OutsideAccountNamePool"];
		//アカウントのを全部消しちゃう
		for(int i=0; i<AccountNameList.Count; i++)
		{
			poolObj.Despawn(AccountNameList[i].transform);
		}
		AccountNameList.Clear();
		Transform temp;
		int j = 0;
		float topPos = 0f;
		for(int i=0; i<TempUUIDKeyList.Count; i++)
		{
			temp = poolObj.Spawn(RefAccountNameLabelObj.transform);
			temp.transform.parent = RefGridObj.transform;
			temp.localPosition = new Vector3(0, (topPos - (ListHeight * j)), 0);
			temp.gameObject.GetComponentInChildren<UILabel>().text = TempUUIDKeyList[i];
			AccountNameList.Add(temp.gameObject);
			j++;
		}
	}

	//保存された選択中のカウントに移動するためにenableで
	private void RepositionAccountNameList(int count)
	{
		// Moves the panel up by ListHeight * count and its clip region down by the same amount,
		// then Recenter snaps to the nearest label.
		float leftPos = ListHeight * count;
		RefAccountNameListObj.transform.localPosition = new Vector3(RefAccountNameListObj.transform.localPosition.x, leftPos, RefAccountNameListObj.transform.localPosition.z);
		RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion = new Vector4(RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.x, -leftPos, RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.z, RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.w);
		RefUICenterOfChild.Recenter();
	}
}
