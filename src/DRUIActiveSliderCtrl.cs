/*
 * Keeps the active-slider HUD under the active player. This happens each LateUpdate unless
 * ManualUpdateSlider leaves it to callers of UpdateSlider. After the tutorial, the hand hint shows
 * only while the player is not inputting, and its tween replays whenever input stops. SetBindMode
 * greys out the slider, hand and arrow and places the ban icon over the player, or restores their
 * normal colours.
 */
using UnityEngine;

/// <summary>
/// アクティブスライダーに関するHUDのチュートリアル制御処理
/// </summary>
[RequireComponent( typeof( UISprite ) )]
public class DRUIActiveSliderCtrl : MonoBehaviour
{
	public GameObject	RefUIActiveSliderIcon;		// アクティブスライダーアイコンオブジェクト参照
	public GameObject	RefUIHandIcon;				// 手アイコンオブジェクト参照
	public GameObject	RefUIArrow;					// 矢印アイコンオブジェクト参照
	public GameObject	RefUIActiveSliderRoot;		// アクティブスライダー関連のUIの参照（全てコレを包括して動く）
	public GameObject	RefUIBan;					// バインド制限アイコンオブジェクト参照

	public bool			ManualUpdateSlider;

	private Vector3		SpriteLocalPos;				// アイコン用スプライトのローカル座標

	private TweenPosition	HandTween;				// 手アイコンのTweenPositionの参照
	private bool			IsInputting;			// プレイヤーがタップで飛ばしている最中か否か


	/// <summary>
	/// アクティブスライダー関連のUIの参照を表示しているかどうかの設定
	/// </summary>
	public void Show(bool isEnable)
	{
		// Skips SetActive when the state already matches.
		if (RefUIActiveSliderRoot.activeSelf == isEnable) return;
		RefUIActiveSliderRoot.SetActive(isEnable);
	}

	public bool IsShow()
	{
		return RefUIActiveSliderRoot.activeSelf;
	}
	/// <summary>
	/// 起動処理
	/// </summary>
	private void Awake()
	{
		// 座標記憶
		SpriteLocalPos = RefUIActiveSliderIcon.transform.localPosition;
		
		// During the tutorial HandTween stays null, so the tween calls in UpdateSlider are skipped
		// for this object's lifetime.
		if ( !DRTutorialUtility.IsEndAllTutorial() )
		{
			// チュートリアル中は手アイコンを非表示にして停止処理を返す
			SetActiveHandIcon( false );
			return;
		}
		
		// 手アイコンを参照
		HandTween = RefUIHandIcon.GetComponentInChildren<TweenPosition>();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void LateUpdate()
	{
		if(ManualUpdateSlider == false)
		{
			UpdateSlider();
		}
	}

	/// <summary>
	/// アクティブスライダーの更新
	/// </summary>
	public void UpdateSlider()
	{
		if ( DRPlayerManager.Inst == null || DREnemyManager.Inst == null )
		{
			return;
		}

		// アクティブスライダーを対象のプレイヤーに表示
		if ( DRPlayerManager.Inst.ActivePlayerCtrl )
		{
			Vector3 playerPosition	= DRPlayerManager.Inst.ActivePlayerCtrl.transform.position;
			Vector3 screenPosition	= DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, playerPosition );
			// Takes only the screen x of the player; y and z keep their saved values.
			Vector3 screenPos		= new Vector3( screenPosition.x, SpriteLocalPos.y, SpriteLocalPos.z );
			RefUIActiveSliderIcon.transform.localPosition	= screenPos;
			RefUIHandIcon.transform.localPosition			= screenPos;
		}

		if ( !DRTutorialUtility.IsEndAllTutorial() )
		{
			// チュートリアル中は以降の処理を行わない
			return;
		}

		// 時間がポーズ状態なら手アイコンを非表示にして停止処理
		if( DRTime.Paused )
		{
			SetActiveHandIcon( false );
			return;
		}

		// プレイヤーが画面をタップして弾を飛ばしているかどうか
		bool isInputting = DRUtility.IsPlayerInputting();
		// Acts only on change. When input stops, the hand is shown, its tween is reset and played
		// forward; when input starts, the hand is hidden and the tween plays in reverse.
		if ( IsInputting != isInputting )
		{
			SetActiveHandIcon( !isInputting );
			
			if ( HandTween != null )
			{
				if ( !isInputting )
				{
					// 手アニメーションを最初から再生する
					HandTween.ResetToBeginning();
				}
				HandTween.Play( !isInputting );
			}
		}
		IsInputting = isInputting;
	}

	/// <summary>
	/// 手アイコンのオン/オフを切り替えるメソッド
	/// </summary>
	private void SetActiveHandIcon( bool isActive )
	{
		if ( RefUIHandIcon.activeSelf != isActive )
		{
			RefUIHandIcon.SetActive( isActive );
		}
	}
	
	public void SetBindMode( bool enable )
	{
		if(enable)
		{
			// With no active player, nothing changes, not even the colours.
			if(DRPlayerManager.Inst.ActivePlayerCtrl == null)
			{
				return;
			}
			
			Vector3 playerPosition	= DRPlayerManager.Inst.ActivePlayerCtrl.transform.position;
			Vector3 screenPosition	= DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, playerPosition );
			
			RefUIBan.SetActive(true);
			// The ban icon sits at the player's screen x and at a fixed height of 40.
			RefUIBan.transform.localPosition	= new Vector3( screenPosition.x, 40.0f, 0.0f );
			RefUIActiveSliderIcon.GetComponent< UISprite >().color = Color.gray;
			RefUIHandIcon.transform.FindChild("HandIcon").gameObject.GetComponent< UISprite >().color = Color.gray;
			// The arrow keeps half alpha in both modes; only its colour channels change.
			RefUIArrow.GetComponent< UISprite >().color = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
		}
		else
		{
			RefUIBan.SetActive(false);
			RefUIActiveSliderIcon.GetComponent< UISprite >().color = Color.white;
			RefUIHandIcon.transform.FindChild("HandIcon").gameObject.GetComponent< UISprite >().color = Color.white;
			RefUIArrow.GetComponent< UISprite >().color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
		}

	}
}
