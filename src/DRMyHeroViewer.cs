/**
 * @file DRMyHeroViewer.cs
 * @brief マイ・ヒーロー 映像管理
 */

using UnityEngine;
using System.Collections.Generic;

/**
 * @brief マイ・ヒーロー 映像管理
 */
public class DRMyHeroViewer : MonoBehaviour {

	/// <summary>
	/// Vertical range for the model's local position. MoveTo clamps its targets into this range,
	/// and UpdateScale maps the same range onto SCALE_MIN..SCALE_MAX.
	/// </summary>
	const float POSITION_MIN_Y	= -65f;
	const float POSITION_MAX_Y	= 150f;

	/// <summary>
	/// The lowest position gets SCALE_MAX and the highest gets SCALE_MIN, so the model shrinks as
	/// it moves up the screen.
	/// </summary>
	const float SCALE_MIN = 1.3f;
	const float SCALE_MAX = 2.5f;

	// 映像で歩いていると考えたときの縦幅が画面サイズの1倍で必要と考えられている秒数
	const float DURATION_WALK	= 3.6f;
	/// <summary>
	/// Seconds to cross one SCREEN_WIDTH of distance. Running covers it in a third of the walking
	/// time.
	/// </summary>
	const float DURATION_RUN	= 1.2f;
	/// <summary>
	/// Clamp range for the tween duration, so very short or very long moves still take between 0.5
	/// and 3 seconds.
	/// </summary>
	const float DURATION_MAX	= 3f;
	const float DURATION_MIN	= 0.5f;

	[SerializeField]
	DRUnitDetailModelCtrl _unitDetailModelCtrl;

	[SerializeField]
	GameObject _loadingIcon;

	[SerializeField]
	TweenPosition _tweenPosition;

	[SerializeField]
	List<DRConstant.AnimType> _playAnimationList = new List<DRConstant.AnimType>();
	int _animIdx;

	[SerializeField]
	GameObject _shadowPrefab;
	GameObject _shadow;

	DRData.DRDataPlayerUnitInstance _unitData;

	// 表示中
	public bool IsShowing
	{
		get
		{
			// The shadow is created only after the first model finishes loading, so the viewer
			// reports hidden until then.
			if( _shadow == null ) return false;
			return _shadow.activeSelf;
		}
	}

	// Update
	void Update()
	{
		// ローディング終了
		if( _loadingIcon.activeSelf && _unitDetailModelCtrl.Model != null )
		{
			// Clears the loading state once a model exists. MoveTo ignores requests while this
			// icon is active.
			_loadingIcon.SetActive( false );
		}

		// 移動中はスケールを修正
		if( _tweenPosition.isActiveAndEnabled )
		{
			UpdateScale();
		}
	}

	// スケールを修正
	private void UpdateScale()
	{
		// スケール計算
		float ofsY = _unitDetailModelCtrl.transform.localPosition.y - POSITION_MIN_Y;
		// Worked values: y -65 gives ofsY 0, rate 1 and scale 2.5. y 150 gives ofsY 215, rate 0
		// and scale 1.3. y 42.5 gives rate 0.5 and scale 1.9.
		float rate = 1.0f - ofsY / ( POSITION_MAX_Y + Mathf.Abs( POSITION_MIN_Y ) );
		float scale = (SCALE_MAX - SCALE_MIN ) * rate + SCALE_MIN;
		Vector3 s = _unitDetailModelCtrl.transform.localScale;
		s.x = scale;
		s.y = scale;
		s.z = scale;
		// 設定
		_unitDetailModelCtrl.transform.localScale = s;
	}

	// 初期化
	public void Show( DRData.DRDataPlayerUnitInstance unitData )
	{
		_unitData = unitData;

		// The previous model is removed before loading. The new model arrives later through the
		// callback, which finishes the setup.
		_unitDetailModelCtrl.ModelDestroy();

		_loadingIcon.SetActive( true );

		_unitDetailModelCtrl.SettingUserUnitModel(
			unitData,
			1f,
			delegate()
			{
				OnCompleteSetModel();
			}
		);
		
		_animIdx = 0;
	}

	// モデル設定完了後
	private void OnCompleteSetModel()
	{
		// The model starts fully transparent, so the alpha tween at the end fades it in from
		// nothing.
		_unitDetailModelCtrl.SetTransparent( 0f );

		StandStill();

		// Y原点設定
		Transform unitModel = _unitDetailModelCtrl.GetUnitModelTransform();
		// Zeroes the inner model's local Y, so it stands at the controller's origin where the
		// shadow is also placed.
		Vector3 p = unitModel.localPosition;
		p.y = 0f;
		unitModel.localPosition = p;

		// スケール設定
		UpdateScale();

		// 影表示
		SetShadow();

		// フェードイン
		_unitDetailModelCtrl.StartAlphaTween( 0f, 1f, 0.2f );
	}

	// 影
	private void SetShadow()
	{
		if( _shadow == null )
		{
			// The shadow is created once and parented under the model controller, so it follows
			// the controller's movement and scale.
			_shadow = DRUtility.Instantiate( _shadowPrefab, _unitDetailModelCtrl.transform );
			Vector3 p = _shadow.transform.localPosition;
			p.y = 0f;
			_shadow.transform.localPosition = p;

			// X軸回転を抜いておくことでユニットのY軸回転にあわせて回る
			// Z軸回転は不要(ユニットのスケールに合わせて倍数を書けることで調整する)
			Vector3 r = _shadow.transform.eulerAngles;
			r.x = 0f;
			_shadow.transform.eulerAngles = r;
		}

		// 種別毎に影のサイズを設定
		UISprite sprite = _shadow.GetComponent<UISprite>();
		// The size is chosen by class each time, so a reused shadow is resized when a different
		// unit is shown.
		Vector2 size = GetShadowSize();
		sprite.width = (int)size.x;
		sprite.height = (int)size.y;
		sprite.alpha = 0.3f;

		_shadow.SetActive( true );
	}

