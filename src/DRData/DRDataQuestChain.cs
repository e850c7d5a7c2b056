namespace DRData
{
	/// <summary>
	/// クエストチェーンデータ.
	/// </summary>
	public class DRDataQuestChain
	{
		/// <summary>
		/// クエストグループ.
		/// </summary>
		/// <value>The quest.</value>
		public DRDataQuestGroup Group { get; private set; }

		/// <summary>
		/// クエスト.
		/// </summary>
		/// <value>The quest.</value>
		public DRDataQuest Quest { get; private set; }

		/// <summary>
		/// Neither this nor the other references are checked, so any may be null as passed in.
		/// </summary>
		public DRDataRoute Route { get; private set; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestChain(DRDataQuestGroup group, DRDataQuest quest, DRDataRoute route)
		{
			// Holds a group, a quest and a route together with no database loading of its own.
			this.Group = group;
			this.Quest = quest;
			this.Route = route;
		}
	}


}
