/*
 * Drives a slide-in menu that shows one friend's profile and leader unit, with buttons to toggle
 * favorite status, open the unit detail scene, delete the friend, or close. SetUpFriendData must
 * run before the object is enabled, because OnEnable reads FriendData to choose the button labels
 * and layout. Opening and closing use the same two tweeners with their ends swapped: the menu
 * slides between x=800 and 0, and the backdrop fades between 0 and 0.8 alpha. A pending deletion
 * target in DRTemporaryGameData is shared with the delete popup and cleared in OnDisable. The
 * skill label and the long shot-name label each loop through tweens whose finish callbacks name
 * the next method to run.
 */
using UnityEngine;
using DRData;
using static DRConstant;

/// <summary>
/// フレンドユニットメニュー.
/// </summary>
public class DRFriendUnitMenuManager : MonoBehaviour {
	
	/// <summary>
	/// Callback passed to SetUpFriendData and invoked from OnSuccess after a favorite change
	/// succeeds.
	/// </summary>
	public delegate void OnSuccessFavoriteDel();
	
	/// <summary>フレンドリストマネージャーの選択
	/// </summary>
	public DRFriendListManager FriendListManager { get; set; }
	/// <summary>メニューオブジェクト
	/// </summary>
	public GameObject RefMenuObj;
	/// <summary>背景用黒フェードオブジェクト
	/// </summary>
	public GameObject RefDarkObj;
	/// <summary>移動シーンスライド用データ
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData;
	
	/// <summary>ユニット情報
	/// </summary>
	[System.Serializable]
	public class UnitData
	{
		public GameObject UnitNameObj = null;
		public GameObject UnitIconObj = null;
		public GameObject UnitDopingObj = null;
		public GameObject UnitLevelObj = null;
		
		public DRUnitParamterUIManager HpParameter;
		public DRUnitParamterUIManager AttackPowerParameter;
		public DRUnitParamterUIManager RecoveryParameter;
		
		public UILabel ShotNameLabel = null;
		public TweenPosition ShotNameScrollTweenPosition = null;
		
		public UISprite SkillTitleSprite = null;
		public UILabel SkillNameLabel = null;
		public TweenAlpha SkillTweenAlpha = null;
		
		public DRTrustyRankIcon TrustyRankIcon = null;
	}
	
	/// <summary>ユニットのパジメータ
	/// </summary>
	public UnitData UnitDataParameter = new UnitData();
	
	/// <summary>フレンド情報
	/// </summary>
	[System.Serializable]
	public class FriendDataSt
	{
		public UILabel FriendNameLabel = null;
		public UILabel FriendIdLabel = null;
		
		public UISprite ElementIconObj = null;
	}
	
	/// <summary>フレンド情報のパラメーター
	/// </summary>
	public FriendDataSt FriendDataDataParameter = new FriendDataSt();
	
	/// <summary>フレンド削除のポップアップオブジェクト
	/// </summary>
	public GameObject FriendDeletePopUpObj = null;
	
	/// <summary>ユニットメニューボタンオブジェクト
	/// </summary>
	public GameObject RefFavoriteButtonObj;
	/// <summary>
	/// The delete button is only shown and placed for friends who are not favorites; see OnEnable.
	/// </summary>
	public GameObject RefUnitInformationButtonObj;
	public GameObject RefDeleteButtonObj;
	public GameObject RefReturnButtonObj;
	
	/// <summary>各ボタンの位置情報
	/// </summary>
	[System.Serializable]
	public class ButtonPositionData
	{
		/// <summary>
		/// The NoFavorite set places four buttons including delete, while the Favorite set places
		/// only three because delete is hidden in that layout.
		/// </summary>
		public Vector3 NoFavoriteUnitFavoriteButtonPos = Vector3.zero;
		public Vector3 NoFavoriteUnitInformationButtonPos = Vector3.zero;
		public Vector3 NoFavoriteUnitDeleteButtonPos = Vector3.zero;
		public Vector3 NoFavoriteUnitReturnButtonPos = Vector3.zero;
		public Vector3 FavoriteUnitFavoriteButtonPos = Vector3.zero;
		public Vector3 FavoriteUnitInformationButtonPos = Vector3.zero;
		public Vector3 FavoriteUnitReturnButtonPos = Vector3.zero;
	}
	
