/*
 * Shows a popup menu for one selected unit. OpenUnitMenuWindow stores the unit and fills the
 * header through SettingUnitData, which calls SettingOverMaxLevelIcon, which in turn calls
 * AdjustOverMaxLevelIconPosition. It then moves the arrow and the data panel to the tapped x,
 * shows the dark overlay, the window and the data panel, and plays a scale-up tween. IsTweening
 * locks every button handler while the open or close tween runs, and the tween-end callbacks clear
 * it. The close callback also hides the three objects. The detail, equipment and formation
 * handlers fill shared temporary game data and then switch scenes.
 */
using UnityEngine;

/// <summary>
/// ユニットメニューボタンズウィンドウ
/// </summary>
public class DRUnitMenuButtonsWindow : MonoBehaviour
{
	#region SerializeField

	#region Object・GameObject

    //! 全体暗転用オブジェクト
	[SerializeField]
	private GameObject RefDarkButtonObj;
    //! ユニットメニューボタンズオブジェクト
	[SerializeField]
	private GameObject RefButtonsWindowObj;
    //! ユニットメニューボタンズオブジェクト -> TweenScale
	[SerializeField]
	private TweenScale RefButtonsWindowTweenScale;
    //! ユニットメニューボタンズオブジェクト -> Arrow -> Transform
	[SerializeField]
	private Transform RefArrowTransform;
    //! ユニットメニューを開いた際に、メニュー上部に表示するユニットデータオブジェクト
    [SerializeField]
    private GameObject RefUnitDataObj;

    //! ユニットメニューボタンズオブジェクト -> ユニットデータ
    [SerializeField]
    private DRUnitMenuButtonsWindow.UnitData RefUnitData;

    /// <summary>
    /// Optional; when assigned, OpenUnitMenuWindow grays it out according to isIgnoreEquipment, and
    /// when null that step is skipped.
    /// </summary>
    [SerializeField]
    private GameObject RefEquipmentButtonObj;
    /// <summary>
    /// Optional; handled like RefEquipmentButtonObj but driven by isIgnoreFormation.
    /// </summary>
    [SerializeField]
    private GameObject RefUnitFormationButtonObj;

    #endregion
    #region UnitData

	/// <summary>
	/// Serializable so the Inspector can assign these references inside RefUnitData.
	/// </summary>
	[System.Serializable]
	public class UnitData
	{
        /// <summary>
        /// MyHeroSprite and OverMaxLevelBackgroundSprite are the only members the code here checks
        /// for null; the others are dereferenced directly and must be assigned.
        /// </summary>
        public UITexture UnitIcon;
        public UILabel DataLabel;
        public UILabel UnitSkillLevelLabel;
        public UISprite EquipSprite;
        public UISprite MyHeroSprite;
		public UISprite LimitBreakBackgroundSprite;
		public UISprite OverMaxLevelBackgroundSprite;
		public UISprite LimitBreakSprite;
		public UISprite OverMaxLevelSprite;
		public UISprite SortieUnitIconSprite;
	}

    #endregion
    #endregion

    #region Update

    /// <summary>
    /// Runs every frame even while the window is hidden, because UpdateIconTween checks visibility
    /// itself.
    /// </summary>
    void Update()
	{
		UpdateIconTween();
	}

	#endregion
	
	#region Methods

  	/// <summary>
	/// 開始シーン時に、セットアップ処理。
  	/// </summary>
	private void OnStartScene()
	{
        // Clears the input lock in case an earlier open or close left it set.
        IsTweening = false;

        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
	}

  	/// <summary>
	/// 終了シーン時に、セットアップ処理。
  	/// </summary>
	private void OnFinishScene()
	{
        // Unlike OnStartScene, this leaves IsTweening unchanged.
        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
	}