	// 影のサイズ
	private Vector2 GetShadowSize()
	{
		Vector2 size;
		switch( _unitData.PlayerUnitBase.Class )
		{
		case DRData.EClass.Knight:
		case DRData.EClass.Wizard:
		case DRData.EClass.Samurai:
		case DRData.EClass.Ninja:
		case DRData.EClass.Beast:
		case DRData.EClass.Angel:
		case DRData.EClass.Demon:
			size = new Vector2( 124f, 38f ); break;
		case DRData.EClass.Golem:
			size = new Vector2( 150f, 38f ); break;
		case DRData.EClass.Dragon:
			size = new Vector2( 300f, 60f ); break;
		default:
			size = new Vector2( 124f, 38f ); break;
		}
		return size;
	}

	// 非表示
	public void Hide()
	{
		_unitDetailModelCtrl.SetTransparent( 0f );
		if( _shadow != null ) _shadow.SetActive( false );
	}

	// 表情ランダム
	private DRConstant.FacialAnimType GetRandomFace()
	{
		// Unity's int Random.Range excludes the upper bound, so idx is 0 to 3 and selects among
		// the first four FacialAnimType values.
		int idx = Random.Range( 0, 4 );
		return (DRConstant.FacialAnimType)System.Enum.ToObject( typeof(DRConstant.FacialAnimType), idx );
	}

	// 座標を指定して移動
	public void MoveTo( float x, float y )
	{
		if( _loadingIcon.activeSelf ) return;

		// The target is shifted up by 50 before clamping. For example, y 120 becomes 170 and is
		// then clamped to 150.
		y += 50;

		// yが大きすぎるので制限
		if( y > POSITION_MAX_Y ) y = POSITION_MAX_Y;
		if( y < POSITION_MIN_Y ) y = POSITION_MIN_Y;

		// 歩く or 走る
		int idx = Random.Range( 0, 2 );
		DRConstant.AnimType anim = idx == 0 ? DRConstant.AnimType.Walk : DRConstant.AnimType.Run;
		
		// 移動アニメーション
		_unitDetailModelCtrl.PlayAnimation( anim, false );

		Vector2 localPos = _unitDetailModelCtrl.transform.localPosition;
		Vector3 from = new Vector3( localPos.x, localPos.y, 0f );
		Vector3 to = new Vector3( x, y, 0f );

		// ２点間の距離
		float distance = Vector3.Distance( from, to );

		// Durationを計算
		float sec = anim == DRConstant.AnimType.Run ? DURATION_RUN : DURATION_WALK;
		// Worked values: a move of half a SCREEN_WIDTH takes 1.8 s walking or 0.6 s running. A
		// full width walking would take 3.6 s and is clamped to 3 s.
		float duration = ( distance / DRCommonUIUtility.SCREEN_WIDTH ) * sec;
		if( duration > DURATION_MAX ) duration = DURATION_MAX;
		if( duration < DURATION_MIN ) duration = DURATION_MIN;

		_tweenPosition.ResetToBeginning();
		_tweenPosition.from = from;
		_tweenPosition.to = to;
		_tweenPosition.duration = duration;
		_tweenPosition.PlayForward();

		// 向きを変更
		float angle = this.GetDirectionAngle( from, to );
		_unitDetailModelCtrl.RotateTo( angle );

		// 表情
		_unitDetailModelCtrl.SetFace( GetRandomFace() );
	}

	// 移動先の座標から向きの角度を取得
	private float GetDirectionAngle( Vector3 from, Vector3 to )
	{
		bool isPasitiveX = to.x > from.x;
		bool isPasitiveY = to.y > from.y;
		// Horizontal distance maps to 90 degrees per screen width, and each quadrant then offsets
		// it. Moving right and down by half a width gives a = 45, then 180 - 45 = 135. Equal x
		// counts as not positive.
		float a = Mathf.Abs( to.x - from.x ) / DRCommonUIUtility.SCREEN_WIDTH * 90f;

		if( isPasitiveX && isPasitiveY )
		{
			if( a > 90f ) a = 90f;
		}
		else if( isPasitiveX && !isPasitiveY )
		{
			a = 180f - a;
			if( a < 90f ) a = 90f;
		}
		else if( !isPasitiveX && isPasitiveY )
		{
			a = 360f - a;
			if( a < 270f ) a = 270f;
		}
		else if( !isPasitiveX && !isPasitiveY )
		{
			a = 180f + a;
			if( a > 270f ) a = 270f;
		}

		return a;
	}

	// 移動アニメーション終了
	public void OnCompleteMove()
	{
		StandStill();
	}

	// 待機アニメーション
	private void StandStill()
	{
		// Disabling the tween also stops the per-frame UpdateScale in Update until the next
		// MoveTo.
		_unitDetailModelCtrl.PlayAnimation( DRConstant.AnimType.Natual, false );

		_unitDetailModelCtrl.SetFace( DRConstant.FacialAnimType.Default );

		_tweenPosition.enabled = false;
	}
}
