/*
 * Extends the quest group cell for special quests, filling it when SetQuestGroupData receives a
 * group. It shows special points, a time attack and time limit label, a ranking button, collabo,
 * strong and beginner icons, and a category. It then starts a repeating check that enables or
 * greys out the cell depending on whether the group is available at server time. IsInitialized and
 * the repeating invoke are armed together by SetQuestGroupData and cleared together by OnDisable
 * and OnFinishScene. The special point reward popup is instantiated from a prefab only when its
 * button is clicked.
 */
using System;
using System.Text;
using UnityEngine;
using DRData;

public class DRSpecialQuestGroupDataWindow : DRQuestGroupDataWindow
{
	//	スペシャルポイント
	public GameObject RefSpecialPointObj;
	public UILabel RefSpecialPointLabel;
	//	クエスト詳細のボタン
	public GameObject RefSpecialEventDetailButtonObj;
	//	押せなくする用のボタン
	public UIButton RefQuestUIButton;
	public UIButton RefDetailUIButton;
	public GameObject RefSpecialPointRewardPopUpObj;
	public GameObject RefSpecialPointCheckIcon;
	public GameObject RefTimeQuestObj;
	public UILabel RefTimeQuestLabel;
	public UISprite RefTimeQuestBackgroundSprite;
	public GameObject RefTimeAttackRankingButtonObj;
	public GameObject RefCollaboIcon;
	public GameObject RefStrongIcon;
	public GameObject RefBeginnerIcon;
	public GameObject RefSpecialCategory;
	public UILabel RefSpecialCategoryLabel;

	DateTime? LimitDateTime;

	/// <summary>
	/// Gate for CheckTimeConditionData, so a repeating call that is still pending after teardown
	/// does nothing.
	/// </summary>
	bool IsInitialized = false;

	/// <summary>
	/// Disabling tears down the same way a scene finish does, so after re-enabling, the periodic
	/// check only restarts when SetQuestGroupData is called again.
	/// </summary>
	override protected void OnDisable()
	{
		base.OnFinishScene();
		this.IsInitialized = false;

		if (this.IsInvoking("CheckTimeConditionData"))
		{
			this.CancelInvoke("CheckTimeConditionData");
		}
	}
	
	override protected void OnFinishScene()
	{
		base.OnFinishScene();
		this.IsInitialized = false;

		if (this.IsInvoking("CheckTimeConditionData"))
		{
			this.CancelInvoke("CheckTimeConditionData");
		}
	}

	public void OnDetaildButtonPressed()
	{
		DRWebViewSceneController.OpenWebViewScene(this.QuestGroupData.SpecialWebViewURL, Localization.Get("Event_Information"), true);
	}
	
