/*
 * Drives the battle skill window for a player unit or a battle item. Init records which skill is
 * about to be used, fills the skill data UI, computes whether the skill can be used, pauses sound
 * and broadcasts that the menu opened. For damage actions it lays out range tiles and target icons
 * and starts flashing coroutines on enemies, and ResetDamageSkill undoes all of that on every
 * close path. The activate button either raises a warning popup or hands the player to the active
 * phase controller. Cancel restores a skill replaced by a random draw and resumes sound. Random
 * skills also set up the description window, whose selection callback rechecks usability and
 * re-enters the activate path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On close the window object is deactivated rather than destroyed, so the pooled tile and icon
/// lists below survive into the next opening.
/// </summary>
public class DRPlayerSkillWindow : MonoBehaviour
{
	//********************************************
	// パブリック(インスペクタ)
	//********************************************
	[SerializeField] private GameObject RefSkillDataUIObj;				// スキルデータへの参照
	/// <summary>
	/// Instantiated once per range position, the first time a damage action is displayed.
	/// </summary>
	[SerializeField] private GameObject RefDamageOnPanelPf;				// ダメージスキル範囲表示用のパレット
	/// <summary>
	/// Instantiated only when more targets need icons than the pool already holds.
	/// </summary>
	[SerializeField] private GameObject RefDamageSkillTargetIconPf;		// ダメージスキル確定演出用アイコン
	[SerializeField] private GameObject RefSkillsDescriptionButton;		// スキル説明ボタンへの参照
	[SerializeField] private DRSkillsDescriptionWindow RefSkillsDescriptionWindow;		// スキル説明窓への参照
	[SerializeField] private GameObject RefActivateButton;				// スキル発動ボタン
	[SerializeField] private GameObject RefSelectButton;				// スキル選択ボタン

	//********************************************
	// プライベート
	//********************************************
	private GameObject WarningObj = null;							// 警告メッセージGameObject
	/// <summary>
	/// Result of DRSkillUseCheck.PlayerSkillCheck, recomputed when a random sub-skill is chosen;
	/// false sends the activate button to the warning popup instead of activation.
	/// </summary>
	private bool IsUseSkill = false;								// 使用フラグ
	private DRData.DRDataPlayerUnitInstance UnitData = null;
	private DRPlayerCtrl _playerCtrl = null;
	/// <summary>
	/// Holds the action that was current before Init drew a random skill; when non-null, cancel
	/// reselects it by ID so the draw is discarded.
	/// </summary>
	private DRData.DRDataActiveSkillAction TemporaryAction = null;	// 選択中のスキル以外のアクション確認用(ランダム保持用）

	// ダメージスキル
	List<GameObject> DamageSkillRangeObjList = new List<GameObject>(192);				// 範囲情報
	/// <summary>
	/// Icons are reused by index up to the number of targets in the current opening;
	/// ResetDamageSkill hides every one of them.
	/// </summary>
	private List<GameObject> DamageSkillTargetIconObjList = new List<GameObject>();		// ターゲットへのエフェクト表示(パレット)
	/// <summary>
	/// Parallel to the tile list: index i holds the i-th tile's sprite, used to colour it by range
	/// level.
	/// </summary>
	private List<UISprite> DamageSkillRangeSpriteList = new List<UISprite>(192);		// Sprite
	/// <summary>
	/// Also parallel by index; each tween stays disabled until its tile is in range and Play is
	/// called.
	/// </summary>
	private List<TweenAlpha> DamageSkillRangeAlphaList = new List<TweenAlpha>(192);		// スキル範囲演出用

	//********************************************
	// パブリック
	//********************************************
	public GameObject PlayerObj { get; protected set; }									// スキル使用者(ボタンに紐付け)
	/// <summary>
	/// The skill's declared type; when it is Random, the warning text uses PlayerSkillTypeDynamic
	/// instead.
	/// </summary>
	public DRData.EPlayerSkillType PlayerSkillType { get; protected set; }				// スキルの種類(警告判定用：ボタンに紐付け)
	/// <summary>
	/// Type of the action currently resolved for the skill; set by the unit overload of Init and
	/// updated by OnSelectRandomSkill.
	/// </summary>
	public DRData.EPlayerSkillType PlayerSkillTypeDynamic { get; protected set; }

	//------------------------------------------------------------------------------------------------
	// 開始前初期化
	//------------------------------------------------------------------------------------------------
	public void Init(GameObject playerObj, DRPlayerCtrl playerCtrl )
	{
		// Cleared on every opening so an action saved during an earlier opening is not restored on
		// this cancel.
		TemporaryAction = null;

		// ランダムスキルの場合は、ウィンドウ表示前にスキルを抽選しておく
		if (playerCtrl.UnitData.ActiveSkill.IsRandomSkill() && !playerCtrl.UnitData.ActiveSkill.IsSelectableSkill())
		{
			// Saved before SelectRandomSkill replaces the action, so ClosePlayerSkillWindow can
			// undo the draw.
			TemporaryAction = playerCtrl.UnitData.ActiveSkill.Action;
			playerCtrl.SelectRandomSkill();
			// The drawn action may be the leader/helper extra action, which needs the drawn ID and
			// whether this unit is leader or helper.
			if(playerCtrl.UnitData.ActiveSkill.Action.Type == DRData.EPlayerSkillType.LeaderHelperExtraAction)
			{
				playerCtrl.UnitData.ActiveSkill.SetLeaderHelperExtraActionSkill(playerCtrl.UnitData.ActiveSkill.Action.ID, playerCtrl.IsLeader || playerCtrl.IsHelper);
			}
		}
		else if(playerCtrl.UnitData.ActiveSkill.IsLeaderHelperExtraActionSkill())
		{
			// A non-random leader/helper skill gets the same leader-or-helper flag without an ID.
			playerCtrl.UnitData.ActiveSkill.SetLeaderHelperExtraActionSkill(playerCtrl.IsLeader || playerCtrl.IsHelper);
		}

		// 選択スキル情報
		PlayerObj = playerObj;
		PlayerSkillType = playerCtrl.UnitData.ActiveSkill.Type;
		// After a draw above, Action.Type is the drawn action's type while Type stays the skill's
		// own type, for example Random.
		PlayerSkillTypeDynamic = playerCtrl.UnitData.ActiveSkill.Action.Type;

		UnitData = playerCtrl.UnitData;
		_playerCtrl = playerCtrl;

		// ↓の処理は必ず↑より先に。
		RefSkillDataUIObj.GetComponent<DRPlayerSkillData>().InitializeSkillData(playerCtrl.UnitData.ActiveSkill, playerCtrl.UseSkillGaugeRequired);

		// スキル使用可能判定の真値
		IsUseSkill = DRSkillUseCheck.PlayerSkillCheck(playerCtrl.UnitData.ActiveSkill, playerCtrl);

		// ダメージスキルの場合は演出を行う
		if (false == playerCtrl.UnitData.ActiveSkill.IsRandomSkill())
		{
			// Random skills, including ones already drawn above, show no range display when the
			// window opens.
			DamageSkillRangeCheck(playerCtrl.UnitData.ActiveSkill.Action);
		}

		// スキル選択中メッセージ送信処理
		DRUtility.RootBroadcastMessage("OnPlayerSkillMenuOpened", SendMessageOptions.DontRequireReceiver);

		// BGMとSEを止める
		SysGame.Sound.Pause();

		// コンボスキル状態通知
		{
			bool isComboSkillActive = (PlayerSkillType == DRData.EPlayerSkillType.Combo);
			// CloseWindow and cancel both set this back to false.
			DRHitComboManager.Inst.SetComboSkillActive(isComboSkillActive);
		}

		// スキル説明
		SetSkillsDescriptionWindow();
	}

	/// <summary>
	/// Item overload: uses the item's skill, passes 0 as the gauge and the item name to the data
	/// UI, and leaves TemporaryAction, UnitData, _playerCtrl and the combo state untouched.
	/// </summary>
	public void Init(GameObject playerObj, DRPlayerCtrl playerCtrl, DRBattleItemCtrl battleItemCtrl )
	{
		// 選択スキル情報
		PlayerObj = playerObj;
		PlayerSkillType = battleItemCtrl.BattleItemData.Skill.Type;

		DRData.DRDataBattleItem battleItemData = battleItemCtrl.BattleItemData;

		// ↓の処理は必ず↑より先に。
		RefSkillDataUIObj.GetComponent<DRPlayerSkillData>().InitializeSkillData(battleItemData.Skill, 0, battleItemData.Name);

		// スキル使用可能判定の真値
		IsUseSkill = DRSkillUseCheck.PlayerSkillCheck(battleItemData.Skill, playerCtrl);

		// Runs for every item; non-damage actions return early inside.
		DamageSkillRangeCheck(battleItemData.Skill.Action);


		// スキル選択中メッセージ送信処理
		DRUtility.RootBroadcastMessage("OnPlayerSkillMenuOpened", SendMessageOptions.DontRequireReceiver);
		// BGMとSEを止める
		SysGame.Sound.Pause();

		// Items have no sub-skills, so only the activate button is shown.
		SetItemUseUI();
	}

	//------------------------------------------------------------------------------------------------
	// スキル説明
	//------------------------------------------------------------------------------------------------
	public void PushPlayerSkillSelectButton()
	{
		RefSkillsDescriptionWindow.OnTapSkillsDescriptionButton();
	}

	// 使用可能か最終判定
	public void PushPlayerSkillActivateButton()
	{
		RefSkillsDescriptionWindow.Reset();
		// Only used in the activation branch.
		DRPlayerCtrl player = PlayerObj.GetComponent<DRPlayerCtrl>();
		if (!IsUseSkill)
		{
			// The warning path leaves the window open; the popup's close delegate later closes it
			// through ClosePlayerSkillWindow.
			DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnSkillWarning();

			// メッセージを押したらそのまま窓を閉じる
			// ランダムスキルによる警告の場合は、DynamicSkillIDから取得(速度低下対策)
			DRData.EPlayerSkillType messageType = (PlayerSkillType == DRData.EPlayerSkillType.Random) ? PlayerSkillTypeDynamic : PlayerSkillType;
			// For a Random skill the dynamic type is used, so the message matches the drawn or
			// selected action rather than the Random type itself.
			CreateWarningMessage( messageType );
		}
		else
		{
			// Range tiles and enemy flashing are cleared before the phase controller takes over.
			ResetDamageSkill();
			// 戦闘コントローラに発動するように伝える。
			DRActivePhaseCtrl battleCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
			// Requires the current phase to be a DRActivePhaseCtrl; otherwise the as cast yields
			// null and this call throws.
			battleCtrl.OnPlayerSkillActivate(player);
			// Unlike cancel, this path keeps the drawn or selected skill and leaves sound paused.
			CloseWindow();
			// スキル選択中メッセージ送信処理
			DRUtility.RootBroadcastMessage("OnPlayerSkillMenuSelectClosed", SendMessageOptions.DontRequireReceiver);
		}
	}

	// 窓を閉じるだけ
	public void ClosePlayerSkillWindow()
	{
		// Example: if Init drew action B in place of A, A's ID is reselected here, so a cancelled
		// window does not keep the draw.
		if (TemporaryAction != null)
		{
			_playerCtrl.UnitData.ActiveSkill.SetSelectedSkill(TemporaryAction.ID);
		}

		RefSkillsDescriptionWindow.Reset();

		ResetDamageSkill();
		// コンボスキル状態通知
		DRHitComboManager.Inst.SetComboSkillActive(false);
		// Only the cancel path switches the blackout curtain on.
		DRPlayerManager.Inst.SwitchBlackOutCurtain( true );
		CloseWindow();

		// Counterpart of InitializeCommonUIBattleSettingOnSkillWarning, which is called before the
		// warning popup is shown.
		DRBattleUtility.Inst.FinalizeCommonUIBattleSettingOnSkillWarning();

		// スキル選択中メッセージ送信処理
		DRUtility.RootBroadcastMessage("OnPlayerSkillMenuCancelClosed", SendMessageOptions.DontRequireReceiver);
		// BGMとSEを再開する
		SysGame.Sound.Resume();
	}

	/// <summary>
	/// Closes any warning popup, then takes the same route as cancel.
	/// </summary>
	public void CloseWarningMessage()
	{
		// ポップアップがあったら削除しとく
		if (WarningObj != null )
		{
			Destroy(WarningObj);
		}

		ResetDamageSkill();
		ClosePlayerSkillWindow();
	}

	//------------------------------------------------------------------------------------------------
	// 窓を閉じる
	//------------------------------------------------------------------------------------------------
	private void CloseWindow()
	{
		// コンボスキル状態通知
		DRHitComboManager.Inst.SetComboSkillActive(false);
		// Deactivating instead of destroying keeps the pooled tiles and icons for the next
		// opening.
		this.gameObject.SetActive(false);

		// 味方の反撃スキル表示を非表示にする
		DRPlayerManager.Inst.ResetEnemiesCounterIcons();
	}
	
	//------------------------------------------------------------------------------------------------
	// 選択スキルが使えなかった時は警告メッセージを表示する
	//------------------------------------------------------------------------------------------------
	private void CreateWarningMessage(DRData.EPlayerSkillType type)
	{
		if (WarningObj == null)
		{
			DRCommonPopUpMessageBox.Settings popupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
			// Closing the popup, by its button or the back key, runs the full cancel path, so a
			// skill that cannot be used ends like a cancel: the drawn skill is restored and sound
			// resumes.
			DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate()
			{
				ResetDamageSkill();
				ClosePlayerSkillWindow();
			};
		
			// ポップアップ位置計算
			Vector2 center = new Vector2(0, 0);
			// ポップアップデータ作成
			popupSettings.Location = center;
			// A single blue close button, with the back key mapped to that same button.
			popupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			popupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			popupSettings.Button1Text = Localization.Get("Common_Close");
			popupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			popupSettings.OnCloseDelegate = OnClose;

			// コンボ専用の警告かどうかの判定を行う
			if (type == DRData.EPlayerSkillType.Combo)
			{
				DRPlayerCtrl player = PlayerObj.GetComponent<DRPlayerCtrl>();
				DRData.EPlayerSkillType comboSkillType = player.UnitData.ActiveSkill.Action.Type;	// コンボ中に使用する値を登録する
				// A combo skill is warned about using its current action's type, so the text
				// matches that action.
				type = comboSkillType;
			}

			// Damage-like types share one message, Recover has its own, and the three
			// debuff-cancel types share another; types not listed fall to default.
			switch (type)
			{
			default:
				popupSettings.Message = "";
				break;
			case DRData.EPlayerSkillType.Damage:
			case DRData.EPlayerSkillType.RecoverShotTime:
			case DRData.EPlayerSkillType.BreakSkillTime:
			case DRData.EPlayerSkillType.ChargeSkill:
			case DRData.EPlayerSkillType.ReinforceAttack:
			case DRData.EPlayerSkillType.ReducedDefenseHalf:
			case DRData.EPlayerSkillType.ShotConversion:
			case DRData.EPlayerSkillType.Steal:
			case DRData.EPlayerSkillType.Unbind:
			case DRData.EPlayerSkillType.BarrierBreak:
			case DRData.EPlayerSkillType.InstantDeath:
				popupSettings.Message = Localization.Get("Battle_Skill_Warning_Damage");
				break;
			case DRData.EPlayerSkillType.Recover:
				popupSettings.Message = Localization.Get("Battle_Skill_Warning_Recover");
				break;

			// デバフ解除
			case DRData.EPlayerSkillType.CancelIncreaseWaitTime:
			case DRData.EPlayerSkillType.CancelSlowPlayer:
			case DRData.EPlayerSkillType.CancelDecreaseShotChangeTime:
				popupSettings.Message = Localization.Get("Battle_Skill_Warning_Debuff");
				break;
			}
			DRPopUpUtility.Add(popupSettings);
		}
	}

	//------------------------------------------------------------------------------------------------
	// ダメージスキル演出を行うかどうかを判定し、対象者に演出を始める指示を出す
	//------------------------------------------------------------------------------------------------
	private void DamageSkillRangeCheck(DRData.DRDataActiveSkillAction skillAction)
	{
		// Only player damage actions get the range and target display; any other action returns
		// before the parent containers are shown.
		DRData.DRDataActiveSkillActionPlayerDamage damage = skillAction as DRData.DRDataActiveSkillActionPlayerDamage;
		if (damage == null)
		{
			return;
		}

		DRBattleUtility.Inst.RefSkillRangeParentTrans.gameObject.SetActive(true);
		// Both parents are hidden again in ResetDamageSkill.
		DRBattleUtility.Inst.RefTargetIconParentTrans.parent.gameObject.SetActive(true);

		// ダメージスキル範囲設定
		int useCount = 0;
		// Tiles are built only on the first display, one per entry in that action's
		// PositionEffectiveLevels. Later openings index the lists with the new action's array, so
		// every damage action is expected to have the same number of positions.
		if (0 == DamageSkillRangeObjList.Count)
		{
			// 初回
			for (int i = 0; i < damage.PositionEffectiveLevels.Length; ++i)
			{
				int rowIndex = i / DRConstant.GodRangeHorizontalCount;
				GameObject rangeTile = DRUtility.Instantiate(RefDamageOnPanelPf, DRBattleUtility.Inst.RefSkillRangeParentTrans);
				// Tiles fill rows left to right and rows go down in z. If GodRangeHorizontalCount
				// were 4, i = 6 would give row 1 and column 2, so x = left + 2 and z = top - 1.
				rangeTile.transform.localPosition = new Vector3(DRConstant.GodRangeLeftPos + (i % DRConstant.GodRangeHorizontalCount), 0, DRConstant.GodRangeTopPos - rowIndex);
				DamageSkillRangeObjList.Add(rangeTile);
				DamageSkillRangeSpriteList.Add(rangeTile.GetComponent<UISprite>());
				DamageSkillRangeAlphaList.Add(rangeTile.GetComponent<TweenAlpha>());
				// Tweens stay off until a tile is found in range below.
				DamageSkillRangeAlphaList[i].enabled = false;
			}
		}
		else
		{
			// 存在しているので、表示を戻すだけ
			for (int i = 0; i < DamageSkillRangeObjList.Count; ++i)
			{
				// Brings back tiles hidden by ResetDamageSkill.
				DamageSkillRangeObjList[i].SetActive(true);
			}
		}


		for (int i = 0; i < damage.PositionEffectiveLevels.Length; ++i)
		{
			// A level above 0 marks the position as in range and starts its fade; 0 or below gets
			// the invalid colour and no tween.
			if (0 < damage.PositionEffectiveLevels[i])
			{
				// 召喚の時は特別攻撃の色分けを表示をする
				if (damage.IsSummon)
				{
					// For summons, positions at Factor level are shown in the critical colour and
					// the rest in the normal colour.
					if ((int)DRData.EDamageLevel.Factor == damage.PositionEffectiveLevels[i])
					{
						DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeCriticalColor;
					}
					else
					{
						DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeNormalColor;
					}
				}
				else
				{
					DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeNormalColor;
				}
				DamageSkillRangeAlphaList[i].Play(true);
			}
			else
			{
				DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeInvalidColor;
			}
		}	

		// ターゲットエフェクト
		{
			// ターゲット演出
			for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetList.Count; ++i)
			{
				DREnemyCtrlBase enemy = DREnemyManager.Inst.PlayerDamageSkillTargetList[i];
				// Null or dying targets are skipped without using an icon slot, so useCount counts
				// only shown icons.
				if (enemy == null || enemy.IsDying) {
					continue;
				}

				// The pool grows only when useCount reaches its size: with 2 pooled icons, a third
				// target has useCount 2, 2 > 1, so a new icon is instantiated.
				if (DamageSkillTargetIconObjList.Count - 1 < useCount)
				{
					DamageSkillTargetIconObjList.Add(DRUtility.Instantiate(RefDamageSkillTargetIconPf, DRBattleUtility.Inst.RefTargetIconParentTrans));
				}
				else
				{
					DamageSkillTargetIconObjList[useCount].SetActive(true);
				}
				DamageSkillTargetIconObjList[useCount].transform.position = enemy.MyTransform.position;
				// 配置が特別攻撃かどうか
				if (damage.IsSummon)
				{
					// 通常射撃配置かどうかと思っているが、内部データの並びがスリッパ前提なので、要注意
					DRData.EDamageLevel damageLevel = DRData.EDamageLevel.None;

					// Takes the highest level, by enum value, over every position the enemy
					// occupies; for example levels 0 and 2 give 2.
					for (int j = 0; j < enemy.PlaceID.Length; ++j)
					{
						if (damageLevel < (DRData.EDamageLevel)damage.PositionEffectiveLevels[enemy.PlaceID[j]])
						{
							damageLevel = (DRData.EDamageLevel)damage.PositionEffectiveLevels[enemy.PlaceID[j]];
						}
					}
					// The critical icon size is used only when that highest level equals Factor.
					DamageSkillTargetIconObjList[useCount].transform.localScale = (damageLevel == DRData.EDamageLevel.Factor) ? 
														DRConstant.DamageSkillCriticalTargetIconSize : DRConstant.DamageSkillNormalTargetIconSize;
					// 再生
					enemy.StartCoroutine("DamageSkillTargetFlashing", damageLevel);
				}
				else
				{
					DamageSkillTargetIconObjList[useCount].transform.localScale = DRConstant.DamageSkillNormalTargetIconSize;
					// Non-summon damage flashes every target at Normal level.
					enemy.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.Normal);
				}
				useCount++;
			}

			// The special-shot list is null-checked here, unlike the other target lists.
			if (null != DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList)
			{
				for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList.Count; ++i)
				{
					DREnemySpecialShot enemy = DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[i];
					if (enemy == null || enemy.IsDying) {
						continue;
					}

					if (DamageSkillTargetIconObjList.Count - 1 < useCount)
					{
						DamageSkillTargetIconObjList.Add(DRUtility.Instantiate(RefDamageSkillTargetIconPf, DRBattleUtility.Inst.RefTargetIconParentTrans));
					}
					else
					{
						DamageSkillTargetIconObjList[useCount].SetActive(true);
					}
					// Special shots get an icon and a size but no flashing coroutine.
					DamageSkillTargetIconObjList[useCount].transform.position = enemy.transform.position;
					// 配置が特別攻撃かどうか
					if (damage.IsSummon)
					{
						// 通常射撃配置かどうかと思っているが、内部データの並びがスリッパ前提なので、要注意
						DRData.EDamageLevel damageLevel = DRData.EDamageLevel.None;
						int [] placeIDs = enemy.GetPlaceID();

						for (int j = 0; j < placeIDs.Length; ++j)
						{
							if (damageLevel < (DRData.EDamageLevel)damage.PositionEffectiveLevels[placeIDs[j]])
							{
								damageLevel = (DRData.EDamageLevel)damage.PositionEffectiveLevels[placeIDs[j]];
							}
						}
						DamageSkillTargetIconObjList[useCount].transform.localScale = (damageLevel == DRData.EDamageLevel.Factor) ? 
														DRConstant.DamageSkillCriticalTargetIconSize : DRConstant.DamageSkillNormalTargetIconSize;
					}
					else
					{
						DamageSkillTargetIconObjList[useCount].transform.localScale = DRConstant.DamageSkillNormalTargetIconSize;
					}
					useCount++;

				}
			}

			// ぬりかべがらみの処理
			for (int i = 0; i < DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList.Count; ++i)
			{
				DREnemyBarrierManager.BarrierObject enemy = DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList[i];
				// Barriers are skipped when inactive rather than when dying.
				if (null == enemy || false == enemy.IsActive) {
					continue;
				}

				if (DamageSkillTargetIconObjList.Count - 1 < useCount)
				{
					DamageSkillTargetIconObjList.Add(DRUtility.Instantiate(RefDamageSkillTargetIconPf, DRBattleUtility.Inst.RefTargetIconParentTrans));
				}
				else
				{
					DamageSkillTargetIconObjList[useCount].SetActive(true);
				}
				// The icon is placed on the barrier's main effect.
				DamageSkillTargetIconObjList[useCount].transform.position = enemy.MainEffect.Effect.transform.position;
				// 配置が特別攻撃かどうか
				if (damage.IsSummon)
				{
					// 通常射撃配置かどうかと思っているが、内部データの並びがスリッパ前提なので、要注意
					DRData.EDamageLevel damageLevel = DRData.EDamageLevel.None;

					for (int j = 0; j < enemy.PlaceID.Length; ++j)
					{
						if (damageLevel < (DRData.EDamageLevel)damage.PositionEffectiveLevels[enemy.PlaceID[j]])
						{
							damageLevel = (DRData.EDamageLevel)damage.PositionEffectiveLevels[enemy.PlaceID[j]];
						}
					}
					DamageSkillTargetIconObjList[useCount].transform.localScale = (damageLevel == DRData.EDamageLevel.Factor) ? 
														DRConstant.DamageSkillCriticalTargetIconSize : DRConstant.DamageSkillNormalTargetIconSize;
				}
				else
				{
					DamageSkillTargetIconObjList[useCount].transform.localScale = DRConstant.DamageSkillNormalTargetIconSize;
				}
				useCount++;
			}
			// 使用されていないエフェクト達を効果圏外演出に変更しておく
			{
				// Every other living enemy of the wave flashes at level None to show it is out of
				// range; targets given a level above are skipped through Contains.
				DREnemyManager.EnemyWaveInfo waveInfo = DREnemyManager.Inst.WaveInfo;
				for (int i = 0; i < waveInfo.AppearedInfos.Count; ++i)
				{
					DREnemyCtrlBase enemyCtrl = waveInfo.AppearedInfos[i].Ctrl;
					if (enemyCtrl == null || enemyCtrl.IsDying) {
						continue;
					}

					// ダメージ演出中であれば、処理を行わない
					if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains(enemyCtrl)) {
						continue;
					}

					enemyCtrl.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
				}
				for (int i = 0; i < waveInfo.AppearedServants.Count; ++i)
				{
					DREnemyCtrlBase enemyCtrl = waveInfo.AppearedServants[i].Ctrl;
					if (enemyCtrl == null || enemyCtrl.IsDying) {
						continue;
					}

					// ダメージ演出中であれば、処理を行わない
					if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains(enemyCtrl)) {
						continue;
					}

					enemyCtrl.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
				}
				for (int i = 0; i < waveInfo.AppearedPopInfos.Count; ++i)
				{
					DREnemyCtrlBase enemyCtrl = waveInfo.AppearedPopInfos[i].Ctrl;
					if (enemyCtrl == null || enemyCtrl.IsDying) {
						continue;
					}

					// ダメージ演出中であれば、処理を行わない
					if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains(enemyCtrl)) {
						continue;
					}

					enemyCtrl.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
				}
				for (int i = 0; i < waveInfo.EscapeInfos.Count; ++i)
				{
					DREnemyCtrlBase enemyCtrl = waveInfo.EscapeInfos[i];
					if (enemyCtrl == null || enemyCtrl.IsDying) {
						continue;
					}

					// ダメージ演出中であれば、処理を行わない
					if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains(enemyCtrl)) {
						continue;
					}

					enemyCtrl.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
				}
				for (int i = 0; i < waveInfo.DeadInfos.Count; ++i)
				{
					DREnemyCtrlBase enemyCtrl = waveInfo.DeadInfos[i];
					// The dead list checks activeSelf instead of IsDying and is not compared with
					// the target list.
					if (enemyCtrl == null || !enemyCtrl.gameObject.activeSelf) {
						continue;
					}

					enemyCtrl.StartCoroutine("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
				}
			}
		}

	}

	//------------------------------------------------------------------------------------------------
	// 演出がらみの初期化処理
	//------------------------------------------------------------------------------------------------
	private void ResetDamageSkill()
	{
		// ダメージスキル演出
		for (int i = 0; i < DamageSkillRangeObjList.Count; ++i)
		{
			// Rewinding and disabling each tween lets the next Play start from the beginning; the
			// tile itself is hidden too.
			DamageSkillRangeAlphaList[i].ResetToBeginning();
			DamageSkillRangeAlphaList[i].enabled = false;
			DamageSkillRangeObjList[i].SetActive(false);
		}

		DREnemyManager.EnemyWaveInfo waveInfo = DREnemyManager.Inst.WaveInfo;
		// StopCoroutine with a string stops only coroutines started with that same string, which
		// is how DamageSkillTargetFlashing is started above.
		string methodName = "DamageSkillTargetFlashing";

		// 登場済みの敵コントローラ
		for (int i = 0; i < waveInfo.AppearedInfos.Count; ++i)
		{
			DREnemyCtrlBase enemyCtrl = waveInfo.AppearedInfos[i].Ctrl;
			if( enemyCtrl == null ) {
				continue;
			}
			// Stops and resets every non-null controller in all five lists, whether or not
			// flashing was started for it.
			enemyCtrl.StopCoroutine( methodName );
			enemyCtrl.ResetDamageSkillTargetFlashing();
		}
		// 登場済みの人間盾コントローラ
		for (int i = 0; i < waveInfo.AppearedServants.Count; ++i)
		{
			DREnemyCtrlBase enemyCtrl = waveInfo.AppearedServants[i].Ctrl;
			if( enemyCtrl == null ) {
				continue;
			}
			enemyCtrl.StopCoroutine( methodName );
			enemyCtrl.ResetDamageSkillTargetFlashing();
		}
		// 登場済みPOP UPコントローラ
		for (int i = 0; i < waveInfo.AppearedPopInfos.Count; ++i)
		{
			DREnemyCtrlBase enemyCtrl = waveInfo.AppearedPopInfos[i].Ctrl;
			if( enemyCtrl == null ) {
				continue;
			}
			enemyCtrl.StopCoroutine( methodName );
			enemyCtrl.ResetDamageSkillTargetFlashing();
		}
		// 登場済み逃げる敵コントローラ
		for (int i = 0; i < waveInfo.EscapeInfos.Count; ++i)
		{
			DREnemyCtrlBase enemyCtrl = waveInfo.EscapeInfos[i];
			if( enemyCtrl == null ) {
				continue;
			}
			enemyCtrl.StopCoroutine( methodName );
			enemyCtrl.ResetDamageSkillTargetFlashing();
		}
		// 死亡した敵コントローラ
		for (int i = 0; i < waveInfo.DeadInfos.Count; ++i)
		{
			DREnemyCtrlBase enemyCtrl = waveInfo.DeadInfos[i];
			if( enemyCtrl == null ) {
				continue;
			}
			enemyCtrl.StopCoroutine( methodName );
			enemyCtrl.ResetDamageSkillTargetFlashing();
		}

		for (int i = 0; i < DamageSkillTargetIconObjList.Count; ++i)
		{
			// Icons are hidden, not destroyed, so DamageSkillRangeCheck can reuse them.
			DamageSkillTargetIconObjList[i].SetActive(false);
		}

		DRBattleUtility.Inst.RefSkillRangeParentTrans.gameObject.SetActive(false);
		DRBattleUtility.Inst.RefTargetIconParentTrans.parent.gameObject.SetActive(false);
	}

	////////////////////////////////////////////////////////////////////////
	//  スキル分岐
	//////////////////////////////////////////////////////////////////////
	// スキルの進化分岐
	private void SetSkillsDescriptionWindow()
	{
		// Only skills whose own type is Random get the description button; any other skill shows
		// only the activate button.
		bool isRandoms = (UnitData.ActiveSkill.Type == DRData.EPlayerSkillType.Random);
		RefSkillsDescriptionButton.SetActive(isRandoms);
		if (!isRandoms)
		{
			RefActivateButton.SetActive(true);
			RefSelectButton.SetActive(false);
			return;
		}

		// ▼スキル分岐(ランダム)

		// 分岐ノードへ
		DRData.DRDataActiveSkillActionPlayerRandom baseSkill = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(UnitData.ActiveSkill.ID) as DRData.DRDataActiveSkillActionPlayerRandom;

		// 配下を検証する
		List<DRData.DRDataActiveSkillPlayer> skills = baseSkill.GetNormalSkills();
		
		// 分岐スキル使用可能
		CheckCondition(baseSkill, skills);

		// The description window lists the sub-skills and calls OnSelectRandomSkill when one is
		// chosen.
		RefSkillsDescriptionWindow.Init( skills, baseSkill.IsSelectable, OnSelectRandomSkill);

		// 分岐スキルが選択できるかどうか
		bool isSelectableSkill = baseSkill.IsSelectable;

		// Selectable random: only the select button is shown. Non-selectable random: the
		// description and activate buttons are shown.
		RefSkillsDescriptionButton.SetActive(!isSelectableSkill);	//  通常ランダム

		RefActivateButton.SetActive(!isSelectableSkill);			// 選択式ランダム
		RefSelectButton.SetActive(isSelectableSkill);				// 選択式ランダム

		// 反撃アイコンの表示・非表示を切り替える
		for (int i = 0; i < skills.Count; ++i)
		{
			DRSkillsDescriptionWindowCell cell = RefSkillsDescriptionWindow.GetCell(i);
			if (cell == null) {
				continue;
			}
			// A cell's counter icon is shown when SkillChecker finds at least one enemy for that
			// sub-skill; null cells are skipped.
			cell.SetCounterIconActive(0 < SkillChecker.GetSkillCounterEnemies(_playerCtrl, skills[i]).Count);
		}
	}

	//////////////////////////////////////////////////////////////////////
	//  SP分岐
	//////////////////////////////////////////////////////////////////////
	// アイテムの使用
	private void SetItemUseUI()
	{
		RefSkillsDescriptionButton.SetActive(false);
		RefActivateButton.SetActive(true);
		RefSelectButton.SetActive(false);
	}

	//////////////////////////////////////////////////////////////////////
	//  共通（ここから
	//////////////////////////////////////////////////////////////////////
	private void CheckCondition(DRData.DRDataActiveSkillActionPlayerRandom baseSkill, List<DRData.DRDataActiveSkillPlayer> skills)
	{
		// Only selectable randoms get MeetsConditions recomputed; other sub-skills keep their
		// current values.
		if (!baseSkill.IsSelectable)
		{
			return;
		}

		// Without effective conditions, every sub-skill is marked as meeting them.
		if (!baseSkill.SkillConditionDictIsEffective())
		{
			foreach (var skill in skills)
			{
				skill.MeetsConditions = true;
			}
			return;
		}

		// 配置情報の生成
		List<DRData.DRDataPlayerUnitInstance> unitDataList = new List<DRData.DRDataPlayerUnitInstance>();
		// Conditions are judged against the data of every player unit in RefPlayerCtrls.
		foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			unitDataList.Add(playerCtrl.UnitData);
		}

		// スキル成立条件判定
		Dictionary<long, bool> skillConditions = baseSkill.SkillConditionDict(unitDataList);
		foreach (var skill in skills)
		{
			bool meetsCondition;
			// A sub-skill missing from the dictionary counts as not meeting its conditions;
			// otherwise the stored value is used.
			skill.MeetsConditions = skillConditions.TryGetValue(skill.ID, out meetsCondition) && meetsCondition;
		}
	}

	private void OnSelectRandomSkill(DRData.DRDataActiveSkillPlayer skill)
	{
		// TemporaryAction is not set here, so a later cancel keeps this selection.
		_playerCtrl.UnitData.ActiveSkill.SetSelectedSkill(skill.ID);
		if(_playerCtrl.UnitData.ActiveSkill.Action.Type == DRData.EPlayerSkillType.LeaderHelperExtraAction)
		{
			_playerCtrl.UnitData.ActiveSkill.SetLeaderHelperExtraActionSkill(_playerCtrl.UnitData.ActiveSkill.Action.ID, (_playerCtrl.IsLeader || _playerCtrl.IsHelper));
		}
		// The dynamic type drives the warning text. After IsUseSkill is recomputed, the activate
		// path runs at once, so choosing a sub-skill either activates it or shows its warning.
		PlayerSkillTypeDynamic = skill.Type;
		// 使用情報を更新
		IsUseSkill = DRSkillUseCheck.PlayerSkillCheck(_playerCtrl.UnitData.ActiveSkill, _playerCtrl);
		// ポップアップの表示を行う。
		PushPlayerSkillActivateButton();
	}
}
