/*
 * Drives a pooled enemy counter icon made of four NGUI sprites through a small state machine of
 * start, end, coop-cancel and dead-cancel tween sequences. A Setup method picks the sprites and
 * the coop-cancel start scale, then calls PlayStartAnim. The other Play methods act only from the
 * Start state and set IsEndAnim. Update then polls the tweens' enabled flags and either hands the
 * object to DRUtility.AddBattleTrash or deactivates it for reuse. Separately,
 * StartTimeDeceleration begins a slowed state that swaps in a sprite variant with "02" appended,
 * and Update times that state out against the EnemyUnit battle clock.
 */
using UnityEngine;
using System.Collections.Generic;

//!  カウンター敵の経過時間を示すアイコンアニメーション
public class DREnemySkillIconAnim : MonoBehaviour {
	[SerializeField]
	private GameObject				RefStartEffectPf		= null;	//!< 開始エフェクトPrefab
	[SerializeField]
	private GameObject				RefEndEffectPf			= null;	//!< 終了エフェクトPrefab
	[SerializeField]
	private TweenScale				RefStartScaleAnim		= null;	//!< 開始スケールアニメーション
	[SerializeField]
	private TweenAlpha				RefStartAlphaAnim		= null;	//!< 開始アルファアニメーション
	[SerializeField]
	private TweenScale				RefEndScaleAnim			= null;	//!< 終了スケールアニメーション
	[SerializeField]
	private TweenAlpha				RefEndAlphaAnim			= null;	//!< 終了アルファアニメーション
	[SerializeField]
	private TweenColor				RefDeadSkillCancelColorAnim	= null;//!< 死亡スキルキャンセルのカラーアニメーション
	[SerializeField]
	private TweenScale				RefDeadSkillCancelScaleAnim	= null;//!< 死亡スキルキャンセルのスケールアニメーション
	[SerializeField]
	private TweenScale				RefCoopCancelScaleAnim	= null;	//!< 協力カウンターアニメーション
	[SerializeField]
	private UISprite				RefMainSprite			= null;	//!< 枠
	[SerializeField]
	private UISprite				RefSubSprite			= null;	//!< 本体
	[SerializeField]
	private UISprite				RefFrameSprite			= null;	//!< スペシャルスキルの枠
	[SerializeField]
	private UISprite				RefWordSprite			= null;	//!< 文字
	[SerializeField]
	private BoxCollider				RefSubSpriteCollider	= null;
	/// <summary>
	/// Pop tween on a separate object that announces the slowed-state icon swap. Its finish
	/// callback is ChangeDecelerationIcon. Every Setup method, every end branch of Update and
	/// OnDisable hide it and restore unit scale.
	/// </summary>
	[SerializeField]
	private TweenScale				RefIconTweenScale		= null;	//!<アイコンアニメーション

	/// <summary>
	/// FeverFrameIconSetting gives this start scale to the coop-cancel scale tween, for both the
	/// fever and helper-escape setups; z is always 1.
	/// </summary>
	private Vector2	FeverFrameSize	= new Vector2( 1.0f, 1.0f );	//!< フィーバー敵の枠サイズ
	/// <summary>
	/// CoopFrameSetting picks this value for a coop parent and the smaller 0.556 value below for a
	/// coop child.
	/// </summary>
	private Vector2	CoopParentFrameSize	= new Vector2( 0.778f, 0.778f );	//!< カウンター協力の親枠サイズ
	private Vector2	CoopChildFrameSize	= new Vector2( 0.556f, 0.556f );	//!< カウンター協力の子枠サイズ

	/// <summary>
	/// PlayEndAnim sets this from its argument and PlayDeadCancelAnim forces it to true. Update's
	/// End branch reads it to choose between trashing the finished icon and deactivating it for
	/// reuse.
	/// </summary>
	private bool					IsDestroy				= false;//!< 自身を破棄するか
	/// <summary>
	/// PlayEndAnim, PlayCoopCancelAnim and PlayDeadCancelAnim set this, and PlayStartAnim clears
	/// it. While it is false, Update skips all end handling. While it is true, further end requests
	/// are refused.
	/// </summary>
	private bool					IsEndAnim				= false;//!< 終了アニメーション再生中か
	/// <summary>
	/// StartTimeDeceleration sets this. Update clears it when the countdown runs out or when the
	/// start sequence completes.
	/// </summary>
	private bool					IsTimerSlowDown			= false;//!< 行動時間減少状態フラグ
	/// <summary>
	/// Only SetupCoopMember sets this to true. While it is true, StartTimeDeceleration returns
	/// without doing anything.
	/// </summary>
	private bool					IsIgnoreType			= false;//!< スキルタイプ関係なく処理を行うフラグ