	override public void SetQuestGroupData(DRDataQuestGroup inQuestGroupData)
	{
		base.SetQuestGroupData(inQuestGroupData);
	
		// The hints button sits at x -30 when the detail button is visible and at x -115
		// otherwise, and it is moved only if it is already active.
		this.RefSpecialEventDetailButtonObj.SetActive(!String.IsNullOrEmpty(this.QuestGroupData.SpecialWebViewURL));
		if (this.RefHintsAndTipsButtonObj.activeSelf)
		{
			this.RefHintsAndTipsButtonObj.transform.localPosition = this.RefSpecialEventDetailButtonObj.activeSelf ? new Vector3(-30f, 37f, 0.0f) : new Vector3(-115f, 37f, 0.0f);
		}
		this.SettingSpecialPointRewardData();

		// A quest counts only if its status is not Unavailable; the limit flag below uses the same
		// filter with TimeLimit having a value.
		bool _is_exist_time_attack = this.QuestGroupData.QuestList.Count > 0 && this.QuestGroupData.QuestList.Find(data => { return data.Status != DRData.EQuestStatus.Unavailable && true == data.TimeAttack; }) != null;
		bool _is_exist_time_limit = this.QuestGroupData.QuestList.Count > 0 && this.QuestGroupData.QuestList.Find(data => { return data.Status != DRData.EQuestStatus.Unavailable && true == data.TimeLimit.HasValue; }) != null;
		// The time object stays hidden here; only its text and background width are prepared.
		this.RefTimeQuestObj.SetActive(false);
		this.RefTimeAttackRankingButtonObj.SetActive(_is_exist_time_attack && !string.IsNullOrEmpty(this.QuestGroupData.TimeAttackRankingURL));
		string _time_attack_text = _is_exist_time_attack ? Localization.Get("QuestData_TimeAttack") : string.Empty;
		string _time_limit_text = _is_exist_time_limit ? Localization.Get("QuestData_TimeLimit") : string.Empty;
		// The separator appears only when both texts exist: both give "attack / limit", one gives
		// that text alone, and none gives an empty label.
		string _time_text_connect_string = !string.IsNullOrEmpty(_time_attack_text) && !string.IsNullOrEmpty(_time_limit_text) ? " / " : string.Empty;
		StringBuilder _sb = new StringBuilder();
		_sb.Append(_time_attack_text);
		_sb.Append(_time_text_connect_string);
		_sb.Append(_time_limit_text);
		this.RefTimeQuestLabel.text = _sb.ToString();
		// The background is 40 units wider than the label, which leaves 20 on each side.
		this.RefTimeQuestBackgroundSprite.width = this.RefTimeQuestLabel.width + 40;

		// The flag must be set before the first immediate check, which would otherwise return
		// early.
		this.IsInitialized = true;
		this.CheckTimeConditionData();
		this.SetCollaboIcon();
		this.SetStrongIcon();
		this.SetBeginnerIcon();
		this.SetSpecialCategory();
		// The check repeats every 3 s after a 1.5 s delay, and the IsInvoking guard keeps repeated
		// SetQuestGroupData calls from stacking extra repeats.
		if (!this.IsInvoking("CheckTimeConditionData"))
		{
			this.InvokeRepeating("CheckTimeConditionData", 1.5f, 3.0f);
		}
	}

	public void OnSpecialPointRewardConditionButtonClick()
	{
		this.CreateSpecialPointRewardPopUp();
	}

	public void OnTimeAttackRankingButtonClick()
	{
		DRWebViewSceneController.OpenWebViewScene(this.QuestGroupData.TimeAttackRankingURL, Localization.Get("Common_Ranking"), true);
	}

	/// <summary>
	/// Without a time condition set, this only re-enables a disabled cell once the group becomes
	/// available and never disables it. With one, it sets the enabled state to the availability on
	/// every run and shows the limit text while the group is unavailable.
	/// </summary>
	void CheckTimeConditionData()
	{
		if (!this.IsInitialized)
		{
			return;
		}
		if (this.QuestGroupData == null)
		{
			return;
		}
		bool _is_avalable = this.QuestGroupData.IsAvailable(DRServerTime.Time);
		if (this.QuestGroupData.TimeConditionGroupSet == null)
		{
			if (_is_avalable && !this.RefQuestUIButton.isEnabled)
			{
				this.SetCellButtonEnable(true);
			}
			return;
		}
		if(!_is_avalable)
		{
			this.RefLimitTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
		}
		this.SetCellButtonEnable(_is_avalable);
	}
	
	void SetCollaboIcon()
	{
		if (this.RefCollaboIcon == null)
		{
			return;
		}

		bool _is_display_collabo_icon = this.QuestGroupData.Collabo;
		this.RefCollaboIcon.SetActive(_is_display_collabo_icon);

		UISprite _collabo_sprite = this.RefCollaboIcon.transform.Find("Image").GetComponent<UISprite>();
		Vector3 _new_icon_pos = this.RefStateIconObj.localPosition;
		// When the collabo icon is shown, x is collabo x plus half its width plus half the state
		// icon width, so the icons sit edge to edge (collabo x 10, width 40, state width 60 gives
		// 60); otherwise x resets to -86.
		_new_icon_pos.x = _is_display_collabo_icon ? this.RefCollaboIcon.transform.localPosition.x + (_collabo_sprite.width / 2) + (this.GetCurrentStateIconWidth() / 2) : -86.0f;
		this.RefStateIconObj.localPosition = _new_icon_pos;
	}
	
