/*
 * Extension methods on ETrustyRank that give a rank its English and Japanese display names, its
 * gauge bar image name, and the rank after it, stopping at Master.
 */
namespace DRData
{
	public static class ETrustyRankExt
	{
		public static string enName( this ETrustyRank value )
		{
			// The array index is the rank's integer value; 0 gives an empty name, and any value
			// above 7 throws IndexOutOfRangeException.
			string[] names = new string[] { string.Empty, "Bronze", "Silver", "Gold", "Sapphire", "Ruby", "Diamond", "Master" };
			return names[(int)value];
		}

		public static string jpName( this ETrustyRank value )
		{
			// This array must keep the same order as the English list so that both map a value to
			// the same rank.
			string[] names = new string[] { string.Empty, "ブロンズ", "シルバー", "ゴールド", "サファイア", "ルビー", "ダイヤモンド", "マスター" };
			return names[(int)value];
		}

		public static string barImageName( this ETrustyRank value )
		{
			// A value with no case below returns an empty string.
			string imageName = string.Empty;
			switch ( value )
			{
				case ETrustyRank.Bronze:
					imageName = "Cmn_Gauge_Bar_Kizuna_Bronze";
					break;
				case ETrustyRank.Silver:
					imageName = "Cmn_Gauge_Bar_Element_Non";
					break;
				case ETrustyRank.Gold:
					imageName = "Cmn_Gauge_Bar_Element_Light";
					break;
				case ETrustyRank.Sapphire:
					imageName = "Cmn_Gauge_Bar_Element_Water";
					break;
				case ETrustyRank.Ruby:
					imageName = "Cmn_Gauge_Bar_Element_Fire";
					break;
				case ETrustyRank.Diamond:
					imageName = "Cmn_Gauge_Bar_Diamond";
					break;
				case ETrustyRank.Master:
					imageName = "Cmn_Gauge_Bar_Rainbow";
					break;
			}
			return imageName;
		}

		public static ETrustyRank nextRank( this ETrustyRank value )
		{
			ETrustyRank maxRank = ETrustyRank.Master;
			// Adds one to the integer value; Master, and any value above it, returns Master.
			if ( (int)value < (int)maxRank )
			{
				return (ETrustyRank)( (int)value + 1 );
			}
			return maxRank;
		}
	}
}
