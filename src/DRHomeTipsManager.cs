/*
 * Drives the home navigator's tip balloon, which is a label faded in and out by one TweenAlpha,
 * plus a navigator icon that shakes with a sound. OnStartScene hides the balloon, resets state and
 * picks the icon by team, and OnFinishScene cancels pending work. OnNaviIconClick and ShowMessage
 * choose a TipsType and call SettingTipsWindow, which toggles the balloon open or closed and fills
 * the label for that type. IsTweenPlaying blocks toggles until the fade's FinishedTipsTweenAlpha
 * callback runs, and Update closes an open balloon after TipsDrawTime seconds by calling
 * OnNaviIconClick.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホームのTips画面
/// </summary>
public class DRHomeTipsManager : MonoBehaviour
{
	public enum TipsTypeID
	{
		Advice = 0,				// 「おクマさんアドバイス」
		PresentNotice,			// プレゼント通知
		ReturnedPartyNotice,	// 帰還通知
		RemainingDailyMissionQuests,	// デイリーミッションの残数表示
		FreeMessage,			//　表示時に都度指定するメッセージ
	}

	public GameObject RefNaviIconObj;
	public UILabel RefTipsLabel;
	public TweenAlpha RefTipsTweenAlpha;
	public GameObject NaviIcon;
	public UISprite NaviIcon2;
	public UISprite NaviIcon3;

	public GameObject RefShadow;
	/// <summary>
	/// Set once the remaining daily mission count has been shown, so later taps go to advice;
	/// OnStartScene clears it.
	/// </summary>
	private bool _talkedRemainingDailyMissionQuests;

	private TipsTypeID TipsType = TipsTypeID.Advice;

	private string _message = string.Empty;

	public float TipsDrawTime = 10.0f;

	private bool IsActiveTipsWindow = false;
	private bool IsTweenPlaying = false;
	private int NowTipsID = 0;
	private float TipsTimerCount = 0;
	private int ReturnedPartyNum = 0;
	private int StaminaRecoveryItemNum = 0;

	void Update()
	{
		// Stops a pending shake while the screen fades out.
		if (DRFadeUtility.CheckFadeOutStarted())
		{	// フェード中にヒンとを止める。
			if (IsInvoking("OnShakeNaviIcon"))
				CancelInvoke("OnShakeNaviIcon");
		}

		if(!IsActiveTipsWindow)
			return;

		// メッセージの表示時間をチェック
		if(TipsTimerCount >= TipsDrawTime)
		{
			OnNaviIconClick();
		}
		else
		{
			TipsTimerCount += Time.deltaTime;
		}
	}

	public void OnStartScene()
	{
		// ウィンドウを非表示にしておく
		TweenTipsWindowAlpha( 0.0f, 0.0f, this.gameObject, null );

		// 状態の初期化
		TipsType = TipsTypeID.Advice;
		RefTipsTweenAlpha.value = 0.0f;
		IsActiveTipsWindow = false;
		IsTweenPlaying = false;

		if (IsInvoking("TipsWindowWaitEnd"))
			CancelInvoke("TipsWindowWaitEnd");
		if (IsInvoking("OnShakeNaviIcon"))
			CancelInvoke("OnShakeNaviIcon");

		// ナビゲーターのアイコンを揺らす
		Invoke("OnShakeNaviIcon", 0.7f);


		_talkedRemainingDailyMissionQuests = false;


		// ナビゲーターのアイコンの表示切り替え
		NaviIcon.SetActive(false);
		NaviIcon2.gameObject.SetActive(false);
		NaviIcon3.gameObject.SetActive(false);

		// White and Red teams get a capped icon sprite; any other team uses NaviIcon3 when the
		// layout parameters ask for a changed home background, and NaviIcon otherwise.
		switch (DRTemporaryGameData.User.TeamId)
		{
			case (int)DRDataConstant.Team.White:
				NaviIcon2.gameObject.SetActive(true);
				NaviIcon2.spriteName = "Home_Navi_WhiteCap";
				break;

			case (int)DRDataConstant.Team.Red:
				NaviIcon2.gameObject.SetActive(true);
				NaviIcon2.spriteName = "Home_Navi_RedCap";
				break;

			default:
				if (IsHomeGackgroundChange())
				{
					NaviIcon3.gameObject.SetActive(true);
				}
				else
				{
					NaviIcon.SetActive(true);
				}
				break;
		}
	}

	private bool IsHomeGackgroundChange()
	{
		// Without loaded parameters the normal icon is kept.
		if (DRData.DRDataManager.Instance.ParameterManager == null)
		{
			return false;
		}

		return DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsHomeBgChange();
	}


	public void OnFinishScene()
	{
		RefTipsTweenAlpha.value = 0.0f;
		IsActiveTipsWindow = false;
		IsTweenPlaying = false;
		if (IsInvoking("TipsWindowWaitEnd"))
			CancelInvoke("TipsWindowWaitEnd");
		if (IsInvoking("OnShakeNaviIcon"))
			CancelInvoke("OnShakeNaviIcon");
	}

	public void ShowMessage( string message )
	{
		TipsType = TipsTypeID.FreeMessage;
		_message = message;
		SettingTipsWindow();
		Invoke( "OnShakeNaviIcon", 0.4f );
	}

	/// <summary>
	/// UIの表示・非表示を指定する
	/// </summary>
	/// <param name='enabled'>
	/// 表示させる場合はTrue、非表示の場合はfalse
	/// </param>
	public void SetView(bool enabled)
	{
		this.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// NAVIAのボタンコールバック
	/// </summary>
	public void OnNaviIconClick()
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		// The first tap after scene start shows the remaining daily mission count if any remain;
		// after that, or when none remain, taps toggle a random advice tip.
		if (!_talkedRemainingDailyMissionQuests && this.TalkRemainingDailyMissionQuests())
		{
			_talkedRemainingDailyMissionQuests = true;
			return;
		}

		TipsType = TipsTypeID.Advice;

		SettingTipsWindow();
	}

	public void OnShakeNaviIcon()
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		TweenRotation tween = RefNaviIconObj.GetComponent<TweenRotation>();
		

		// Restarts the rotation from its first frame so that repeated shakes play in full.
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.Play(true);

		// The sound follows the state at the time of the shake: opening plays the show sound and
		// closing plays the hide sound, and each stops the other first.
		if(IsActiveTipsWindow)
		{
			SysGame.Sound.StopSE("SE_Cmn_Hide_Tips", SysSound.FadeTimeType.None);
			SysGame.Sound.PlaySE("SE_Cmn_Show_Tips", null);
		}
		else
		{
			SysGame.Sound.StopSE("SE_Cmn_Show_Tips", SysSound.FadeTimeType.None);
			SysGame.Sound.PlaySE("SE_Cmn_Hide_Tips", null);
		}
	}

	/// <summary>
	/// ヒントの表示・非表示設定
	/// </summary>
	private void SettingTipsWindow()
	{
		// A toggle requested during a fade is dropped rather than queued.
		if(IsTweenPlaying)
			return;

		// Resets the display timer that Update counts against TipsDrawTime.
		TipsTimerCount = 0.0f;
		if(IsActiveTipsWindow)
		{
			// ヒントを「閉じる」
			TweenTipsWindowAlpha( 1.0f, 0.0f, this.gameObject, "FinishedTipsTweenAlpha");
			IsActiveTipsWindow = false;
			IsTweenPlaying = true;
		}
		else
		{
			IsActiveTipsWindow = true;
			IsTweenPlaying = true;
			// Starts from transparent so the opening fade does not jump from an earlier alpha.
			RefTipsTweenAlpha.value = 0.0f;

			switch(TipsType)
			{
			case TipsTypeID.Advice:	// くまさんアドバイス
				{
					// おクマさんのアドバイスのLabelに反映
					List<DRData.DRDataKumaTip> kumaTipList = new List<DRData.DRDataKumaTip>( DRData.DRDataManager.Instance.MiscManager.KumaTipsDict.Values );
					if(kumaTipList.Count > 0)
					{
						// Random.Range with integer arguments excludes the maximum, so this is
						// always a valid index into the list.
						NowTipsID = Random.Range(0, kumaTipList.Count);
						// Literal backslash-n sequences in the data become line breaks, and the
						// text is wrapped in NGUI color markup.
						RefTipsLabel.text = "[c][510000]" + kumaTipList[NowTipsID].Description.Replace("\\n", "\n") + "[-][/c]";
					}
				}
				break;
			case TipsTypeID.PresentNotice:	// プレゼント通知
				RefTipsLabel.text = string.Format(Localization.Get("Tips_Message_StaminaRecovery"), StaminaRecoveryItemNum.ToString());
				break;

			case TipsTypeID.ReturnedPartyNotice:	// 帰還通知
				RefTipsLabel.text = string.Format(Localization.Get("Tips_Message_ReturnedParty"), ReturnedPartyNum.ToString());
				break;
			
			case TipsTypeID.RemainingDailyMissionQuests:	// デイリーミッションの残数表示
				int remainingCount = (DRMissionStatusChecker.GetRemainingDailyMissionQuestCount());
				RefTipsLabel.text = string.Format(Localization.Get("Tips_Message_RemainingDailyMissionQuests"), remainingCount.ToString());
				break;

			case TipsTypeID.FreeMessage:
				RefTipsLabel.text = _message;	
				break;
			}

			// ヒントを「開く」
			TweenTipsWindowAlpha( 0.0f, 1.0f, this.gameObject, "FinishedTipsTweenAlpha");
		}
	}

	private void TweenTipsWindowAlpha(float fromValue, float toValue, GameObject eventRecieverObj, string functionName)
	{
		// The delay depends on TipsType at call time: advice fades immediately, while every other
		// type waits 0.7 seconds, including when closing after a notice.
		RefTipsTweenAlpha.delay = ( TipsType == TipsTypeID.Advice ) ? 0.0f : 0.7f;
		RefTipsTweenAlpha.from = fromValue;
		RefTipsTweenAlpha.to = toValue;
		RefTipsTweenAlpha.eventReceiver = eventRecieverObj;
		// When the fade ends, it calls FinishedTipsTweenAlpha by name on the receiver, which
		// clears IsTweenPlaying and allows the next toggle.
		RefTipsTweenAlpha.callWhenFinished = functionName;
		RefTipsTweenAlpha.ResetToBeginning();
		RefTipsTweenAlpha.enabled = true;
		RefTipsTweenAlpha.Play(true);
	}

	private void FinishedTipsTweenAlpha()
	{
		IsTweenPlaying = false;
	}

	private bool TalkReturnedParty()
	{
		// 返ってきたパーティの数を取得する
		List<DRData.DRDataParty> playerPartyList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
	
		ReturnedPartyNum = 0;
		for(int i = 0; i < playerPartyList.Count; i++)
		{
			if(!playerPartyList[i].SortieStatus.HasValue)
				continue;
			if(!DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, playerPartyList[i].FeedbackScheduledTime.Value))
				continue;

			ReturnedPartyNum ++;
		}
		if(ReturnedPartyNum <= 0)
			return false;
		
		TipsType = TipsTypeID.ReturnedPartyNotice;

		SettingTipsWindow();
		Invoke("OnShakeNaviIcon", 0.7f);

		return true;
	}

	private bool TalkPresentBoxYell()
	{
		// 受け取っていないプレゼントの数を取得する
		StaminaRecoveryItemNum = DRTemporaryGameData.Network.YellCount;

		if(StaminaRecoveryItemNum <= 0)
			return false;

		TipsType = TipsTypeID.PresentNotice;

		SettingTipsWindow();
		Invoke("OnShakeNaviIcon", 0.7f);

		return true;
	}

	/// <summary>
	/// デイリーミッションの残数表示
	/// </summary>
	/// <returns>表示すべき残数が存在した場合はTrue</returns>
	private bool TalkRemainingDailyMissionQuests()
	{
		// Returns false without touching the balloon when no daily mission quests remain, which
		// lets OnNaviIconClick fall back to advice.
		int count = DRMissionStatusChecker.GetRemainingDailyMissionQuestCount();

		if (count <= 0)
		{
			return false;
		}

		this.TipsType = TipsTypeID.RemainingDailyMissionQuests;
		this.SettingTipsWindow();
		this.Invoke("OnShakeNaviIcon", 0.7f);

		return true;
	}

}