	private enum PlayType {
		None = 0,	//!< 何もアニメーション再生していない
		Start,		//!< 開始アニメーション再生中
		End,		//!< 終了アニメーション再生中
		CoopCancel,	//!< 協力アニメーション再生中
		DeadCancel,	//!< 死亡スキルキャンセルのアニメーション再生中
	}

	/// <summary>
	/// Only PlayStartAnim moves this to Start, and each of the three end Play methods requires
	/// Start first, so an end sequence always follows a start.
	/// </summary>
	private PlayType				Type					= PlayType.None;	//!< 再生タイプ

	/// <summary>
	/// Per-sprite clones of RefStartAlphaAnim made in Awake, one for each sprite object, so every
	/// sprite fades with the template's settings. The list stays empty when no template is
	/// assigned, and the loops over it then do nothing.
	/// </summary>
	private List< TweenAlpha >		StartAlphaList			= null;
	/// <summary>
	/// Per-sprite clones of RefEndAlphaAnim, built the same way as StartAlphaList and empty when
	/// that template is missing.
	/// </summary>
	private List< TweenAlpha >		EndAlphaList			= null;

	/// <summary>
	/// Remaining seconds of the slowed state, counted down by the EnemyUnit group's DRTime.deltaTime in Update. The
	/// slowed state ends on the first frame it is at or below zero.
	/// </summary>
	private float					TimerDecelerationCounter	= 0f;	//!< 敵の行動時間遅延タイマー
	/// <summary>
	/// Stored by StartTimeDeceleration, read back through GetTimerDeceleration, and reset to 1 when
	/// the start sequence completes. Nothing in this class scales time with it.
	/// </summary>
	private float					TimerDeceleration			= 1.0f;	//!< 通常速度で行動する時間倍率

	//! 行動時間減少状態フラグのアクセッサ
	public bool IsActiveTimerSlowDownMode() { return IsTimerSlowDown; }
	//! 通常速度で行動する時間倍率のアクセッサ
	public float GetTimerDeceleration() { return TimerDeceleration; }

	//------------------------------------------------------------------------
	//!		Awake
	/*!
		初期化処理
	*///----------------------------------------------------------------------
	private void Awake() {
		// Every template tween starts rewound and disabled, so nothing plays until a Play method
		// enables it.
		SetUse( RefStartScaleAnim, false );
		SetUse( RefStartAlphaAnim, false );
		SetUse( RefEndScaleAnim, false );
		SetUse( RefEndAlphaAnim, false );
		SetUse( RefDeadSkillCancelColorAnim, false );
		SetUse( RefDeadSkillCancelScaleAnim, false );
		SetUse( RefCoopCancelScaleAnim, false );

		// The lists must exist before AddTweenComponent appends to them. The capacity of 4 matches
		// the four sprites set up below.
		StartAlphaList				= new List< TweenAlpha >( 4 );
		EndAlphaList				= new List< TweenAlpha >( 4 );

		AddTweenComponent( RefMainSprite.gameObject );
		AddTweenComponent( RefSubSprite.gameObject );
		AddTweenComponent( RefFrameSprite.gameObject );
		AddTweenComponent( RefWordSprite.gameObject );
	}

