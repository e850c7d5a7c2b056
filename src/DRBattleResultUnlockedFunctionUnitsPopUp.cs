/*
 * Fills a trust-rank-up popup for one unit: its icon, the old and new rank names and badges, a
 * congratulation line with the unit's name, and a rank-specific message. It then turns on the
 * particle effect, which closing the window turns off again. The two-argument Initialize derives
 * the current rank from the unit's trust value and forwards to the three-argument one.
 */
using UnityEngine;
using DRData;

public class DRBattleResultUnlockedFunctionUnitsPopUp : DRPopUpWindowBase
{
	/// <summary>
	/// ペットアイコン
	/// </summary>
	[SerializeField]
	private DRUnitIconData _unitIcon;

	/// <summary>
	/// 葉加瀬の吹き出し
	/// </summary>
	[SerializeField]
	private UILabel _hakaseLabel;

	/// <summary>
	/// 前の絆状態アイコン
	/// </summary>
	[SerializeField]
	private DRTrustyRankIcon _prevTrustyRankIcon;

	/// <summary>
	/// 現在の絆状態アイコン
	/// </summary>
	[SerializeField]
	private DRTrustyRankIcon _currentTrustyRankIcon;

	/// <summary>
	/// パーティクル
	/// </summary>
	[SerializeField]
	private GameObject _particle;

	/// <summary>
	/// 前の絆状態段階テキスト
	/// </summary>
	[SerializeField]
	private UILabel _prevTrustyRankLabel;

	/// <summary>
	/// 現在の絆状態段階テキスト
	/// </summary>
	[SerializeField]
	private UILabel _currentTrustyRankLabel;

	/// <summary>
	/// 葉加瀬の吹き出しBGイメージ
	/// </summary>
	[SerializeField]
	private UISprite _hakaseBGImage;

	public void Initialize(DRData.DRDataPlayerUnitInstance unitData, DRData.ETrustyRank previousRank)
	{
		Initialize(unitData, DRDataManager.Instance.TableManager.GetTrustyRank(unitData.Trusty), previousRank);
	}

	public void Initialize(DRData.DRDataPlayerUnitInstance unitData, DRData.ETrustyRank currentRank, DRData.ETrustyRank previousRank)
	{
		_unitIcon.SetUpUnitData(unitData);

		_prevTrustyRankLabel.text = "絆 " + ETrustyRankExt.jpName(previousRank);
		_currentTrustyRankLabel.text = "絆 " + ETrustyRankExt.jpName(currentRank);

		_prevTrustyRankIcon.SetRank(previousRank, DRTrustyRankIcon.Size.Big, false);
		_currentTrustyRankIcon.SetRank(currentRank, DRTrustyRankIcon.Size.Big, false);

		// The key is the fixed prefix plus the rank's integer value, so each rank has its own
		// entry. The text is appended later only when the lookup result differs from the key
		// itself.
		string messageKey = "TrustyRankUpPopup_Message" + (int)currentRank;
		var message = Localization.Get(messageKey);

		// For Silver or Gold, a unit of rank 4 or lower whose base has ShowModel false gets an
		// empty message, so only the greeting lines show.
		if (currentRank == ETrustyRank.Silver && unitData.Rank <= 4 && unitData.PlayerUnitBase.ShowModel == false)
		{
			message = string.Empty;
		}

		if (currentRank == ETrustyRank.Gold && unitData.Rank <= 4 && unitData.PlayerUnitBase.ShowModel == false)
		{
			message = string.Empty;
		}

		// Only Sapphire sets the bubble background height to 140; other ranks leave the height as
		// it is.
		if (currentRank == ETrustyRank.Sapphire)
		{
			_hakaseBGImage.height = 140;
		}

		string foldedMessage = message.Replace("\n\n", "\n");

		_hakaseLabel.text = "おめでとうクマ！\n" + unitData.Name + "\nとの絆が深まったクマ♪\n" + ((message != messageKey) ? foldedMessage : string.Empty);

		_particle.SetActive(true);
	}

	protected override void OnCloseWindow()
	{
		_particle.SetActive(false);
	}
}
