/*
 * Shows the main synthesis button group with a scale-in tween each time this object is enabled,
 * and scales it out when the close button is pressed. One TweenScale serves both directions. Its
 * finish callback goes to this object's EnableCloseButton after opening and to the manager's
 * CloseUnitSyntheticButtons after closing. The close button's UIButtonMessage is disabled when
 * pressed and re-enabled only after the next open tween ends, so repeated taps cannot start a
 * second close. Once the tutorial is finished, an active composition event also gets its icon and
 * remaining-time label set on enable.
 */
using UnityEngine;

/// <summary>
/// メインの合成ボタン群管理スクリプト
/// </summary>
public class DRSyntheticButtonsWindow : MonoBehaviour 
{
	#region プロパティ

	/// <summary>
	/// 自身の管理の元
	/// </summary>
	public DRFormationTopUIManager Manager = null;

	/// <summary>
	/// メインのボタン群オブジェクト
	/// </summary>
	public GameObject RefButtonsObj = null;

	/// <summary>
	/// 閉じるボタンオブジェクト
	/// </summary>
	public GameObject RefCloseButtonObj = null;

	/// <summary>
	/// 合成イベント表示オブジェクト
	/// </summary>
	public GameObject RefSyntheticEventObj = null;

	/// <summary>
	/// 進化時残り時間ラベル
	/// </summary>
	public UILabel RefSyntheticEventCountDownLabel = null;

	/// <summary>
	/// 進化時スプライト
	/// </summary>
	public UISprite RefSyntheticEventSprite = null;

	/// <summary>
	/// ボタン群オブジェクトTweenScale
	/// </summary>
	private TweenScale ButtonObjTweenScale = null;

	#endregion

	#region 関数

	#region Unity関数

	/// <summary>
	/// 開始時処理
	/// </summary>
	private void Start () 
	{
		// OnEnable runs before Start on first activation and fetches the tween itself when this is
		// still null.
		ButtonObjTweenScale = RefButtonsObj.GetComponent< TweenScale >();
	}

	/// <summary>
	/// 有効時処理
	/// </summary>
	private void OnEnable()
	{
		// ボタン群オブジェクトを有効に
		RefButtonsObj.SetActive( true );

		// TweenScale未取得だったら、取得
		if ( ButtonObjTweenScale == null )
		{
			ButtonObjTweenScale = RefButtonsObj.GetComponent< TweenScale >() ;
		}

		// TweenScale関係プロパティ設定
		ButtonObjTweenScale.from = new Vector3( 0.1f, 0.1f,0.1f );
		// Opening grows the buttons from 0.1 to full scale.
		ButtonObjTweenScale.to = new Vector3( 1.0f, 1.0f, 1.0f );
		ButtonObjTweenScale.eventReceiver = gameObject;
		// The callback is found by method name, so renaming EnableCloseButton stops the close
		// button from coming back.
		ButtonObjTweenScale.callWhenFinished = "EnableCloseButton";

		// TweenScale開始
		ButtonObjTweenScale.ResetToBeginning();
		// ResetToBeginning before Play makes every enable replay from the small scale.
		ButtonObjTweenScale.enabled = true;
		ButtonObjTweenScale.Play( true );

		// 合成イベントが進行中だったらアイコン部分有効化
		if( DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent != null &&
		    DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial )
		{
			// Shown before the switch; the None type hides it again.
			RefSyntheticEventObj.SetActive( true );

			switch ( DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType )
			{
			case DRData.ECompositionEventType.None:
				RefSyntheticEventObj.SetActive( false );
				break;
				
			case DRData.ECompositionEventType.SkillLevel:
				// スプライトのセット
				RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
				RefSyntheticEventSprite.MakePixelPerfect();
					
				// ラベル色のセット
				RefSyntheticEventCountDownLabel.color = new Color( 0.0f, 0.156862745098039f, 255.0f / 255.0f, 1.0f );
				break;
				
			case DRData.ECompositionEventType.Experience:
				// スプライトのセット
				RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
				RefSyntheticEventSprite.MakePixelPerfect();
					
				// ラベル色のセット
				RefSyntheticEventCountDownLabel.color = new Color( 255.0f / 255.0f, 66.0f / 255.0f, 0.0f, 1.0f );
				break;
			}

			// 残り時間の取得
			System.TimeSpan TimeRange = ( DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate - DRServerTime.Time );

			// 残り時間のラベルセット
			if ( TimeRange.Days > 0 )
			{
				// Picks the largest non-zero unit: 1 day 5 hours shows days "1", 0 days 3 hours
				// shows hours "3", and anything under an hour shows minutes.
				RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeDay" ), TimeRange.Days.ToString());
			}
			else if ( TimeRange.Hours > 0 )
			{
				RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeHour" ), TimeRange.Hours.ToString());
			}
			else
			{
				RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeMinute" ), TimeRange.Minutes.ToString());
			}
		}
		else
		{
			// そうでなければ、イベント部を非表示に
			RefSyntheticEventObj.SetActive( false );
		}
	}

	#endregion

	#region オリジナル関数

	/// <summary>
	/// 閉じるボタンを押したら
	/// </summary>
	public void OnCloseButton()
	{
		// 今のボタンを無効に
		RefCloseButtonObj.GetComponent< UIButtonMessage >().enabled = false;

		// TweenScale関係プロパティ設定
		ButtonObjTweenScale.from = new Vector3( 1.0f, 1.0f, 1.0f );
		// Closing shrinks the buttons from full scale to 0.1.
		ButtonObjTweenScale.to = new Vector3( 0.1f, 0.1f,0.1f );
		// On finish the manager's object, not this one, receives CloseUnitSyntheticButtons.
		ButtonObjTweenScale.eventReceiver = Manager.gameObject;
		ButtonObjTweenScale.callWhenFinished = "CloseUnitSyntheticButtons";

		// TweenScale開始
		ButtonObjTweenScale.ResetToBeginning();
		ButtonObjTweenScale.enabled = true;
		ButtonObjTweenScale.Play( true );
	}

	/// <summary>
	/// 閉じるボタンを有効に
	/// </summary>
	private void EnableCloseButton()
	{
		// Called by name when the open tween finishes, which re-enables the close button.
		RefCloseButtonObj.GetComponent< UIButtonMessage >().enabled = true;
	}

	#endregion

	#endregion
}