	//------------------------------------------------------------------------
	//!		Update
	/*!
		更新処理
	*///----------------------------------------------------------------------
	private void Update() {
		// PlayStartAnim hides the sub sprite, so this branch runs on every frame of the start
		// sequence and keeps the slow-down pop hidden until the start tweens have stopped.
		if( !RefSubSprite.enabled && Type == PlayType.Start ) {
			if( !RefStartScaleAnim.enabled &&
				!RefStartAlphaAnim.enabled
			) {
				// The start sequence is done, so the sub sprite is shown again and any slowed
				// state is dropped; a reused icon therefore carries no stale countdown.
				IsTimerSlowDown = false;
				RefSubSprite.enabled = true;
				TimerDeceleration = 1.0f;
				TimerDecelerationCounter = 0f;
			}

			RefIconTweenScale.enabled = false;
			RefIconTweenScale.gameObject.SetActive( false );
			RefIconTweenScale.gameObject.transform.localScale = Vector3.one;
		}

		// 行動遅延タイマーがこの瞬間に終わる
		if( TimerDecelerationCounter <= 0f && IsTimerSlowDown ) {
			IsTimerSlowDown = false;

			// 亀アイコンになっているとき
			if( RefMainSprite.spriteName.Contains( "02" ) ) {
				// This undoes ChangeDecelerationIcon, turning for example
				// Battle_Icon_EnemySkill_Attack02 back into Battle_Icon_EnemySkill_Attack. Replace
				// removes each occurrence of the substring, not only a trailing one.
				RefMainSprite.spriteName = RefMainSprite.spriteName.Replace( "02" , string.Empty );
			}
			if( RefSubSprite.spriteName.Contains( "02" ) ) {
				RefSubSprite.spriteName = RefSubSprite.spriteName.Replace( "02" , string.Empty );
			}
		}
		// 行動遅延タイマー処理
		else {
			TimerDecelerationCounter -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		}

		// 終了アニメーションが開始されていない場合
		if( !IsEndAnim ) {
			return;
		}
		// 終了アニメーション
		if( Type == PlayType.End ) {
			RefIconTweenScale.enabled = false;
			RefIconTweenScale.gameObject.SetActive( false );
			RefIconTweenScale.gameObject.transform.localScale = Vector3.one;


			if( !RefEndScaleAnim.enabled &&
				!RefEndAlphaAnim.enabled
			) {
				if( IsDestroy ) {
					DRUtility.AddBattleTrash( gameObject );
				}
				// 再利用する
				else {
					NGUITools.SetActive( gameObject, false );
					IsEndAnim = false;
				}
			}
		}
		// 死亡スキルキャンセルダメージアニメーション
		else if( Type == PlayType.DeadCancel ) {
			RefIconTweenScale.enabled = false;
			RefIconTweenScale.gameObject.SetActive( false );
			RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

			if( !RefDeadSkillCancelColorAnim.enabled &&
				!RefDeadSkillCancelScaleAnim.enabled
			) {
				DRUtility.AddBattleTrash( gameObject );
			}
		}
		// 協力キャンセルアニメーション
		else if( Type == PlayType.CoopCancel ) {
			RefIconTweenScale.enabled = false;
			RefIconTweenScale.gameObject.SetActive( false );
			RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

			if( !RefCoopCancelScaleAnim.enabled ) {
				NGUITools.SetActive( gameObject, false );
				IsEndAnim = false;
			}
		}
	}

	//------------------------------------------------------------------------
	//!		OnDisable
	/*!
		無効になるときの処理
	*///----------------------------------------------------------------------
	private void OnDisable() {
		// Resetting here means a pooled icon that is reactivated later never shows a half-played
		// slow-down pop.
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.transform.localScale = Vector3.one;
	}

	//------------------------------------------------------------------------
	//!		PlayStartAnim
	/*!
		開始アニメーション
	*///----------------------------------------------------------------------
	public void PlayStartAnim() {
		// A call while already in Start does nothing, so a second Setup call neither restarts the
		// tweens nor spawns another effect.
		if( Type == PlayType.Start ) {
			return;
		}

		// 終了アニメーションの停止
		{
			// Stops any end or coop-cancel sequence that is still running, so a reused icon cannot
			// finish its old sequence and deactivate itself afterwards.
			SetUse( RefEndScaleAnim, false );
			for( int i = 0; i < EndAlphaList.Count; ++i ) {
				SetUse( EndAlphaList[ i ], false );
			}
			SetUse( RefCoopCancelScaleAnim, false );
		}

		// 開始アニメーション
		{
			SetUse( RefStartScaleAnim, true );
			for( int i = 0; i < StartAlphaList.Count; ++i ) {
				SetUse( StartAlphaList[ i ], true );
			}

			GameObject		obj		= null;
			// The start effect is parented to the icon and destroyed after 2 seconds, whatever its
			// own length.
			obj = DRUtility.Instantiate( RefStartEffectPf, transform );
			Destroy( obj, 2f );
		}

		IsEndAnim					= false;
		// Hiding the sub sprite is how Update detects the start sequence; Update re-enables it
		// once the start tweens stop.
		RefSubSprite.enabled = false;
		Type = PlayType.Start;
	}

