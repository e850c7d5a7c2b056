/**
 * @file DRTrustyRankIcon.cs
 * @brief 絆ランク アイコン
 */

using UnityEngine;

/**
 * @brief 絆ランク アイコン
 */
public class DRTrustyRankIcon : MonoBehaviour {

	/**
	 * @brief サイズ
	 */
	public enum Size
	{
		/// 小
		Small,
		/// 大
		Big,
	}

	/// 背景
	[SerializeField]
	UISprite _bg;

	/// アイコン
	[SerializeField]
	UISprite _icon;

	/// <summary>
	/// Only Init stores this; SetRank applies a rank without changing it.
	/// </summary>
	DRData.DRDataPlayerUnitInstance _unitData;



	/**
	 * @brief 絆ランクアイコン初期化
	 * @param[in] unitData 初期化したいユニット情報
	 * @param[in] size アイコンサイズ
	 * @param[in] setBackground 絆ランクのアイコンに背景をセットするかどうか
	 */
	public void Init(
		DRData.DRDataPlayerUnitInstance unitData,
		Size size,
		bool setBackground = false )
	{
		_unitData = unitData;
		
		this.SetIconImage( _unitData.TrustyRank, size );
		
		this.SetBackgroundImage( size, setBackground );
	}

	/**
	 * @brief 絆ランク設定
	 *  Initで使用している関数を別で使用したいため分けました。
	 * @param[in] rank 絆ランク
	 * @param[in] size アイコンサイズ
	 * @param[in] setBackground 絆ランクのアイコンに背景をセットするかどうか
	 */
	public void SetRank(
		DRData.ETrustyRank rank,
		Size size,
		bool setBackground = false )
	{
		this.SetIconImage( rank, size );
		
		this.SetBackgroundImage( size, setBackground );		
	}

	/// UISpriteに色を指定する
	public void ColorTint( Color color )
	{
		// 現在は、背景スプライトとアイコンスプライトに変更を加えている
		if( _bg.color != color )
		{
			// Each assignment is guarded by a comparison, so repeating the same color leaves the
			// widgets untouched.
			_bg.color = color;
		}
		
		if( _icon.color != color )
		{
			_icon.color = color;
		}
	}

	/// アイコン画像を設定
	private void SetIconImage( DRData.ETrustyRank rank, Size size )
	{
		// Small uses 28 px and Big uses 80 px. The same number picks the sprite variant, as in
		// Kizuna_Icon_<enName>_28, and sets both sides of the icon.
		int iconPx = ( size == Size.Small ) ? 28 : 80;
		string iconImageName =
			"Kizuna_Icon_" +
			DRData.ETrustyRankExt.enName( rank ) +
			"_" + iconPx.ToString();
		
		if( _icon.spriteName != iconImageName )
		{
			_icon.spriteName = iconImageName;
		}
		
		if( _icon.width != iconPx )
		{
			_icon.width = iconPx;
		}
		
		if( _icon.height != iconPx )
		{
			_icon.height = iconPx;
		}
	}

	// 背景画像設定
	private void SetBackgroundImage( Size size, bool setBackground )
	{
		if( setBackground )
		{
			// The background uses 44 px for Small and 120 px for Big, as both the sprite-name
			// suffix and the square size.
			int bgPx = ( size == Size.Small ) ? 44 : 120;
			string bgImageName = "Cmn_Base_Kizuna_" + bgPx.ToString();
			if( _bg.spriteName != bgImageName )
			{
				_bg.spriteName = bgImageName;
			}
			
			if( _bg.width != bgPx )
			{
				_bg.width = bgPx;
			}
			
			if( _bg.height != bgPx )
			{
				_bg.height = bgPx;
			}
			
			if( !_bg.gameObject.activeSelf )
			{
				_bg.gameObject.SetActive( true );
			}
		}
		else
		{
			// 非アクティブにする
			if( _bg.gameObject.activeSelf )
			{
				// When no background is requested it is hidden, so an icon reused after a call
				// with a background loses it.
				_bg.gameObject.SetActive( false );
			}
		}
	}
}