	/// <summary>ボタンの位置情報
	/// </summary>
	public ButtonPositionData RefButtonPositionData = new ButtonPositionData();
	
	
	/// <summary>
	/// Null until SetUpFriendData assigns it, yet OnEnable, the button handlers and the skill cycle
	/// all dereference it.
	/// </summary>
	private DRData.DRDataFriend FriendData = null;
	
	private OnSuccessFavoriteDel OnSuccessFav;
	
	private void Start ()
	{
		// ファーストフレームで見えてしまうのを防ぐ.
		TweenPosition move = RefMenuObj.GetComponent<TweenPosition>();
		// Unity runs Start after the first OnEnable, so this rewinds the tween OnEnable has
		// already configured and leaves the menu at its off-screen start value.
		move.ResetToBeginning();
	}
	
	private void OnEnable ()
	{
		// ファーストフレームで見えてしまうのを防ぐ.
		this.RefMenuObj.transform.localPosition = new Vector3(800f, 0f, 0f);
		
		// The backdrop must be active before its alpha tween is played.
		this.RefDarkObj.SetActive(true);
		
		// 効果音.
		SysGame.Sound.PlaySE("SE_UI_Slide");
		
		// メニュー移動.
		TweenPosition move = this.RefMenuObj.GetComponent<TweenPosition>();
		// from and to are rewritten on every enable because OnReturnButton reverses them on this
		// same tweener.
		move.delay = 0.1f;
		move.from = new Vector3(800f, 0f, 0f);
		move.to = new Vector3(0f, 0f, 0f);
		move.ResetToBeginning();
		move.Play(true);
		
		// 黒フェードアウト.
		TweenAlpha tween = this.RefDarkObj.GetComponent<TweenAlpha>();
		tween.from = 0f;
		tween.to = 0.8f;
		tween.eventReceiver = gameObject;
		// Clears any "DisableMenu" callback left by a previous close, so finishing the opening
		// fade does not immediately hide the menu.
		tween.callWhenFinished = string.Empty;
		tween.ResetToBeginning();
		tween.Play(true);

		if(this.FriendData.Favorite)
		{
			this.RefFavoriteButtonObj.GetComponentInChildren<UILabel>().text = Localization.Get("Formation_Unit_Favorite_Release");
			this.RefDeleteButtonObj.SetActive(false);
			this.RefFavoriteButtonObj.transform.localPosition = this.RefButtonPositionData.FavoriteUnitFavoriteButtonPos;
			this.RefUnitInformationButtonObj.transform.localPosition = this.RefButtonPositionData.FavoriteUnitInformationButtonPos;
			this.RefReturnButtonObj.transform.localPosition = this.RefButtonPositionData.FavoriteUnitReturnButtonPos;
		}
		else
		{
			this.RefFavoriteButtonObj.GetComponentInChildren<UILabel>().text = Localization.Get("Formation_Unit_Favorite");
			this.RefDeleteButtonObj.SetActive(true);
			this.RefFavoriteButtonObj.transform.localPosition = this.RefButtonPositionData.NoFavoriteUnitFavoriteButtonPos;
			this.RefUnitInformationButtonObj.transform.localPosition = this.RefButtonPositionData.NoFavoriteUnitInformationButtonPos;
			this.RefDeleteButtonObj.transform.localPosition = this.RefButtonPositionData.NoFavoriteUnitDeleteButtonPos;
			this.RefReturnButtonObj.transform.localPosition = this.RefButtonPositionData.NoFavoriteUnitReturnButtonPos;
		}

		// ポップアップが閉じた後でメニューも閉じた場合、正常に削除成功分が反映できないので削除処理を行う.
		if(DRTemporaryGameData.DeleteFriendUserData.FriendUserData != null)
		{
			// DeleteFriendUserData is set in OnDeleteButton and cleared only in OnDisable, so a
			// still-pending target means the popup is rebuilt and a successful deletion can still
			// reach OnDeletedFriend.
			this.OpenFriendDeletePopup();
		}
	}
	
	/// <summary>フレンド詳細ボタン情報を破棄.
	/// </summary>
	private void OnDisable()
	{
		// Clearing the pending target here keeps the next OnEnable from reopening the delete
		// popup.
		DRTemporaryGameData.DeleteFriendUserData.ResetDeleteFriendUserData();
	}
	