	/// <summary>
    /// ユニットメニューウィンドウを開く。
	/// </summary>
    /// <param name='selectUnit'>
    /// Select unit.
    /// </param>
    /// <param name='unitIcon'>
    /// Unit icon.
    /// </param>
    /// <param name='position'>
    /// Position.
    /// </param>	    
    public void OpenUnitMenuWindow(DRData.DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position, bool isNowSortie, bool isIgnoreEquipment, bool isIgnoreFormation)  	
	{
        // These must be set before SettingUnitData, which reads SelectUnit and IsNowSortie.
        SelectUnit     = selectUnit;
        // Blocks every button until OnFinishedWindowOpenTweenScale runs at the end of the open
        // tween.
        IsTweening     = true;
        IsNowSortie    = isNowSortie;

        RefUnitData.UnitIcon.mainTexture = unitIcon;
        
        //ユニットデータを設定。
        SettingUnitData();

        // The arrow follows the tapped x, with y fixed at 0 and z fixed at -20.
        RefArrowTransform.localPosition = new Vector3(position.x, 0.0f, -20.0f);

        RefDarkButtonObj.SetActive(true);
        RefButtonsWindowObj.SetActive(true);
        RefUnitDataObj.SetActive(true);
        
        // Scales from 0.1 to 1. The callback name passed as a string must match
        // OnFinishedWindowOpenTweenScale, otherwise IsTweening stays true and every button stays
        // locked.
        DRCommonUIUtility.PlayTweenScale(RefButtonsWindowTweenScale, new Vector3(0.1f, 0.1f, 0.1f), Vector3.one, gameObject, "OnFinishedWindowOpenTweenScale");
        // Only x changes, so the data panel lines up with the arrow while keeping its own y and z.
        RefUnitDataObj.transform.localPosition =
			new Vector3(
				position.x,
				RefUnitDataObj.transform.localPosition.y,
				RefUnitDataObj.transform.localPosition.z
        );

		if(RefEquipmentButtonObj != null)
		{
			// Passes the flag and its negation, so isIgnoreEquipment true gives (true, false).
			DRCommonUIUtility.ChangeButtonGrayOut(isIgnoreEquipment, !isIgnoreEquipment, RefEquipmentButtonObj);
		}
		if(RefUnitFormationButtonObj != null)
		{
			DRCommonUIUtility.ChangeButtonGrayOut(isIgnoreFormation, !isIgnoreFormation, RefUnitFormationButtonObj);
		}
	}
	