	//------------------------------------------------------------------------
	//!		PlayEndAnim
	/*!
		終了アニメーション
		@param	isDestroy	終了アニメーション後にオブジェクトを破棄するか
	*///----------------------------------------------------------------------
	public void PlayEndAnim( bool isDestroy = false ) {
		// The request is refused unless the icon is in Start and not already ending, so only the
		// first end request counts and its isDestroy choice sticks.
		if( IsEndAnim ||
			Type != PlayType.Start
		) {
			return;
		}

		// 開始アニメーション停止
		{
			SetUse( RefStartScaleAnim, false );
			for( int i = 0; i < StartAlphaList.Count; ++i ) {
				SetUse( StartAlphaList[ i ], false );
			}

			SetUse( RefCoopCancelScaleAnim, false );
		}

		// 終了アニメーション
		{
			SetUse( RefEndScaleAnim, true );
			for( int i = 0; i < EndAlphaList.Count; ++i ) {
				SetUse( EndAlphaList[ i ], true );
			}

			GameObject		obj		= null;
			obj = DRUtility.Instantiate( RefEndEffectPf, transform );
			Destroy( obj, 2f );
		}

		IsDestroy		= isDestroy;
		IsEndAnim		= true;
		Type			= PlayType.End;
	}

	//------------------------------------------------------------------------
	//!		PlayCoopCancelAnim
	/*!
		協力キャンセルアニメーション
	*///----------------------------------------------------------------------
	public void PlayCoopCancelAnim() {
		if( IsEndAnim ||
			Type != PlayType.Start
		) {
			return;
		}

		// 開始アニメーション停止
		{
			SetUse( RefStartScaleAnim, false );
			for( int i = 0; i < StartAlphaList.Count; ++i ) {
				SetUse( StartAlphaList[ i ], false );
			}

			// 協力キャンセルアニメーション
			SetUse( RefEndScaleAnim, false );
			for( int i = 0; i < EndAlphaList.Count; ++i ) {
				SetUse( EndAlphaList[ i ], true );
			}
			SetUse( RefCoopCancelScaleAnim, true );
		}

		IsEndAnim						= true;
		Type = PlayType.CoopCancel;
	}

	//------------------------------------------------------------------------
	//!		PlayDeadCancelAnim
	/*!
		死亡スキルキャンセルアニメーション
	*///----------------------------------------------------------------------
	public void PlayDeadCancelAnim() {
		if( IsEndAnim ||
			Type != PlayType.Start
		) {
			return;
		}

		// 開始アニメーション停止
		{
			SetUse( RefStartScaleAnim, false );
			for( int i = 0; i < StartAlphaList.Count; ++i ) {
				SetUse( StartAlphaList[ i ], false );
			}

			// 死亡スキルキャンセルアニメーション
			SetUse( RefEndScaleAnim, false );
			for( int i = 0; i < EndAlphaList.Count; ++i ) {
				SetUse( EndAlphaList[ i ], false );
			}
			SetUse( RefCoopCancelScaleAnim, false );
			// Every other sequence is stopped first, so Update's DeadCancel branch waits only on
			// these two tweens.
			SetUse( RefDeadSkillCancelColorAnim, true );
			SetUse( RefDeadSkillCancelScaleAnim, true );
		}

		IsDestroy						= true;
		IsEndAnim						= true;
		Type							= PlayType.DeadCancel;
	}

	//------------------------------------------------------------------------
	//!		SetActive
	/*!
		アクティブ状態を変更
		@param	isActive 有効な状態にするか
	*///----------------------------------------------------------------------
	public void SetActive( bool isActive ) {
		NGUITools.SetActive( gameObject, isActive );
	}