	/// <summary>お気に入り登録ボーダーをおされた場合.
	/// </summary>
	public void OnFavoriteButton()
	{
		// Requests the opposite of the current state: a favorite friend sends Release, any other
		// friend sends Regist.
		var status = (DRPutFriendFavoriteNetworkCtrl.EState)(this.FriendData.Favorite ? DRPutFriendFavoriteNetworkCtrl.EState.Release : DRPutFriendFavoriteNetworkCtrl.EState.Regist);
		var controller = DRCommunicationManager.StartCommunication(ECommunicationType.PutFriendFavorite, false) as DRPutFriendFavoriteNetworkCtrl;
		var e = new DRNetworkEventDefault();
		e.OnSuccess = this.OnSuccess;
		// The request is keyed by the friend's player ID, and OnSuccess runs only when the server
		// call succeeds.
		controller.Init(this.FriendData.Player.ID, status, e);
	}
	
	/// <summary>フレンドお気に入り登録成功通信の場合.
	/// </summary>
	private void OnSuccess()
	{
		// The menu starts closing before the caller's callback is notified.
		this.OnReturnButton();
		this.OnSuccessFav();
	}
	
	/// <summary>ユニット詳細ボタンをおされた場合.
	/// </summary>
	public void OnUnitDetailButton()
	{
		// The flag is set before the scene change so it is already in place when the unit detail
		// scene is entered.
		DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail = true;
		// The current scene name is passed along with the friend's leader unit.
		DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, this.FriendData.LeaderUnit, true);
	}
	
	/// <summary>フレンド削除ボタンをおされた場合.
	/// </summary>
	public void OnDeleteButton()
	{
		// The popup reads its target from this shared slot rather than from FriendData, so
		// OnEnable can rebuild it for the same friend.
		DRTemporaryGameData.DeleteFriendUserData.FriendUserData = this.FriendData;
		this.OpenFriendDeletePopup();
	}
	
	/// <summary>っ返るボタンボタンをおされた場合.
	/// </summary>
	public void OnReturnButton()
	{
		// メニュー退場.
		TweenPosition move = this.RefMenuObj.GetComponent<TweenPosition>();
		// Same tweener as the opening slide, run from 0 back to x=800.
		move.from = new Vector3(0f, 0f, 0f);
		move.to = new Vector3(800f, 0f, 0f);
		move.ResetToBeginning();
		move.Play(true);
		
		// 黒フェードアウト.
		TweenAlpha tween = this.RefDarkObj.GetComponent<TweenAlpha>();
		tween.from = 0.8f;
		tween.to = 0f;
		tween.eventReceiver = gameObject;
		// When the fade ends, the tweener calls DisableMenu on this object by name, which
		// deactivates the menu and in turn triggers OnDisable.
		tween.callWhenFinished = "DisableMenu";
		tween.ResetToBeginning();
		tween.Play(true);
	}
	
	/// <summary>
	/// Called from the delete popup's close delegate after a successful deletion: the list is
	/// rebuilt, then the menu slides out.
	/// </summary>
	public void OnDeletedFriend()
	{
		this.FriendListManager.ReCreateFriendList();
		this.OnReturnButton();
	}
	
	/// <summary>
	/// Fills every label and icon from data and stores the favorite callback; call this before
	/// activating the menu.
	/// </summary>
	public void SetUpFriendData(DRData.DRDataFriend data, OnSuccessFavoriteDel inOnSuccessDel)
	{
		this.FriendData = data;
		this.OnSuccessFav = inOnSuccessDel;
		
		// ユニットアイコン.
		var icon = this.UnitDataParameter.UnitIconObj.GetComponent<UITexture>();
		// The face texture is loaded asynchronously into the UITexture, so the icon can appear
		// after the rest of the labels.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, this.FriendData.LeaderUnit, icon);
		
		// 名前.
		this.FriendDataDataParameter.FriendNameLabel.text = this.FriendData.Player.Name;
		// The ID label shows the invite code, formatted through the "Common_ID" string, not the
		// player ID.
		this.FriendDataDataParameter.FriendIdLabel.text = string.Format(Localization.Get("Common_ID"), this.FriendData.Player.InviteCode);
		
		this.FriendDataDataParameter.ElementIconObj.GetComponent<UISprite>().spriteName = DRCommonUIUtility.GetSecretTypeSpriteName(data.Player.SecretType);
		
		this.UnitDataParameter.UnitNameObj.GetComponent<UILabel>().text = this.FriendData.LeaderUnit.Name;
		this.UnitDataParameter.UnitLevelObj.GetComponent<UILabel>().text = this.FriendData.LeaderUnit.Level.ToString();
		
		// The third argument is the doping count times a per-stat factor of 10 for HP, 5 for
		// attack and 3 for recovery; for example, 4 HP dopings pass 4 and 40.
		this.UnitDataParameter.HpParameter.SettingPlayerUnitParameterData(this.FriendData.LeaderUnit.HpWithoutEquipment, this.FriendData.LeaderUnit.DopingNumHP, this.FriendData.LeaderUnit.DopingNumHP * 10);
		this.UnitDataParameter.AttackPowerParameter.SettingPlayerUnitParameterData(this.FriendData.LeaderUnit.AttackWithoutEquipment, this.FriendData.LeaderUnit.DopingNumAttack, this.FriendData.LeaderUnit.DopingNumAttack * 5);
		this.UnitDataParameter.RecoveryParameter.SettingPlayerUnitParameterData(this.FriendData.LeaderUnit.RecoveryWithoutEquipment, this.FriendData.LeaderUnit.DopingNumRecovery, this.FriendData.LeaderUnit.DopingNumRecovery * 3);
		
		// The label position is reset and any running scroll is stopped before the new text is
		// measured.
		this.UnitDataParameter.ShotNameLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f);
		this.UnitDataParameter.ShotNameScrollTweenPosition.enabled = false;
		this.UnitDataParameter.ShotNameLabel.text = (this.FriendData.LeaderUnit.GunSet != null) ? this.FriendData.LeaderUnit.GunSet.Description : Localization.Get("Common_None");
				
		// A label at least 440 wide starts scrolling; a narrower label stays at x=0.
		if(440f <= this.UnitDataParameter.ShotNameLabel.width)
		{
			this.SlowTweenMoveShotNameLable();
		}
		
		// Starts the endless alternation between the leader skill and the active skill.
		this.SettingLeaderSkillData();

		this.UnitDataParameter.TrustyRankIcon.Init(this.FriendData.LeaderUnit, DRTrustyRankIcon.Size.Small);

		int unitNameLabelWidth = this.UnitDataParameter.UnitNameObj.GetComponent<UILabel>().width;
		Vector3 pos = this.UnitDataParameter.TrustyRankIcon.transform.localPosition;
		// Integer division happens before the subtraction: a label width of 301 gives -150 - 28 =
		// -178.
		pos.x = -unitNameLabelWidth / 2 - 28;
		pos.y = 190f;
		this.UnitDataParameter.TrustyRankIcon.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Invoked by name from the closing fade's callWhenFinished.
	/// </summary>
	private void DisableMenu()
	{
		this.gameObject.SetActive(false);
	}
	
	private void SceneChange(string nextSceneName)
	{
		// Does nothing for a null or empty scene name.
		if(string.IsNullOrEmpty(nextSceneName))
		{
			return;
		}

		// The slide fade target data is set before the scene is pushed with FadeType.SlideFade.
		DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
		DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade);
	}
	
	/// <summary>フレンド削除ポップアップを開く
	/// </summary>
	private void OpenFriendDeletePopup()
	{
		// The popup is instantiated as a child of this menu object.
		GameObject popupObj = DRUtility.Instantiate(this.FriendDeletePopUpObj, base.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel				= popupObj.GetComponent<UIPanel>();
		settings.CenterPanel		= false;
		settings.UseDarkFade		= true;
		settings.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.Game;
		DRFriendDeletePopup FriendDeletePopUp	= popupObj.GetComponent<DRFriendDeletePopup>();
		// Only a popup that reports IsDeleteSuccess on close refreshes the list and closes the
		// menu.
		DRCommonPopUpUIBase.OnCloseDelegateType EventOnClose
				= delegate()
				{
					if(FriendDeletePopUp.IsDeleteSuccess)
					{
						this.OnDeletedFriend();
					}
				};
		settings.OnCloseDelegate	= EventOnClose;
		
		// Settings are handed to the component only if it exists, but the popup is registered with
		// DRPopUpUtility either way.
		if(FriendDeletePopUp)
		{
			FriendDeletePopUp.Settings = settings;
			// The target friend comes from the shared temporary slot, which OnDeleteButton fills
			// before calling here.
			FriendDeletePopUp.SetUpFriendData(this.SlideFadeUIData, DRTemporaryGameData.DeleteFriendUserData.FriendUserData);
			FriendDeletePopUp.UnitMenuManager = this;
		}
		
		DRPopUpUtility.Add(settings);
	}
	
	/// <summary>リーダースキルのデータを設定する
	/// </summary>
	private void SettingLeaderSkillData()
	{
		// MakePixelPerfect resizes the sprite to match the newly set image.
		this.UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill_Leader";
		this.UnitDataParameter.SkillTitleSprite.MakePixelPerfect();
		
		this.UnitDataParameter.SkillNameLabel.text = (this.FriendData.LeaderUnit.LeaderSkill != null) ? this.FriendData.LeaderUnit.LeaderSkill.Name : Localization.Get("Common_None");
		// The leader name sits at x=-125 and the active-skill name at x=-200.
		this.UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3(-125f, -2f, -10f);
		
		// Passes the other method's name so the finished alpha tween flips the display, giving
		// leader, active, leader and so on for as long as the tween keeps completing.
		this.SwitchSkillData("SettingActiveSkillData");
	}
	
	/// <summary>アクティブスキルのデータを設定する
	/// </summary>
	private void SettingActiveSkillData()
	{
		this.UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill";
		this.UnitDataParameter.SkillTitleSprite.MakePixelPerfect();
		
		this.UnitDataParameter.SkillNameLabel.text = (this.FriendData.LeaderUnit.ActiveSkill != null) ? this.FriendData.LeaderUnit.ActiveSkill.Name : Localization.Get("Common_None");
		this.UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3(-200f, -2f, -10f);
		
		this.SwitchSkillData("SettingLeaderSkillData");
	}
	
	/// <summary>スキルデータ切り替え
	/// </summary>
	private void SwitchSkillData(string callWhenFinished)
	{
		this.UnitDataParameter.SkillTweenAlpha.eventReceiver = gameObject;
		this.UnitDataParameter.SkillTweenAlpha.callWhenFinished = callWhenFinished;
		this.UnitDataParameter.SkillTweenAlpha.ResetToBeginning();
		// tweenFactor is forced to 0 so that each cycle replays from its first frame.
		this.UnitDataParameter.SkillTweenAlpha.tweenFactor = 0;
		this.UnitDataParameter.SkillTweenAlpha.Play(true);
	}
	
	/// <summary>短いショットガンスキル名をTween動作させる
	/// </summary>
	private void FastTweenMoveShotNameLabel()
	{
		// After a 0.5 s delay, slides the label from x=440 back to 0 over 0.8 s, then hands off to
		// the slow scroll again if the label is still at least 440 wide.
		this.UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		this.UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.UnitDataParameter.ShotNameScrollTweenPosition.delay = 0.5f;
		this.UnitDataParameter.ShotNameScrollTweenPosition.duration = 0.8f;
		this.UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3(440f, 0f, -50f);
		this.UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3(0f, 0f, -50f);
		this.UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = gameObject;
		this.UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = (440 <= this.UnitDataParameter.ShotNameLabel.width) ? "SlowTweenMoveShotNameLable" : string.Empty;
		
		this.UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		this.UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}
	
	/// <summary>長いショットガンスキル名をTween動作させる
	/// </summary>
	private void SlowTweenMoveShotNameLable()
	{
		float labelWidth = this.UnitDataParameter.ShotNameLabel.width;
		
		this.UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		this.UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.UnitDataParameter.ShotNameScrollTweenPosition.delay = 3f;
		// Duration grows with the label width: a width of 560 gives 9 + 560/80 = 16 s.
		this.UnitDataParameter.ShotNameScrollTweenPosition.duration = (9f + (labelWidth / 80f));
		this.UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3(0f, 0f, -50f);
		// The end point is -(width + 20); for a width of 560 the label moves to x=-580, fully past
		// its start plus a 20-unit margin.
		this.UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3((-1f * (labelWidth + 20)), 0f, -50f);
		this.UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = gameObject;
		// A wide label keeps alternating between this slow scroll and the fast return.
		this.UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = (440f <= labelWidth) ? "FastTweenMoveShotNameLabel" : string.Empty;
		
		this.UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		this.UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}
}
