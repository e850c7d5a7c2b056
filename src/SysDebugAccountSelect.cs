/*
 * Drives a debug login screen that picks an account from a scrolling list and a server, then
 * restarts at the title scene with those choices. A saved int chooses UUID mode (0) or account
 * mode (1). Account mode uncovers the list and sets SysDebugUUIDSetting.UseGUID false.
 * OnStartScene builds one pooled label per key of SysDebugUUIDSetting.UUIDDict, scrolls to the
 * saved account and highlights the saved server. After that, OnScrollMoveFinish tracks the centred
 * label. Each server button sets TryTransURL and calls OnSelectButtonClick, which writes the UUID
 * settings, URL and saved keys before changing scene.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class SysDebugAccountSelect : MonoBehaviour {
	//UUID選択か通常選択か
	private bool _nowSelectAccount = false;

	private bool _nowSelectUUID = false;
	//リストオブジェクト
	public GameObject RefAccountNameListObj;	
	//テンプレートラベルオブジェクト
	public GameObject RefAccountNameLabelObj;
	//Gridオブジェクト
	public GameObject RefGridObj;
	//ラベルの表示場所計算用
	public UICenterOnChild RefUICenterOfChild;
	/// <summary>
	/// Server picked by the last button; its enum value is also the index into WWWTemplete.urlList
	/// and the saved button index.
	/// </summary>
	private DRWWWConstant.EURL TryTransURL;
	//アカウント画面チェック
	public UISprite RefAccountCheck;
	//UUID画面チェック
	public UISprite RefUUIDCheck;
	//アカウントリスト操作を隠す
	public GameObject RefCoveringAccountObj;
	//SysDebugUUIDSettingの一時保管場所
	private List<string> TempUUIDKeyList = new List<string>();
	//生成したラベルのリスト
	private List<GameObject> AccountNameList = new List<GameObject>();
	//ボタンの幅
	private float ListHeight = 60;
	//現在UUIDのラベル
	public UILabel RefNowUUIDLabel;
	private const string SUBJECTUUID_STR = "現在のUUID：";
	//現在選択中のアカウント名
	private string SelectAccountName = string.Empty;
	//選択中のサーバーボタン群
	public GameObject[] RefServerButtons;
	
	/// <summary>
	/// A missing preference is stored as 0, so the first run starts in UUID mode with the account
	/// list covered.
	/// </summary>
	void Start () {
		gameObject.SetActive(true);
		if(!DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountSelect))
		{
			DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 0);
		}
		int isAccount = DRPlayerPrefs.GetInt(DRCommonUIUtility.DebugAccountSelect);
		// A saved value other than 0 or 1 leaves both modes and both check marks off.
		_nowSelectAccount = (isAccount == 1);
		RefAccountCheck.enabled = _nowSelectAccount;
		_nowSelectUUID = (isAccount == 0);
		RefUUIDCheck.enabled = _nowSelectUUID;
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);
		RenewNowUUIDLabel();
	}
	void Update()
	{
	
	}
	void OnEnable()
	{
		// Subscribes only while enabled; OnDisable removes the same handler, so re-enabling does
		// not add it twice.
		RefUICenterOfChild.onFinished += OnScrollMoveFinish;
	}
	void OnDisable()
	{
		RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
	}
	//シーン開始時にUUIDプレハブをロード
	void OnStartScene()
	{
		// Label order follows the dictionary's key order, and the copy keeps that order for the
		// lookups below.
		TempUUIDKeyList = new List<string>(SysDebugUUIDSetting.UUIDDict.Keys);
		CreateAccountNameList();
		//初めての時は普通アカウント
		if(DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountNameSaveKey))
		{
			SelectAccountName = DRPlayerPrefs.GetString(DRCommonUIUtility.DebugAccountNameSaveKey);
			for(int i=0; i<AccountNameList.Count; i++)
			{
				// A saved name not found among the labels leaves the list unscrolled, though
				// SelectAccountName still holds the saved name.
				if(SelectAccountName == AccountNameList[i].GetComponentInChildren<UILabel>().text)
				{
					RepositionAccountNameList(i);
					break;
				}
			}
		}
		else {
			// With no saved name the first key is selected without scrolling.
			SelectAccountName = TempUUIDKeyList[0];
		}
		ShowSelectedServer();
	}
	public void OnChangeUUIDSelect()
	{
		// Already in UUID mode: nothing to change, so the preference is not rewritten.
		if(_nowSelectUUID)
			return;
		_nowSelectUUID = true;
		RefUUIDCheck.enabled = true;
		_nowSelectAccount = false;
		RefAccountCheck.enabled = false;
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);
		DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 0);
	}
	public void OnChangeAccountSelect()
	{
		// Already in account mode: nothing to change, so the preference is not rewritten.
		if(_nowSelectAccount)
			return;
		_nowSelectAccount = true;
		RefAccountCheck.enabled = true;
		_nowSelectUUID = false;
		RefUUIDCheck.enabled = false;
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);
		DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 1);
	}	
	// サーバーボタンの処理
	public void OnSelectDevelop05ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop05;
		OnSelectButtonClick();
	}
	public void OnSelectMaster03ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Master03;
		OnSelectButtonClick();
	}
	public void OnSelectDevelop08ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop08;
		OnSelectButtonClick();
	}
	public void OnSelectDevelop09ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop09;
		OnSelectButtonClick();
	}
	public void OnSelectTest02ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Test02;
		OnSelectButtonClick();
	}
	public void OnSelectTest03ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Test03;
		OnSelectButtonClick();
	}
	public void OnSelectDevelop07ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop07;
		OnSelectButtonClick();
	}
	public void OnSelectDevelop06ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop06;
		OnSelectButtonClick();
	}
	public void OnSelectMaster02ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Master02;
		OnSelectButtonClick();
	}
	public void OnSelectReview01ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Review;
		OnSelectButtonClick();
	}
	
	public void OnSelectLocalButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Local;
		OnSelectButtonClick();
	}
	
	//UUIDのリセット
	public void OnResetUUIDButtonClick()
	{
		// Clearing EditorGUID makes the label fall back to the "none" text; tutorial progress is
		// cleared with it.
		if(DRPlayerPrefs.HasKey("EditorGUID"))
			DRPlayerPrefs.DeleteKey("EditorGUID");
		//UUID機能を使わずにリセットしたときはここで消してやる
		if(DRPlayerPrefs.HasKey("TutorialProgress"))
			DRPlayerPrefs.DeleteKey("TutorialProgress");
		RenewNowUUIDLabel();
	}
	
	public void OnSelectButtonClick()
	{
		// Does nothing unless the current name is a key of UUIDDict.
		if(!SysDebugUUIDSetting.UUIDDict.ContainsKey(SelectAccountName))
			return;
		// UUID mode sets UseGUID true and account mode false; PlayerUUID is overwritten in both.
		SysDebugUUIDSetting.UseGUID = !_nowSelectAccount;
		//ユーザーID上書き
		SysDebugUUIDSetting.PlayerUUID = SysDebugUUIDSetting.UUIDDict[SelectAccountName];
		//選択中のサーバーボタンの色を変えて記憶
		int nextSceneIndex = (int)TryTransURL;
		ChangeSelectedButtonColor(nextSceneIndex);
		DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugSelectedServerSaveKey, nextSceneIndex);
		
		//サーバー表示
		SysDebug.Instance.SetServerName( TryTransURL.ToString() );
		
		//リダイレクトされないURLに変更してやる
		SysDebugUUIDSetting.PlayURL = WWWTemplete.urlList[(int)TryTransURL];
		//前回使用したユーザー名が、今回使ったUUIDと同じであればプレイヤーデータを残す
		if(DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountNameSaveKey))
		{
			// Choosing a different account than last time clears all of Unity's PlayerPrefs; the
			// same account keeps its data.
			if(SelectAccountName != DRPlayerPrefs.GetString(DRCommonUIUtility.DebugAccountNameSaveKey))
			{
				PlayerPrefs.DeleteAll();
			}
		}
		//選択したアカウントの名前を記録しておき、呼び出し側が使う
		DRPlayerPrefs.SetString(DRCommonUIUtility.DebugAccountNameSaveKey, SelectAccountName);
		//意図的に仕掛けているので、ここでSendSafelyDataは必要ない
		DRCommonUIUtility.ChangeScene("BootTitleScene");
	}
	
	//スクロール後に中央に来た要素を記録
	public void OnScrollMoveFinish()
	{
		// Only a label whose text is a UUIDDict key updates the selection.
		if(SysDebugUUIDSetting.UUIDDict.ContainsKey(RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text))
		{
			SelectAccountName = RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text;
		}
	}
	
	//localPositionから一覧を作成する
	private void CreateAccountNameList()
	{
		// Returns earlier labels to the pool before spawning, so repeated calls do not pile up
		// labels.
		SpawnPool poolObj = PoolManager.Pools["DebugAccountNamePool"];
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
			// Labels go downward from 0 in steps of ListHeight: 0, -60, -120 and so on.
			temp.localPosition = new Vector3(0, (topPos - (ListHeight * j)), 0);
			temp.gameObject.GetComponentInChildren<UILabel>().text = TempUUIDKeyList[i];
			AccountNameList.Add(temp.gameObject);
			j++;
		}
	}
	//保存された選択中のカウントに移動するためにenableで
	private void RepositionAccountNameList(int count)
	{
		// Moves the panel up by ListHeight * count and shifts its clip region down by the same
		// amount, so the view scrolls to that label; count 3 moves 180. Recenter then snaps to the
		// nearest child.
		float leftPos = ListHeight * count;
		RefAccountNameListObj.transform.localPosition = new Vector3(RefAccountNameListObj.transform.localPosition.x, leftPos, RefAccountNameListObj.transform.localPosition.z);
		RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion = new Vector4(RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.x, -leftPos, RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.z, RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.w);
		RefUICenterOfChild.Recenter();
	}
	
	private void RenewNowUUIDLabel()
	{
		string nowUUID = DRPlayerPrefs.HasKey("EditorGUID") ? DRPlayerPrefs.GetString("EditorGUID") : "なし";
		RefNowUUIDLabel.text = SUBJECTUUID_STR + nowUUID;
	}
	//選択中のサーバーボタンの色を塗り替えて表示してやるメソッド
	private void ShowSelectedServer()
	{
		if(DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugSelectedServerSaveKey))
		{
			int selectedIndex = DRPlayerPrefs.GetInt(DRCommonUIUtility.DebugSelectedServerSaveKey);
			ChangeSelectedButtonColor(selectedIndex);
		}
	}
	
	private void ChangeSelectedButtonColor(int buttonIndex)
	{
		GameObject tempObj;
		Transform selectedTextureTransform;
		UISprite sprite;
		for(int i=0; i<RefServerButtons.Length; i++)
		{
			tempObj = RefServerButtons[i];
			if(tempObj != null)
			{
				selectedTextureTransform = tempObj.transform.Find("Background");
				sprite = selectedTextureTransform.GetComponent<UISprite>();
				// The button at buttonIndex gets the highlighted sprite and all others the default
				// one; null entries are skipped.
				sprite.spriteName = (i == buttonIndex) ? "Cmn_Button_Default04" : "Cmn_Button_Default01";
			}
		}
	}
}