	//------------------------------------------------------------------------
	//!		SetLayer
	/*!
		レイヤーを変更
	*///----------------------------------------------------------------------
	public void SetLayer( Transform parent , UIPanel outPanel , UIPanel inPanel ) {
		DRBattleUtility.Inst.SetNGUIObjectLayer( gameObject , parent , outPanel , inPanel ) ;
	}

	//------------------------------------------------------------------------
	//!		SetupCoopMember
	/*!
		共闘メンバーのセットアップ
	*///----------------------------------------------------------------------
	public void SetupCoopMember() {
		// Each Setup method hides the slow-down pop first, because a pooled icon may still carry
		// it from its previous use.
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.gameObject.transform.localScale = Vector3.one;


		// スプライトのOFF
		MainOff();
		// A coop member shows only the link frame and gets the smaller child start scale.
		// IsIgnoreType is then set so that slow-down is blocked for it.
		SubOff();
		WordOff();
		RefFrameSprite.enabled					= true;

		// スプライト選択
		RefFrameSprite.spriteName				= "Battle_Icon_EnemySkill_Link";
		// The link frame is offset up by 0.3, while the fever and helper frames use -0.5; the
		// existing z is kept.
		RefFrameSprite.transform.localPosition	= new Vector3(
			0f ,
			0.3f ,
			RefFrameSprite.transform.localPosition.z
		);

		CoopFrameSetting( false );

		PlayStartAnim();

		IsIgnoreType							= true;
	}

	//------------------------------------------------------------------------
	//!		SetupFever
	/*!
		フィーバー敵のカウンターのセットアップ
	*///----------------------------------------------------------------------
	public void SetupFever() {
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

		RefSubSprite.enabled					= true;
		RefMainSprite.enabled					= true;
		RefFrameSprite.enabled					= true;

		// スプライト選択
		RefFrameSprite.spriteName				= "Battle_Counter_Enemy_Fever";
		RefFrameSprite.transform.localPosition	= new Vector3(
			0f,
			-0.5f,
			RefFrameSprite.transform.localPosition.z
		);

		// Main and sub sprites get the same name here and in SetupSkill. This lets
		// ChangeDecelerationIcon check only the main sprite and still rename both.
		RefMainSprite.spriteName = RefSubSprite.spriteName = "Battle_Icon_EnemySkill_Fever";

		FeverFrameIconSetting();
		SetFeverWord();

		PlayStartAnim();

		IsIgnoreType							= false;
	}

	//------------------------------------------------------------------------
	//!		SetupHelperEscape
	/*!
		ヘルパー逃走カウンターのセットアップ
	*///----------------------------------------------------------------------
	public void SetupHelperEscape() {
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

		RefSubSprite.enabled					= true;
		RefMainSprite.enabled					= true;
		RefFrameSprite.enabled					= true;

		// スプライト選択
		RefFrameSprite.spriteName				= "Battle_Counter_Enemy_Fever";
		RefFrameSprite.transform.localPosition	= new Vector3(
			0f,
			-0.5f,
			RefFrameSprite.transform.localPosition.z
		);

		// This setup matches SetupFever except for the helper sprite and the absence of a word
		// sprite.
		RefMainSprite.spriteName = RefSubSprite.spriteName = "Battle_Icon_EnemySkill_Help";

		FeverFrameIconSetting();
		WordOff();

		PlayStartAnim();

		IsIgnoreType							= false;
	}

	//------------------------------------------------------------------------
	//!		SetupSkill
	/*!
		スキルタイプ別のセットアップ
		@param	type			スキルタイプ
		@param	isCoopParent	共闘親か
	*///----------------------------------------------------------------------
	public void SetupSkill( DRData.EEnemySkillType type , bool isCoopParent ) {
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

		RefSubSprite.enabled					= true;
		RefMainSprite.enabled					= true;

		// スプライト選択
		RefMainSprite.spriteName = RefSubSprite.spriteName = GetSkillIconSpriteName( type );


		IsIgnoreType							= false;

		// 共闘
		if( isCoopParent ) {
			RefFrameSprite.enabled				= true;
			RefFrameSprite.spriteName			= "Battle_Counter_Link";
			CoopFrameSetting( true );
		}
		else {
			FrameOff();
		}

		// 超必殺
		if( type == DRData.EEnemySkillType.SpecialAttack ) {
			SetSuperAttackWord();
		}
		// その他
		else {
			WordOff();
		}

		PlayStartAnim();
	}

