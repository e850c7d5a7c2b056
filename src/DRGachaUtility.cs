/*
 * Helpers for the gacha screen. They compute how many draws the player can afford for the selected
 * rare gacha and for the active friend point gacha, cap those counts at each gacha's maximum draw
 * count, and show midnight as 24:00. The rare gacha values read the table and consume type
 * currently selected in DRTemporaryGameData.GachaTopData. The friend gacha values read the
 * EconomyManager's active friend point table.
 */
using UnityEngine;
using System;
using DRData;




public class DRGachaUtility
{
	public const string TimeServiceTimeFormat = "HH:mm";

	public DRGachaUtility() { }

    /// <summary>
    /// 活性状態のレアガチャの引ける回数を取得
    /// </summary>
    public static int PossibleRareGachaCount
    {
        // Divides the balance of the selected consume type (rings or magic stones) by its cost.
        // Returns 0 when no table is selected, a cost entry is missing, or the cost is zero,
        // which also avoids dividing by zero.
        get
        {
            int costValue = 0;
            // Magic stones are the default balance. Only the Ring case replaces it with the ring
            // balance.
            int balance = DRData.DRDataManager.Instance.EconomyManager.MagicStones;

            if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)
            {
                switch (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType)
                {
                    case EGachaConsumptionAmountConsumeType.Ring:
                    {
                        costValue = (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.RingCostPerDraw != null) ? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.RingCostPerDraw.Amount : 0;
                        balance = DRData.DRDataManager.Instance.EconomyManager.Ring;
                        break;
                    }
                    case EGachaConsumptionAmountConsumeType.MagicStone:
                    {
                        costValue = (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CostPerDraw != null) ? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CostPerDraw.Amount : 0;
                        break;
                    }
                }
            }

            if (costValue == 0)
            {
                return 0;
            }

            // Integer division drops any remainder, so 250 rings at a cost of 100 give 2 draws.
            return balance / costValue;
        }
    }

    /// <summary>
    /// レアガチャの最大回数までで、何回引くかを取得する
    /// </summary>
    public static int PossibleActiveRareGachaCount
    {
        get
        {
            int possibleCount = DRGachaUtility.PossibleRareGachaCount;
            int maxDrawCount = DRGachaUtility.RareGachaMaxDrawCount;

            // Takes the smaller of the affordable count and the maximum. For example, 25
            // affordable with a maximum of 10 gives 10. With no table selected both are 0, so the
            // result is 0.
            return (possibleCount >= maxDrawCount) ? maxDrawCount : possibleCount;
        }
    }

    /// <summary>
    /// 活性状態のフレンドガチャの引ける回数を取得
    /// </summary>
    public static int PossibleFriendGachaCount
    {
        get
        {
            int costPoint = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount;
            int playerFriendPoint = DRData.DRDataManager.Instance.EconomyManager.FriendPoints;
            // Integer division: 1250 friend points at a cost of 200 per draw give 6 draws.
            return playerFriendPoint / costPoint;
        }
    }

    /// <summary>
    /// フレンドガチャの最大回数までで、何回引くかを取得する
    /// </summary>
    public static int PossibleActiveFriendGachaCount
    {
        get
        {
            int possibleCount = DRGachaUtility.PossibleFriendGachaCount;
            int maxDrawCount = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.MaxDrawCount;

            // Caps the affordable count at the active friend point table's MaxDrawCount, the same
            // way the rare gacha version does.
            return (possibleCount >= maxDrawCount) ? maxDrawCount : possibleCount;
        }
    }

	/// <summary>
	/// 時間表示が24:00表示に対応していない端末用にサポートする
	/// </summary>
	/// <returns>24:00表示に変更した文字列</returns>
	/// <param name="timeToString">時間が文字列に変換されたデータ</param>
	public static string TimeToStringSupport24Hour( string timeToString )
	{
		// Only the exact string "00:00" is rewritten. "00:30" and every other value come back
		// unchanged.
		if( timeToString.Equals( "00:00" ) == true )
		{
			timeToString = "24:00";
		}

		return timeToString;
	}

    /// <summary>
    /// レアガチャの最大引けるガチャ回数
    /// </summary>
    public static int RareGachaMaxDrawCount
    {
        get
        {
            // Returns 0 when no rare gacha table is selected.
            return (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null) ? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.MaxDrawCount : 0;
        }
    }
}
