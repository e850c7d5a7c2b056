/*
 * Shows a selected unit's face icon, stats, cost, shot name and rank badges on the detail screen.
 * The data comes either from a player-owned unit instance or from a catalogue base record,
 * whichever SelectDetailUnitData returns. Each tween-start event from the global calculate manager
 * calls SetUnitParams, which draws the stat labels for the current entry of _paramAnimStates and
 * then advances the index, so the panel cycles through the Default, Equipment and StatusPoint
 * views that apply. The shot name scrolls in a loop: the slow linear pass finishes by calling the
 * fast return pass, which starts the slow pass again while the label is at least as wide as the
 * clip region. Update fades the labels with the shared tween alpha and rewrites the panel clip
 * region every frame from the range that SwitchShotScrollClipRange chose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DRUnitDataDetail : MonoBehaviour
{
	/// <summary>
	/// Groups three stat labels so the same layout serves both the unit's own values and the bonus
	/// column beside them.
	/// </summary>
	[Serializable]
	public class ParameterData
	{
		public UILabel HpLabel;
		public UILabel AttackPowerLabel;
		public UILabel RecoveryLabel;
	}

	/// <summary>
	/// The views the stat panel rotates through. Default is the first entry of every list built
	/// here; Equipment and StatusPoint are added only when they apply.
	/// </summary>
	private enum ParamAnimState
	{
		Default,
		Equipment,
		StatusPoint
	}
	
	/// <summary>
	/// Ordered views cycled by IncrementToNextAnimState. Every rebuild keeps Default in the list,
	/// so GetCurrentAnimState can index it directly.
	/// </summary>
	private List<ParamAnimState> _paramAnimStates = new List<ParamAnimState>() { ParamAnimState.Default };
	/// <summary>
	/// Index into _paramAnimStates. It is reset to 0 whenever the list is rebuilt or StatusPoint is
	/// removed, so it stays in range.
	/// </summary>
	private int _currentAnimIdx = 0;
	public UITexture RefUnitIconTexture;
	public UISprite RefUnitLimitBreakSprite;
	public UISprite RefUnitOverMaxLevelSprite;
	public ParameterData RefUnitParameterData;
	public ParameterData RefEquipmentParameterData;
	public UILabel RefCostLabel;
	public Transform RefShotDataTransform;
	public UILabel RefShotNameLabel;
	public TweenPosition RefShotNameScrollTweenPosition;
	public UIPanel RefShotNamePanel;
	public UIButtonMessage RefShotButtonMessage;
	public DRUnitDetailShotAllTextWindow RefCenterShotWindow;
	public DRUnitDetailShotAllTextWindow RefRightShotWindow;
	public GameObject RefSkillsDescriptionButton;

	/// <summary>
	/// Dark brown used for stat text; each use replaces its alpha.
	/// </summary>
	private Color DefaultLabelColor = new Color(0.21960784f, 0.09019608f, 0.03137255f);
	/// <summary>
	/// Clip region as centre x, centre y, width and height for the shot name panel. The z width is
	/// compared with the label width to decide whether the name scrolls.
	/// </summary>
	private Vector4 NowShotScrollClipRange = new Vector4(168f, 0f, 340f, 22f);
	/// <summary>
	/// With the equipment shot shown, the shot block sits 200 units lower than for the unit's own
	/// shot.
	/// </summary>
	private Vector3 UnitShotDataPosition = new Vector3(0f, -260f, 0f);
	private Vector3 EquipmentShotDataPosition = new Vector3(0f, -460f, 0f);
	/// <summary>
	/// True only for an owned, equipped unit that is not a friend unit. It adds the Equipment view
	/// and makes ResetLabelColor use the tween alpha.
	/// </summary>
	private bool IsEquipment = false;
	private DRData.DRDataPlayerUnitInstance PlayerUnitInstanceData;
	private DRData.DRDataPlayerUnitBase PlayerUnitBaseData;
	private DRUnitDataDetail.ShotScrollType NowShotScrollType;

	public enum ShotScrollType
	{
		Normal = 0,
		Long,
	}

	/// <summary>
	/// Runs every frame so label alpha follows the shared tween and the clip region keeps the
	/// chosen range.
	/// </summary>
	void Update()
	{
		this.UpdateUnitDataTween();
		this.UpdateShotNameScrollClipRange();
	}

	/// <summary>
	/// Both tween-start events redraw the stats and advance the view. OnDisable removes equal
	/// delegates, which match by target and method, so a disabled panel is not called.
	/// </summary>
	private void OnEnable()
	{
		DRGlobalCalculateManager.OnUnitLevelTweenStart += new DRGlobalCalculateManager.OnSwitchUnitDataTween(this.SetUnitParams);
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += new DRGlobalCalculateManager.OnSwitchUnitDataTween(this.SetUnitParams);
	}

	private void OnDisable()
	{
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= new DRGlobalCalculateManager.OnSwitchUnitDataTween(this.SetUnitParams);
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= new DRGlobalCalculateManager.OnSwitchUnitDataTween(this.SetUnitParams);
	}

	/// <summary>
	/// Each initializer returns early when its source is null. If both sources are set, the
	/// base-record one runs last and overwrites the labels. The clip range is then reset to Normal
	/// with the unit's own shot.
	/// </summary>
	private void OnStartScene()
	{
		this.InitializePlayerUnitDetail();
		this.InitializePictorialBoolUnitDetail();
		this.SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType.Normal, false);
	}

	private void OnFinishScene()
	{
		this.IsEquipment = false;
	}

	/// <summary>
	/// Sets the shot text first, because the width check below reads the label's width. Normal uses
	/// a 340-wide clip and targets the centre window; Long uses 435 and the right window. Example:
	/// a label 400 wide scrolls under Normal (400 &gt;= 340) but stays still under Long (400 &lt;
	/// 435), and its button is hidden.
	/// </summary>
	public void SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType type, bool isEquipmentShot = false)
	{
		this.SetShotName(isEquipmentShot);
		this.NowShotScrollType = type;
		// Stops and rewinds any running scroll so the next pass starts from the beginning.
		this.RefShotNameScrollTweenPosition.enabled = false;
		this.RefShotNameScrollTweenPosition.ResetToBeginning();
		switch (this.NowShotScrollType)
		{
			case DRUnitDataDetail.ShotScrollType.Normal:
				this.NowShotScrollClipRange = new Vector4(168f, 0f, 340f, 22f);
				this.RefShotButtonMessage.transform.localPosition = new Vector3(173f, 0f, -20f);
				this.RefShotButtonMessage.target = this.RefCenterShotWindow.gameObject;
				break;
			case DRUnitDataDetail.ShotScrollType.Long:
				this.NowShotScrollClipRange = new Vector4(216f, 0f, 435f, 22f);
				this.RefShotButtonMessage.transform.localPosition = new Vector3(269f, 0f, -20f);
				this.RefShotButtonMessage.target = this.RefRightShotWindow.gameObject;
				break;
		}
		// The equipment shot moves the shot block and both full-text windows down.
		this.RefShotDataTransform.localPosition = (!isEquipmentShot) ? this.UnitShotDataPosition : this.EquipmentShotDataPosition;
		this.RefCenterShotWindow.gameObject.transform.localPosition = ((isEquipmentShot) ? new Vector3(0f, -200f, 0f) : Vector3.zero);
		this.RefRightShotWindow.gameObject.transform.localPosition = ((isEquipmentShot) ? new Vector3(0f, -200f, 0f) : Vector3.zero);
		if (this.RefShotNameLabel.width >= this.NowShotScrollClipRange.z)
		{
			this.RefShotButtonMessage.gameObject.SetActive(true);
			this.SlowTweenMoveShotNameLable();
		}
		else
		{
			this.RefShotButtonMessage.gameObject.SetActive(false);
		}

		// The skill description button can only appear in Normal mode.
		bool isOpenDescription = this.NowShotScrollType == DRUnitDataDetail.ShotScrollType.Normal;
		this.SetSkillsDescriptionButton(isOpenDescription);
	}

	// プレイヤー所持ユニットのデータを表示
	private void InitializePlayerUnitDetail()
	{
		this.PlayerUnitInstanceData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if (this.PlayerUnitInstanceData == null)
		{
			return;
		}
		// Friend units never get the Equipment view, even when equipped.
		this.IsEquipment = (this.PlayerUnitInstanceData.UserEquipment != null && !(DRTemporaryGameData.SelectDetailUnitData.IsFriendUnit == true));
		// Rebuilt from scratch so views from a previous unit do not carry over. The order is
		// Default, then Equipment, then StatusPoint.
		_paramAnimStates = new List<ParamAnimState>() { ParamAnimState.Default };
		if (IsEquipment)
		{
			_paramAnimStates.Add(ParamAnimState.Equipment);
		}
		if (IsParamDoped())
		{
			_paramAnimStates.Add(ParamAnimState.StatusPoint);
		}
		_currentAnimIdx = 0;
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, this.PlayerUnitInstanceData.PlayerUnitBase, this.RefUnitIconTexture, null, false);
		// With the index at 0 this draws Default and then advances, so the next tween event shows
		// the following view.
		this.SetUnitParams();
		if (this.PlayerUnitInstanceData.GunSet != null)
		{
			this.RefShotNameLabel.text = this.PlayerUnitInstanceData.GunSet.Description;
		}
		else
		{
			this.RefShotNameLabel.text = Localization.Get("Common_None");
		}
		bool onOff = false;
		int rank = 0;
		if (this.PlayerUnitInstanceData != null)
		{
			onOff = (this.PlayerUnitInstanceData.PlayerUnitBase.OverRank > 0);
			rank = this.PlayerUnitInstanceData.PlayerUnitBase.OverRank;
		}
		DRCommonUIUtility.LimitBreakIcon(this.RefUnitLimitBreakSprite, null, onOff, rank, 10);
		// The over-max-level badge shows only when a growth-up limit id exists and the count is
		// positive.
		int limitBreakCount = (this.PlayerUnitInstanceData == null) ? 0 : this.PlayerUnitInstanceData.OverMaxLevelCount;
		bool onOffOverMaxLevel;
		if (this.PlayerUnitInstanceData == null)
		{
			onOffOverMaxLevel = false;
		}
		else if (!this.PlayerUnitInstanceData.GrowthUpLimitId.HasValue)
		{
			onOffOverMaxLevel = false;
		}
		else
		{
			onOffOverMaxLevel = (limitBreakCount > 0);
		}
		DRCommonUIUtility.LimitBreakIcon(this.RefUnitOverMaxLevelSprite, null, onOffOverMaxLevel, limitBreakCount, 10);
		// Places the over-max-level badge 10 units lower per over rank than the limit-break badge.
		// Example: a limit-break badge at y 50 with rank 3 puts it at y 20.
		float posY = this.RefUnitLimitBreakSprite.transform.localPosition.y;
		float newY = posY - (float)(rank * 10);
		Vector3 tempPosition = this.RefUnitOverMaxLevelSprite.transform.localPosition;
		tempPosition.y = newY;
		this.RefUnitOverMaxLevelSprite.transform.localPosition = tempPosition;
		SetSkillsDescriptionButton();
	}

	/// <summary>
	/// Reads the active skill from the owned unit if there is one, else from the base record. The
	/// button shows only for a Random-type skill and only when enabled is true.
	/// </summary>
	private void SetSkillsDescriptionButton(bool enabled = true)
	{
		var activeSkill = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail() != null ?
			DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail().ActiveSkill :
			DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail().ActiveSkill;

		if (activeSkill == null)
		{
			this.RefSkillsDescriptionButton.SetActive(false);
		}
		else
		{
			var enabledSkillDescription = enabled && activeSkill.Type == DRData.EPlayerSkillType.Random;
			this.RefSkillsDescriptionButton.SetActive(enabledSkillDescription);
		}
	}

	/// <summary>
	/// Called before each redraw. A missing or non-owned unit collapses the list to Default only.
	/// For owned units it adds or removes StatusPoint to match the current doping counts, and
	/// resets the index on removal so it cannot point past the end. Equipment is not re-checked
	/// here.
	/// </summary>
	private void CheckAvailableAnimStates()
	{
		if (PlayerUnitInstanceData == null || !PlayerUnitInstanceData.IsMyPlayerUnit())
		{
			_paramAnimStates.Clear();
			_paramAnimStates.Add(ParamAnimState.Default);
			_currentAnimIdx = 0;
			return;
		}
		
		if (IsParamDoped() && !_paramAnimStates.Contains(ParamAnimState.StatusPoint))
		{
			_paramAnimStates.Add(ParamAnimState.StatusPoint);
		}
		if (!IsParamDoped() && _paramAnimStates.Contains(ParamAnimState.StatusPoint))
		{
			_paramAnimStates.Remove(ParamAnimState.StatusPoint);
			_currentAnimIdx = 0;
		}
	}

	/// <summary>
	/// True when any of the three doping counts is positive; false when no instance is loaded.
	/// </summary>
	private bool IsParamDoped()
	{
		if (PlayerUnitInstanceData == null)
		{
			return false;
		}
		return PlayerUnitInstanceData.DopingNumHP > 0 || 
			PlayerUnitInstanceData.DopingNumAttack > 0 ||
			PlayerUnitInstanceData.DopingNumRecovery > 0;
	}

	/// <summary>
	/// Fills the labels from the base HP, attack and recovery, clears the bonus column and hides
	/// the over-max badge. The view list is left as it is.
	/// </summary>
	private void InitializePictorialBoolUnitDetail()
	{
		this.PlayerUnitBaseData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if (this.PlayerUnitBaseData == null)
		{
			return;
		}
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, this.PlayerUnitBaseData, this.RefUnitIconTexture, null, false);
		this.RefUnitParameterData.HpLabel.text = this.PlayerUnitBaseData.HPBase.ToString();
		this.RefUnitParameterData.AttackPowerLabel.text = this.PlayerUnitBaseData.AttackBase.ToString();
		this.RefUnitParameterData.RecoveryLabel.text = this.PlayerUnitBaseData.RecoveryBase.ToString();
		this.ResetEquipmentParameter();
		this.RefCostLabel.text = this.PlayerUnitBaseData.Cost.ToString();
		if (this.PlayerUnitBaseData.GunSet != null)
		{
			this.RefShotNameLabel.text = this.PlayerUnitBaseData.GunSet.Description;
		}
		else
		{
			this.RefShotNameLabel.text = Localization.Get("Common_None");
		}
		bool onOff = false;
		int rank = 0;
		if (this.PlayerUnitBaseData != null)
		{
			onOff = (this.PlayerUnitBaseData.OverRank > 0);
			rank = this.PlayerUnitBaseData.OverRank;
		}
		DRCommonUIUtility.LimitBreakIcon(this.RefUnitLimitBreakSprite, null, onOff, rank, 10);
		DRCommonUIUtility.LimitBreakIcon(this.RefUnitOverMaxLevelSprite, null, false, 0, 10);
	}

	private void ResetEquipmentParameter()
	{
		this.RefEquipmentParameterData.HpLabel.text = string.Empty;
		this.RefEquipmentParameterData.AttackPowerLabel.text = string.Empty;
		this.RefEquipmentParameterData.RecoveryLabel.text = string.Empty;
	}

	/// <summary>
	/// Equipped units take the current tween alpha so their labels do not jump to full opacity
	/// mid-fade; all other units are fully opaque.
	/// </summary>
	private void ResetLabelColor()
	{
		float alpha = (!this.IsEquipment) ? 1f : DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		Color correctionColor = new Color(this.DefaultLabelColor.r, this.DefaultLabelColor.g, this.DefaultLabelColor.b, alpha);
		this.RefUnitParameterData.HpLabel.color = correctionColor;
		this.RefUnitParameterData.AttackPowerLabel.color = correctionColor;
		this.RefUnitParameterData.RecoveryLabel.color = correctionColor;
		this.RefEquipmentParameterData.HpLabel.color = correctionColor;
		this.RefEquipmentParameterData.AttackPowerLabel.color = correctionColor;
		this.RefEquipmentParameterData.RecoveryLabel.color = correctionColor;
	}
	
	/// <summary>
	/// Colours are reset even when no instance is loaded. The view drawn is the one at the index
	/// before the increment.
	/// </summary>
	private void SetUnitParams()
	{
		ResetLabelColor();
		if (this.PlayerUnitInstanceData == null)
		{
			return;
		}

		UpdateParamLabels();
		IncrementToNextAnimState();
	}
	
	/// <summary>
	/// Only owned units that are equipped or doped fade; all others keep the alpha set at redraw.
	/// The method is virtual, so subclasses can replace this per-frame step.
	/// </summary>
	protected virtual void UpdateUnitDataTween()
	{
		if (this.PlayerUnitInstanceData == null || !this.PlayerUnitInstanceData.IsMyPlayerUnit())
		{
			return;
		}
		if (this.IsEquipment || IsParamDoped())
		{
			this.RefUnitParameterData.HpLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefUnitParameterData.AttackPowerLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefUnitParameterData.RecoveryLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefCostLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefEquipmentParameterData.HpLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefEquipmentParameterData.AttackPowerLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			this.RefEquipmentParameterData.RecoveryLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
	}

	/// <summary>
	/// Plays a move whose start and end are both the resting position (0, 0, -50), so the label
	/// stays still.
	/// </summary>
	private void CheckShotNameScroll()
	{
		this.RefShotNameScrollTweenPosition.ResetToBeginning();
		this.RefShotNameScrollTweenPosition.from = new Vector3(0f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.to = new Vector3(0f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// Return pass: after 0.5 s it slides the label from x 545 back to 0 over 0.8 s. The slow pass
	/// calls it by name when it finishes. It chains the slow pass again only while the label is at
	/// least as wide as the panel's clip width, so a shorter name ends the loop at rest.
	/// </summary>
	private void FastTweenMoveShotNameLabel()
	{
		this.RefShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		this.RefShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.RefShotNameScrollTweenPosition.delay = 0.5f;
		this.RefShotNameScrollTweenPosition.duration = 0.8f;
		this.RefShotNameScrollTweenPosition.from = new Vector3(545f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.to = new Vector3(0f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.eventReceiver = base.gameObject;
		this.RefShotNameScrollTweenPosition.callWhenFinished = ((this.RefShotNameLabel.width >= this.RefShotNamePanel.baseClipRegion.z) ? "SlowTweenMoveShotNameLable" : string.Empty);
		this.RefShotNameScrollTweenPosition.ResetToBeginning();
		this.RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// Linear pass: after a 3 s wait it moves the label left past its own width plus 20. The
	/// duration grows with width, so a 400-wide label takes 9 + 400/80 = 14 s. The finish callback
	/// is named as a string, so renaming either scroll method breaks the loop.
	/// </summary>
	private void SlowTweenMoveShotNameLable()
	{
		this.RefShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		this.RefShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.RefShotNameScrollTweenPosition.delay = 3f;
		this.RefShotNameScrollTweenPosition.duration = 9f + this.RefShotNameLabel.width / 80f;
		this.RefShotNameScrollTweenPosition.from = new Vector3(0f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.to = new Vector3(-this.RefShotNameLabel.width - 20f, 0f, -50f);
		this.RefShotNameScrollTweenPosition.eventReceiver = base.gameObject;
		this.RefShotNameScrollTweenPosition.callWhenFinished = "FastTweenMoveShotNameLabel";
		this.RefShotNameScrollTweenPosition.ResetToBeginning();
		this.RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// Reapplied every frame from NowShotScrollClipRange, which SwitchShotScrollClipRange sets.
	/// </summary>
	private void UpdateShotNameScrollClipRange()
	{
		this.RefShotNamePanel.baseClipRegion = this.NowShotScrollClipRange;
	}

	/// <summary>
	/// Picks the shot text. In equipment mode for an owned unit it uses the equipment's gun set, or
	/// blank text when the unit has no equipment, or the no-change text when that gun set is null.
	/// In equipment mode for a base record the text is blank. Otherwise it uses the unit's own gun
	/// set, falling back to the none text. The result is copied to both full-text windows.
	/// </summary>
	private void SetShotName(bool isEquipmentShot)
	{
		DRData.DRDataGunSet gunSetData = null;
		string shotName = isEquipmentShot ? Localization.Get("Common_NoChange") : Localization.Get("Common_None");
		if (isEquipmentShot && this.PlayerUnitInstanceData != null)
		{
			gunSetData = (this.PlayerUnitInstanceData.UserEquipment != null) ? this.PlayerUnitInstanceData.UserEquipment.MasterEquipMent.GunSet : null;
			if (this.PlayerUnitInstanceData.UserEquipment == null)
			{
				shotName = string.Empty;
			}
		}
		else if (isEquipmentShot && this.PlayerUnitBaseData != null)
		{
			shotName = string.Empty;
		}
		else if (this.PlayerUnitInstanceData != null)
		{
			gunSetData = this.PlayerUnitInstanceData.GunSet;
		}
		else if (this.PlayerUnitBaseData != null)
		{
			gunSetData = this.PlayerUnitBaseData.GunSet;
		}
		this.RefShotNameLabel.text = ((gunSetData != null) ? gunSetData.Description : shotName);
		this.RefCenterShotWindow.SetShotNameAllText(this.RefShotNameLabel.text);
		this.RefRightShotWindow.SetShotNameAllText(this.RefShotNameLabel.text);
	}

    /// <summary>
    /// Wraps to 0 at the end; with three views the index runs 0, 1, 2, 0.
    /// </summary>
    void IncrementToNextAnimState()
    {
		_currentAnimIdx++;
		if (_currentAnimIdx >= _paramAnimStates.Count)
		{
			_currentAnimIdx = 0;
		}
    }

	ParamAnimState GetCurrentAnimState()
    {
		return _paramAnimStates[_currentAnimIdx];
    }

    /// <summary>
    /// Refreshes the view list first so the index read below is valid for the current doping
    /// counts. The colour carries the tween alpha, but when Default is the only view it is made
    /// opaque because nothing fades.
    /// </summary>
    void UpdateParamLabels()
	{
		CheckAvailableAnimStates();

        int borderValue = 0;
        Color correctionColor = new Color(
            DefaultLabelColor.r,
            DefaultLabelColor.g,
            DefaultLabelColor.b,
            DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value);

		var animState = this.GetCurrentAnimState();
		if (animState == ParamAnimState.Default)
        {
			if(_paramAnimStates.Count == 1)
            {
				correctionColor.a = 1.0f;
			}

			// ユニットステータス表示
			int hp = PlayerUnitInstanceData.IsMyPlayerUnit() ? 
				PlayerUnitInstanceData.HP : PlayerUnitInstanceData.HpWithoutEquipment;
			int attack = PlayerUnitInstanceData.IsMyPlayerUnit() ? 
				PlayerUnitInstanceData.Attack : PlayerUnitInstanceData.AttackWithoutEquipment;
			int recovery = PlayerUnitInstanceData.IsMyPlayerUnit() ? 
				PlayerUnitInstanceData.Recovery : PlayerUnitInstanceData.RecoveryWithoutEquipment;
			// As with hp above, owned units show their totals and other units show values without
			// equipment.
			DRCommonUIUtility.SettingCorrectionParameters(
				this.RefUnitParameterData.HpLabel, hp, hp, correctionColor, false, false, true, true);
			DRCommonUIUtility.SettingCorrectionParameters(
				this.RefUnitParameterData.AttackPowerLabel, attack, attack, correctionColor, false, false, true, true);
			DRCommonUIUtility.SettingCorrectionParameters(
				this.RefUnitParameterData.RecoveryLabel, recovery, recovery, correctionColor, false, false, true, true);

			// 装備武器を表示していない
			ResetEquipmentParameter();

			// コストを表示
			this.RefCostLabel.text = this.PlayerUnitInstanceData.Cost.ToString();
		}
        else if (animState == ParamAnimState.Equipment)
        {
			// 装備武器による加算値を表示
            DRCommonUIUtility.SettingCorrectionParameters(
                this.RefEquipmentParameterData.HpLabel,
                this.PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Hp,
                borderValue, correctionColor, true, true, true, true);
            DRCommonUIUtility.SettingCorrectionParameters(
                this.RefEquipmentParameterData.AttackPowerLabel,
                this.PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Attack,
                borderValue, correctionColor, true, true, true, true);
            DRCommonUIUtility.SettingCorrectionParameters(
                this.RefEquipmentParameterData.RecoveryLabel,
                this.PlayerUnitInstanceData.UserEquipment.MasterEquipMent.RecoveryCapacity,
                borderValue, correctionColor, true, true, true, true);

			// 基礎値+育成値のステータスを表示
			this.RefUnitParameterData.HpLabel.text = this.PlayerUnitInstanceData.HPWithGrown.ToString();
			this.RefUnitParameterData.AttackPowerLabel.text = this.PlayerUnitInstanceData.AttackWithGrown.ToString();
			this.RefUnitParameterData.RecoveryLabel.text = this.PlayerUnitInstanceData.RecoveryWithGrown.ToString();

			// 装備武器のコストプラスを表示
			var additionalCost = this.PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Cost;
			// Appends the equipment's extra cost in yellow using NGUI colour markup. Example: a
			// cost of 12 with an equipment cost of 3 reads 12+3, with +3 in yellow.
			this.RefCostLabel.text = this.PlayerUnitInstanceData.Cost.ToString() + "[c][FFFF00]+" + additionalCost.ToString() + "[-][/c]";
		}
        else if (animState == ParamAnimState.StatusPoint)
        {
			// ドーピングカウント＞最終振り分けステータスを取得
			DRData.DRDataStatusPoint tempHpStatus = DRData.DRDataManager.Instance.TableManager.GetStatusPoint(
				DRData.DRDataStatusPoint.EKind.Hp, this.PlayerUnitInstanceData.DopingNumHP);

			// ステータスポイントを加味したHP
			if (tempHpStatus != null)
			{
				// 数値文字を赤色表記
				correctionColor = new Color(255, 0, 0, DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value);

				// 訂正後のパラメータ値から現在の振り分けステータスを返却
				int allocatedParam = DRData.DRDataManager.Instance.TableManager.GetAllocatedParam(this.PlayerUnitInstanceData.HPWithGrown, tempHpStatus);
				// 最終振り分けステータス-(基礎パラメータ+各ステータス育成値)
				int grownStatus = allocatedParam - this.PlayerUnitInstanceData.HPWithGrown;

				// NOTE：振り分けステータスには基礎ステータスを含まない
				DRCommonUIUtility.SettingCorrectionParameters(
				   this.RefEquipmentParameterData.HpLabel, grownStatus, borderValue, correctionColor, true, false, false, true);
				// The main column keeps the base-plus-growth value and the bonus column shows only
				// the allocated extra. Example: 1250 allocated over 1000 grown gives 250.
				this.RefUnitParameterData.HpLabel.text = this.PlayerUnitInstanceData.HPWithGrown.ToString();
			}
			else
			{
				// With no status-point row for this doping count, the bonus column shows 0 in the
				// default colour.
				DRCommonUIUtility.SettingCorrectionParameters(
					this.RefEquipmentParameterData.HpLabel, 0, borderValue, DefaultLabelColor, true, false, false, true);
				this.RefUnitParameterData.HpLabel.text = this.PlayerUnitInstanceData.HPWithGrown.ToString();
			}

			// Attack and recovery repeat the HP steps, each looking up its row by its own doping
			// count.
			DRData.DRDataStatusPoint tempAttackStatus = DRData.DRDataManager.Instance.TableManager.GetStatusPoint(
				DRData.DRDataStatusPoint.EKind.Attack, this.PlayerUnitInstanceData.DopingNumAttack);

			// ステータスポイントを加味した攻撃力
			if (tempAttackStatus != null)
			{
				// 数値文字を赤色表記
				correctionColor = new Color(255, 0, 0, DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value);

				// 訂正後のパラメータ値から現在の振り分けステータスを返却
				int allocatedParam = DRData.DRDataManager.Instance.TableManager.GetAllocatedParam(this.PlayerUnitInstanceData.AttackWithGrown, tempAttackStatus);
				// 最終振り分けステータス-(基礎パラメータ+各ステータス育成値)
				int grownStatus = allocatedParam - this.PlayerUnitInstanceData.AttackWithGrown;

				// プラス値
				DRCommonUIUtility.SettingCorrectionParameters(
				 this.RefEquipmentParameterData.AttackPowerLabel, grownStatus, borderValue, correctionColor, true, false, false, true);
				this.RefUnitParameterData.AttackPowerLabel.text = this.PlayerUnitInstanceData.AttackWithGrown.ToString();
			}
			else
			{
				DRCommonUIUtility.SettingCorrectionParameters(
				 this.RefEquipmentParameterData.AttackPowerLabel, 0, borderValue, DefaultLabelColor, true, false, false, true);
				this.RefUnitParameterData.AttackPowerLabel.text = this.PlayerUnitInstanceData.AttackWithGrown.ToString();
			}


			DRData.DRDataStatusPoint tempRecoveryStatus = DRData.DRDataManager.Instance.TableManager.GetStatusPoint(
				DRData.DRDataStatusPoint.EKind.Recovery, this.PlayerUnitInstanceData.DopingNumRecovery);

			// ステータスポイントを加味した回復力
			if (tempRecoveryStatus != null)
			{
				// 数値文字を赤色表記
				correctionColor = new Color(255, 0, 0, DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value);

				// 訂正後のパラメータ値から現在の振り分けステータスを返却
				int allocatedParam = DRData.DRDataManager.Instance.TableManager.GetAllocatedParam(this.PlayerUnitInstanceData.RecoveryWithGrown, tempRecoveryStatus);
				// 最終振り分けステータス-(基礎パラメータ+各ステータス育成値)
				int grownStatus = allocatedParam - this.PlayerUnitInstanceData.RecoveryWithGrown;

				// プラス値
				DRCommonUIUtility.SettingCorrectionParameters(
				 this.RefEquipmentParameterData.RecoveryLabel, grownStatus, borderValue, correctionColor, true, false, false, true);
				this.RefUnitParameterData.RecoveryLabel.text = this.PlayerUnitInstanceData.RecoveryWithGrown.ToString();
			}
			else
			{
				DRCommonUIUtility.SettingCorrectionParameters(
				 this.RefEquipmentParameterData.RecoveryLabel, 0, borderValue, DefaultLabelColor, true, false, false, true);
				this.RefUnitParameterData.RecoveryLabel.text = this.PlayerUnitInstanceData.RecoveryWithGrown.ToString();
			}

			// コストを表示
			this.RefCostLabel.text = this.PlayerUnitInstanceData.Cost.ToString();
		}
    }
}