	/// <summary>
    /// ユニット詳細ボタン（押下処理）
	/// </summary>
    public void OnUnitDetailButtonClick()
	{
		// Taps during the open or close animation are ignored.
		if(IsTweening) return;
        if (SelectUnit == null)
        {
            return;
        }
        // The third argument is true when the unit does not belong to the player.
        DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, SelectUnit, !SelectUnit.IsMyPlayerUnit());
	}

	/// <summary>
    /// 装備ボタン（押下処理）
	/// </summary>
    public void OnEquipmentButtonClick()
	{
		if(IsTweening) return;
        if (SelectUnit == null)
        {
            return;
        }
        // Stores the target unit in shared temporary data so the equipment scene can read it after
        // the scene change.
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = SelectUnit;
        DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();
        //心象魔装の利用可能かのチェックを行う
        DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase);

        // The return scene is the fixed name "FormationTopScene", unlike the other handlers, which
        // use the current scene name.
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "FormationTopScene", "Formation_EquipmentSelect_Select");

        DRCommonUIUtility.ChangeScene("EquipmentSelectScene");
	}

	/// <summary>
    /// 配置ボタン（押下処理）
	/// </summary>
    public void OnFormationButtonClick()
	{
		if(IsTweening) return;
        if (SelectUnit == null)
        {
            return;
        }

        // Passes the current scene name so the unit select screen can return here.
        DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PartyUnitSelect, DRFormationDataListUIUtility.SelectTypeID.SoloParty, DRTemporaryGameData.DRSceneNameHistory.NowSceneName, "Formation_UnitSelect_Deck");

		
		// Resets temporary data from other unit flows before entering unit select.
		DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyntheticData();
		DRTemporaryGameData.EvolutionData.ResetEvolutionData();
		DRTemporaryGameData.ReincarnationData.ResetReincarnationData();
		DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        // Caches the party list before the scene changes.
        DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
        DRCommonUIUtility.ChangeScene("UnitSelectScene");
	}

	/// <summary>
    /// 閉じるボタン（押下処理）
	/// </summary>
    public void OnCloseButtonClick()
	{
		if(IsTweening) return;
        // Set before the close tween starts and cleared only in OnFinishedWindowCloseTweenScale,
        // so a second tap cannot restart the tween.
        IsTweening = true;
        DRCommonUIUtility.PlayTweenScale(RefButtonsWindowTweenScale, Vector3.one, new Vector3(0.1f, 0.1f, 0.1f), gameObject, "OnFinishedWindowCloseTweenScale");
	}
	
	/// <summary>
    /// （ウィンドウオープン： NGUI TweenScale 再生処理終了時のイベント）
	/// </summary>
    private void OnFinishedWindowOpenTweenScale()
    {
        //TweenScaleのFinish
        IsTweening = false;
    }
	
	/// <summary>
    /// （ウィンドウクローズ： NGUI TweenScale 再生処理終了時のイベント）
	/// </summary>
    private void OnFinishedWindowCloseTweenScale()
    {
        // Unlocks input and hides the overlay, the window and the data panel once scaling down has
        // finished.
        IsTweening = false;
        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
    }
		
	/// 共通処理メソッド
	/// 以下、メソッドをprivate宣言にしているので、上記とは分ける

	/// <summary>
	/// ユニットデータを設定。
	/// </summary>
	private void SettingUnitData()
	{
        // With no unit, the header keeps whatever it showed last time.
        if (SelectUnit == null)
        {
            return;
        }

        // レベル
        if (SelectUnit.Level >= SelectUnit.LevelMax)
        {
            // At or above LevelMax, the label shows a max text in pale yellow (1, 1, 0.6).
            RefUnitData.DataLabel.text = Localization.Get("Common_Max_Level");
            RefUnitData.DataLabel.color = new Color(1f, 1f, 0.6f, 1.0f);
		}
        else
        {
            RefUnitData.DataLabel.text = string.Format(Localization.Get("Common_Now_Level"), SelectUnit.Level.ToString());
            RefUnitData.DataLabel.color = Color.white;
        }

        // スキルレベル
        RefUnitData.UnitSkillLevelLabel.text = string.Format(Localization.Get("Common_Now_Skill_Level"), SelectUnit.SkillLevel.ToString());
        // The skill level text is always shown; only its color marks the maximum.
        if (SelectUnit.SkillLevel >= SelectUnit.SkillLevelMax)
        {
            RefUnitData.UnitSkillLevelLabel.color = new Color(1f, 1f, 0.6f, 1.0f);
        }
        else
        {
            RefUnitData.UnitSkillLevelLabel.color = Color.white;
        }

        // 装備中かどうか
        RefUnitData.EquipSprite.gameObject.SetActive(SelectUnit.UserEquipment != null);

        // ホームユニットかどうか
        if (RefUnitData.MyHeroSprite != null)
        {
            // The hero marker shows only when this unit's ID matches the user's hero unit ID.
            RefUnitData.MyHeroSprite.gameObject.SetActive(SelectUnit.ID == DRMyHero.Instance.GetUserUnitId());
        }

        // 限界突破状況を表示する
        bool dispLimitBreakIcon = SelectUnit.PlayerUnitBase.OverRank > 0;
        // The icon appears only when OverRank is above 0; the last argument is the count cap of
        // 10.
        DRCommonUIUtility.LimitBreakIcon(RefUnitData.LimitBreakSprite, RefUnitData.LimitBreakBackgroundSprite, dispLimitBreakIcon, SelectUnit.PlayerUnitBase.OverRank, 10);
		// 限界突破状況を表表示した後に、オーバーマックスレベルアイコンを適切な位置に移動させる
		SettingOverMaxLevelIcon();

		RefUnitData.SortieUnitIconSprite.gameObject.SetActive(IsNowSortie);
	}

	/// <summary>
	/// オーバーマックスレベルを表示と、スプライトの位置を限界突破状況にあわせる
	/// </summary>
	private void SettingOverMaxLevelIcon()
	{
		var overMaxLevelCount = SelectUnit.OverMaxLevelCount;
		// Both conditions are needed; a GrowthUpLimitId without a positive count hides the icon.
		bool isDisplayOverMaxLevelIcon = SelectUnit.GrowthUpLimitId.HasValue && overMaxLevelCount > 0;

		// 表示する場合、アイコンの表示位置を限界突破状況にあわせて変更する
		if(isDisplayOverMaxLevelIcon)
		{
			// Positions are set before LimitBreakIcon so they reflect the current OverRank.
			AdjustOverMaxLevelIconPosition();
		}

		DRCommonUIUtility.LimitBreakIcon(RefUnitData.OverMaxLevelSprite, RefUnitData.OverMaxLevelBackgroundSprite, isDisplayOverMaxLevelIcon, overMaxLevelCount, 10);
	}

	/// <summary>
	/// オーバーマックスレベル（背景と☆アイコン）の位置を調整する。
	/// 背景アイコンがある場合は、背景アイコンを基準に位置を調整する。
	/// </summary>
	private void AdjustOverMaxLevelIconPosition()
	{
		var overRank = SelectUnit.PlayerUnitBase.OverRank;

		// 背景アイコンがある場合
		if(RefUnitData.OverMaxLevelBackgroundSprite != null)
		{
			// For OverRank 0, y is -49. For 1, y is -33. For 3, y is -33 + 20 = -13, and the star
			// then sits at -10.
			float yBackground = overRank == 0 ? -49 : -33 + ((overRank - 1) * 10);
			// ☆のアイコンは背景の上に表示するように調整する
			float yStar = yBackground + 3;

			// 背景アイコンのYの位置を調整する
			var bgLocalPos = RefUnitData.OverMaxLevelBackgroundSprite.transform.localPosition;
			bgLocalPos.y = yBackground;
			RefUnitData.OverMaxLevelBackgroundSprite.transform.localPosition = bgLocalPos;

			// 星アイコンのYの位置を調整する
			var starLocalPos = RefUnitData.OverMaxLevelSprite.transform.localPosition;
			starLocalPos.y = yStar;
			RefUnitData.OverMaxLevelSprite.transform.localPosition = starLocalPos;
		}
		else // ない場合は、限界突破アイコンの位置を基準に調整して表示する
		{
			// 限界突破アイコンの位置から、限界突破数分下に下げる
			var locallPosY = RefUnitData.LimitBreakSprite.transform.localPosition.y;
			// The star moves 10 units lower per rank; with the limit-break sprite at y = 5 and
			// OverRank 2, it goes to -15.
			float yStar = locallPosY - (overRank * 10);

			var localPos = RefUnitData.OverMaxLevelSprite.transform.localPosition;
			localPos.y = yStar;
			RefUnitData.OverMaxLevelSprite.transform.localPosition = localPos;
		}
	}

    /// <summary>
    /// ユニットアイコンのTween処理。
    /// </summary>
    protected void UpdateIconTween()
    {
        // Only a visible sortie icon takes the shared alpha, which keeps it blinking in step with
        // other unit displays.
        if (RefUnitData.SortieUnitIconSprite.gameObject.activeSelf)
        {
            RefUnitData.SortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
        }
    }

	#endregion
	
	#region Private Member

	//! ユニットメニュー選択中
	private bool IsTweening = false;

	/// <summary>
	/// Set by OpenUnitMenuWindow and never cleared here, so each handler checks it for null.
	/// </summary>
	private DRData.DRDataPlayerUnitInstance SelectUnit = null;

	/// <summary>
	/// Drives the sortie icon, which UpdateIconTween then animates.
	/// </summary>
	private bool IsNowSortie = false;
	#endregion
}