	/// <summary>
	/// Returns the width of the first active child found that is not named "StateIcon", or 0 when
	/// none is found.
	/// </summary>
	int GetCurrentStateIconWidth()
	{
		Transform[] _childs = this.RefStateIconObj.GetComponentsInChildren<Transform>();

		UISprite _icon_sprite = null;
		for (int _i = 0; _i < _childs.Length; ++_i)
		{
			Transform _child = _childs[_i];
			if (_child.name != "StateIcon" && _child.gameObject.activeSelf)
			{
				_icon_sprite = _child.GetComponent<UISprite>();
				break;
			}
		}

		return _icon_sprite == null ? 0 : _icon_sprite.width;
	}

	void SetStrongIcon()
	{
		if (this.RefStrongIcon == null)
		{
			return;
		}

		this.RefStrongIcon.SetActive(this.QuestGroupData.Strong);
	}

	void SetBeginnerIcon()
	{
		if (this.RefBeginnerIcon == null)
		{
			return;
		}

		this.RefBeginnerIcon.SetActive(this.QuestGroupData.Beginner);
	}

	void SetSpecialCategory()
	{
		if (this.RefSpecialCategory != null)
		{
			// The category is shown whenever the string is non-null, even if it is empty.
			this.RefSpecialCategory.SetActive(this.QuestGroupData.SpecialCategory != null);
		}
		if (this.RefSpecialCategoryLabel != null)
		{
			this.RefSpecialCategoryLabel.text = this.QuestGroupData.SpecialCategory;
		}
	}

	void SetCellButtonEnable(bool isEnable)
	{
		RefQuestUIButton.isEnabled = isEnable;
		RefDetailUIButton.isEnabled = isEnable;
		// A disabled cell dims its icons to half brightness while keeping full alpha.
		RefAreaIconSprite.color = isEnable ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
		RefAreaIconTexture.color = isEnable ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
	}
	
	void SettingSpecialPointRewardData()
	{
		if (this.QuestGroupData.SpecialPointTable != null) //If SpecialPoint can be received.
		{
			this.RefSpecialPointObj.SetActive(true);

			// The displayed number is what CheckValueCountStop returns for the SpecialPoint type,
			// not the raw CurrentPoints.
			long point = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.SpecialPoint, this.QuestGroupData.SpecialPointTable.CurrentPoints);
			this.RefSpecialPointLabel.text = System.String.Format(Localization.Get("SpecialQuest_SpecialPoint"), point.ToString());

			if (this.RefSpecialPointCheckIcon != null)
			{
				this.RefSpecialPointCheckIcon.SetActive(this.QuestGroupData.SpecialPointTable.IsComplete);
			}
		}
		else
		{
			this.RefSpecialPointObj.SetActive(false);
			if (this.RefSpecialPointCheckIcon != null)
			{
				this.RefSpecialPointCheckIcon.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Creates the popup as a child of this cell at game priority with a dark fade, placed at the
	/// origin without centering. The group data is handed over before the popup is added.
	/// </summary>
	void CreateSpecialPointRewardPopUp()
	{
		if (this.RefSpecialPointRewardPopUpObj == null)
		{
			return;
		}
	
		GameObject _new_object = DRUtility.Instantiate(RefSpecialPointRewardPopUpObj, this.gameObject.transform);

		DRPopUpOriginalBox.Settings _settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		_settings.Panel = _new_object.GetComponent<UIPanel>();
		_settings.CenterPanel = false;
		_settings.Location = new Vector2(0.0f, 0.0f);
		_settings.UseDarkFade = true;
		_settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		
		DRSpecialPointRewardConditionPopUp _popup = _new_object.GetComponent<DRSpecialPointRewardConditionPopUp>();
		_popup.Settings = _settings;
		_popup.SettingSpecialPointReward(this.QuestGroupData);
		DRPopUpUtility.Add(_settings);
	}

}