	//------------------------------------------------------------------------
	//!		SetSubSpriteFillAmount
	/*!
		本体スプライトのゲージ更新
		@param	val	更新値
	*///----------------------------------------------------------------------
	public void SetSubSpriteFillAmount( float val ) {
		// StartTimeDeceleration treats a fill of 0 or less as unable to act and will not start a
		// slowed state.
		RefSubSprite.fillAmount = val;
	}

	//------------------------------------------------------------------------
	//!		OnCounterIconClick
	/*!
		カウンターアイコン押下時の処理
	*///----------------------------------------------------------------------
	public void OnCounterIconClick() {}

	//------------------------------------------------------------------------
	//!		StartTimeDeceleration
	/*!
		行動時間が減少する処理を開始する
		@param	decerationTimer	減少までの時間
		@param	counter			減少時間
	*///----------------------------------------------------------------------
	public void StartTimeDeceleration( float decerationTimer , float counter ) {
		// Guards in order: the call works only during the Active phase, never for a coop member,
		// and never for an icon whose gauge is empty.
		if( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ) {
			return;
		}

		// 例外キャラ
		if( IsIgnoreType ) {
			return;
		}

		// 行動不能状態
		if( RefSubSprite.fillAmount <= 0f ) {
			return;
		}

		// 行動時間未処理状態
		if( !IsTimerSlowDown && TimerDecelerationCounter <= 0f ) {
			if( !RefIconTweenScale.enabled ) {
				RefIconTweenScale.gameObject.SetActive( true );
				RefIconTweenScale.ResetToBeginning();
				RefIconTweenScale.Play( true );
				RefIconTweenScale.eventReceiver = this.gameObject;
				RefIconTweenScale.callWhenFinished = "ChangeDecelerationIcon";
			}
		}

		// These values are written even when the pop was skipped, so each call restarts the
		// countdown. Example: a counter of 3 with 0.5 s EnemyUnit frames lasts six decrements.
		IsTimerSlowDown = true;
		TimerDeceleration = decerationTimer;
		TimerDecelerationCounter = counter;
	}

	//------------------------------------------------------------------------
	//!		ChangeDecelerationIcon
	/*!
		行動減少アイコンに切り替える
	*///----------------------------------------------------------------------
	private void ChangeDecelerationIcon() {
		// NGUI calls this through callWhenFinished on RefIconTweenScale, so the method must keep
		// this exact name.
		RefIconTweenScale.enabled = false;
		RefIconTweenScale.gameObject.SetActive( false );
		RefIconTweenScale.gameObject.transform.localScale = Vector3.one;

		// 既に変更されている
		if( RefMainSprite.spriteName.Contains( "02" ) ) {
			return;
		}

		string tmp = RefMainSprite.spriteName + "02";
		// The variant is used only if the atlas contains it. Otherwise the sprites stay unchanged
		// while the slowed state still runs.
		if( RefMainSprite.atlas.GetSprite( tmp ) != null ) {
			RefMainSprite.spriteName = RefSubSprite.spriteName = tmp;
		}
	}

