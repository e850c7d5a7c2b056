/**
 * @file DRSwitch2D3DButton.cs
 * @brief 2D/3D切り替えボタン
 */

using UnityEngine;


/**
 * @brief 2D/3D切り替えボタン
 */
public class DRSwitch2D3DButton : MonoBehaviour {

	[SerializeField]
	GameObject _lockedObj;

	[SerializeField]
	GameObject _unlockedObj;

	// 表示切替ロックがかかっている時のカウンター
	[SerializeField]
	UILabel _counterLabel;

	[SerializeField]
	UILabel _switchBtnLabel;

	// 吹き出しメッセージ生成
	[SerializeField]
	DRHomeTipsManager _homeTipsManager;

	[SerializeField]
	TweenRotation _tweenRotation;

	// タブクリック時のイベント
	System.Action<bool> _onTapAction = null;

	/// <summary>
	/// Mirrors DRMyHero's current mode. Init reads it, and OnTapSwitch flips it and writes it back.
	/// </summary>
	bool _is3D = false;

	int _remainTrustyPoint = 0;

	// クリック可能
	bool _tappable = true;

	// 初期化
	public void Init( DRData.DRDataPlayerUnitInstance unitData, System.Action<bool> onTapAction )
	{
		// Reset hides both the locked and unlocked states, so SetupButtonType alone decides which
		// one appears.
		this.Reset();

		_onTapAction = onTapAction;

		// 現在の表示形式を取得設定する
		_is3D = DRMyHero.Instance.Is3DMode();

		// 絆ランクがシルバー未満の場合、ボタン非表示
		bool isActive = unitData.PlayerUnitBase.ShowModel && !( unitData.TrustyRank < DRData.ETrustyRank.Silver );
		this.gameObject.SetActive( isActive );

		// Silver shows the locked state with its counter, and Gold or higher shows the unlocked
		// switch. Ranks below Silver show neither.
		SetupButtonType( unitData.TrustyRank, unitData.Trusty );

		// This check must follow SetupButtonType because it reads the _remainTrustyPoint computed
		// there.
		if( this.IsKeyRotatable( unitData ) )
		{
			this.RotateKeyImage();
		}
	}

	private bool IsKeyRotatable( DRData.DRDataPlayerUnitInstance unitData )
	{
		// True only for Silver with 10 or fewer points left. For example, 8 remaining rotates the
		// key, and 11 does not.
		return ( DRData.ETrustyRank.Silver <= unitData.TrustyRank && unitData.TrustyRank < DRData.ETrustyRank.Gold )
			&& !( _remainTrustyPoint > 10 );
	}

	private void Reset()
	{
		_tappable = true;

		_lockedObj.SetActive( false );
		_unlockedObj.SetActive( false );
		this.UpdateTrustyPointLabel(0);
	}

	private void UpdateTrustyPointLabel( int point )
	{
		_counterLabel.text = string.Format("あと絆値 {0}", point);
	}

	private void UpdateSwitchButtonnLabel()
	{
		_switchBtnLabel.text = _is3D ? "2D表示" : "3D表示";
	}

	///	絆ランクによってタイプ分岐
	private void SetupButtonType( DRData.ETrustyRank trustyRank, int trustyPoint )
	{
		// シルバーランクなら
		if( trustyRank == DRData.ETrustyRank.Silver )
		{
			_lockedObj.SetActive( true );

			DRData.DRDataTrusty nextTrusty = DRData.DRDataManager.Instance.TableManager.GetNextTrusty( trustyPoint );
			// Points still needed for the next rank. For example, a next threshold of 500 with 480
			// current gives 20.
			_remainTrustyPoint = ( nextTrusty.Point - trustyPoint );
			this.UpdateTrustyPointLabel( _remainTrustyPoint );
		}
		
		// ゴールドランクなら
		if( trustyRank >= DRData.ETrustyRank.Gold )
		{
			_unlockedObj.SetActive( true );

			UpdateSwitchButtonnLabel();
		}
	}

	// 3Dと2Dのスイッチタップ
	public void OnTapSwitch()
	{
		// SetUnTappable blocks toggling until SetTappable is called.
		if( _tappable == false ) return;
		
		// The new mode is persisted before the callback, so a handler reading DRMyHero sees the
		// updated value.
		_is3D = !_is3D;
		
		DRMyHero.Instance.Set3DMode( _is3D );
		
		// タブクリック時のイベント
		if( _onTapAction != null ) _onTapAction( this._is3D );
		
		// The label names the mode a tap would switch to, so it reads "2D表示" while in 3D.
		UpdateSwitchButtonnLabel();
	}

	// 絆の値により表示非許可の場合のタップ
	public void OnTapLocked()
	{
		// Uses the remaining count set in SetupButtonType; Init does not clear it, so it is 0 only
		// until a Silver-rank unit has been set.
		string message =
			string.Format(
				"絆値があと {0} たまると\n" +
				"このヒーローとの絆がゴールドになるクマ！\n" +
				"するととある機能が開放されるクマよ…\n" +
				"楽しみクマね〜♪",
				_remainTrustyPoint
			);
		
		_homeTipsManager.ShowMessage( message );
	}

	// クリック可能
	public void SetTappable()
	{
		_tappable = true;
	}

	// クリック不可能
	public void SetUnTappable()
	{
		_tappable = false;
	}

	/// キーを回転させる
	void RotateKeyImage()
	{
		_tweenRotation.ResetToBeginning();
		_tweenRotation.PlayForward();
	}
}