	//------------------------------------------------------------------------
	//!		Tween
	/*!
		トゥイーン用関数
	*///----------------------------------------------------------------------
	//! アニメーション利用設定
	//@param	tw		アニメーション
	//@param	isUse	利用できるか
	private void SetUse( UITweener tw , bool isUse ) {
		// Enabling rewinds the tween and plays it forward from the start. Disabling rewinds it
		// first, so a later enable starts clean and the enabled checks in Update see it as
		// stopped.
		if( isUse ) {
			tw.enabled = true;
			tw.ResetToBeginning();
			tw.Play( true );
		}
		else {
			tw.ResetToBeginning();
			tw.enabled = false;
		}
	}
	//@param	obj	アニメーションを配置するオブジェクト
	private void AddTweenComponent( GameObject obj ) {
		// Each sprite object gets one start and one end alpha clone, added in the order of the
		// Awake calls.
		AddStartAlphaComponent( obj );
		AddEndAlphaComponent( obj );
	}
	private void AddStartAlphaComponent( GameObject obj ) {
		if( RefStartAlphaAnim == null ) {
			return;
		}

		// Copies the template's settings field by field, then rewinds and disables the clone so it
		// waits for SetUse.
		var	tmp = obj.AddComponent< TweenAlpha >();

		tmp.method				= RefStartAlphaAnim.method;
		tmp.style				= RefStartAlphaAnim.style;
		tmp.animationCurve		= RefStartAlphaAnim.animationCurve;
		tmp.ignoreTimeScale		= RefStartAlphaAnim.ignoreTimeScale;
		tmp.delay				= RefStartAlphaAnim.delay;
		tmp.duration			= RefStartAlphaAnim.duration;
		tmp.steeperCurves		= RefStartAlphaAnim.steeperCurves;
		tmp.from				= RefStartAlphaAnim.from;
		tmp.to					= RefStartAlphaAnim.to;

		tmp.ResetToBeginning();
		tmp.enabled				= false;

		StartAlphaList.Add( tmp );
	}
	private void AddEndAlphaComponent( GameObject obj ) {
		if( RefEndAlphaAnim == null ) {
			return;
		}

		var	tmp = obj.AddComponent< TweenAlpha >();

		tmp.method				= RefEndAlphaAnim.method;
		tmp.style				= RefEndAlphaAnim.style;
		tmp.animationCurve		= RefEndAlphaAnim.animationCurve;
		tmp.ignoreTimeScale		= RefEndAlphaAnim.ignoreTimeScale;
		tmp.delay				= RefEndAlphaAnim.delay;
		tmp.duration			= RefEndAlphaAnim.duration;
		tmp.steeperCurves		= RefEndAlphaAnim.steeperCurves;
		tmp.from				= RefEndAlphaAnim.from;
		tmp.to					= RefEndAlphaAnim.to;

		tmp.ResetToBeginning();
		tmp.enabled				= false;

		EndAlphaList.Add( tmp );
	}

	//------------------------------------------------------------------------
	//!		FeverFrameIconSetting
	/*!
		フィーバー枠アイコン設定
	*///----------------------------------------------------------------------
	private void FeverFrameIconSetting() {
		// Only the from value changes; the tween's to value stays as configured on the component.
		RefCoopCancelScaleAnim.from = new Vector3( FeverFrameSize.x , FeverFrameSize.y , 1f );
	}

	//------------------------------------------------------------------------
	//!		CoopFrameSetting
	/*!
		協力枠アイコン設定
	*///----------------------------------------------------------------------
	private void CoopFrameSetting( bool isParent ) {
		// A parent starts the coop-cancel scale at 0.778 and a child at 0.556, with z fixed at 1.
		RefCoopCancelScaleAnim.from = isParent
			? new Vector3( CoopParentFrameSize.x , CoopParentFrameSize.y , 1f )
			: new Vector3( CoopChildFrameSize.x , CoopChildFrameSize.y , 1f );
	}

	//------------------------------------------------------------------------
	//!		SetFeverWord
	/*!
		フィーバー文字を設定
	*///----------------------------------------------------------------------
	private void SetFeverWord() {
		RefWordSprite.enabled = true;
		RefWordSprite.spriteName = "Battle_EnemySkill_Fever";
		// MakePixelPerfect resizes the word sprite to the new sprite's native pixel size.
		RefWordSprite.MakePixelPerfect();
	}

	//------------------------------------------------------------------------
	//!		SetSuperAttackWord
	/*!
		超必殺文字を設定
	*///----------------------------------------------------------------------
	private void SetSuperAttackWord() {
		RefWordSprite.enabled = true;
		RefWordSprite.spriteName = "Battle_EnemySkill_SuperAttack";
		RefWordSprite.MakePixelPerfect();
	}

	//------------------------------------------------------------------------
	//!		FrameOff
	/*!
		枠を非表示にする
	*///----------------------------------------------------------------------
	private void FrameOff() {
		RefFrameSprite.spriteName = "cam_depth_sprite";
		RefFrameSprite.enabled = false;
	}

	//------------------------------------------------------------------------
	//!		MainOff
	/*!
		本体を非表示にする
	*///----------------------------------------------------------------------
	private void MainOff() {
		RefMainSprite.spriteName = "cam_depth_sprite";
		RefMainSprite.enabled = false;
	}

	//------------------------------------------------------------------------
	//!		SubOff
	/*!
		表示用を非表示
	*///----------------------------------------------------------------------
	private void SubOff() {
		RefSubSprite.spriteName = "cam_depth_sprite";
		RefSubSprite.enabled = false;
	}

	//------------------------------------------------------------------------
	//!		WordOff
	/*!
		文字を非表示にする
	*///----------------------------------------------------------------------
	private void WordOff() {
		RefWordSprite.spriteName = "cam_depth_sprite";
		RefWordSprite.enabled = false;
	}

	//------------------------------------------------------------------------
	//!		GetSkillIconSpriteName
	/*!
		スキルタイプからアイコンスプライト名を取得
		@param	type	スキルタイプ
		@return	アイコンスプライト名
	*///----------------------------------------------------------------------
	private string GetSkillIconSpriteName( DRData.EEnemySkillType type ) {
		string	spriteName			= string.Empty;

		// Skill types not listed below fall back to the plain counter sprite Battle_Counter_Enemy.
		switch( type ) {
		//// 攻撃系
		case DRData.EEnemySkillType.Damage:
			spriteName				= "Battle_Icon_EnemySkill_Attack";
			break;
		//// 回復系
		case DRData.EEnemySkillType.Recover:
			spriteName				= "Battle_Icon_EnemySkill_Recovery";
			break;
		//// バリア系
		case DRData.EEnemySkillType.Shield:
			spriteName				= "Battle_Icon_EnemySkill_Shield";
			break;
		//// にげる系
		case DRData.EEnemySkillType.Flee:
			spriteName				= "Battle_Icon_EnemySkill_Escape";
			break;
		//// 暗幕系
		case DRData.EEnemySkillType.BlackCurtain:
			spriteName				= "Battle_Icon_EnemySkill_Dark";
			break;
		//// ボス超必殺系
		case DRData.EEnemySkillType.SpecialAttack:
			spriteName				= "Battle_Icon_EnemySkill_SuperAttack";
			break;

		// アビリティ効果の解除系
		case DRData.EEnemySkillType.Barrier:					//!< バリア解除
			spriteName				= "Battle_Icon_EnemySkill_Barrier";
			break;
		case DRData.EEnemySkillType.SpeedUp:					//!< 加速解除
			spriteName				= "Battle_Icon_EnemySkill_SpeedUp";
			break;
		case DRData.EEnemySkillType.BattleSchedule:				//!< スキル編成解除
			spriteName				= "Battle_Icon_EnemySkill_SkillSet";
			break;
		case DRData.EEnemySkillType.DecreaseSkill:				//!< スキルゲージ減少解除
			spriteName				= "Battle_Icon_EnemySkill_SkillGaugeDown";
			break;
		case DRData.EEnemySkillType.EnhancementCancel:			//!< 自フェーバリットスキル強化解除
			spriteName				= "Battle_Icon_EnemySkill_Freeze";
			break;
		case DRData.EEnemySkillType.Bind:						//!< 拘束解除
			spriteName				= "Battle_Icon_EnemySkill_Bind";
			break;
		case DRData.EEnemySkillType.ReduceShotTime:				//!< ショット時間減少解除
			spriteName				= "Battle_Icon_EnemySkill_ShotTimeDown";
			break;
		case DRData.EEnemySkillType.IncreaseWaitTime:			//!< 行動時間増加攻撃
			spriteName				= "Battle_Icon_EnemySkill_IncreaseWaitTime";
			break;
		case DRData.EEnemySkillType.SlowPlayer:					//!< 攻撃メンバー減速攻撃
			spriteName				= "Battle_Icon_EnemySkill_SlowPlayer";
			break;
		case DRData.EEnemySkillType.DecreaseShotChangeTime:		//!< ショット切り替え時間増加攻撃
			spriteName				= "Battle_Icon_EnemySkill_DecreaseShotChangeTime";
			break;

		//// それ以外
		default:
			spriteName				= "Battle_Counter_Enemy";
			break;
		}

		return spriteName;
	}
}
