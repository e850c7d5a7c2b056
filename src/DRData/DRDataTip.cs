/*
 * Holds one tip text from the tips table. LoadFromDB adds each row to the caller's dictionary
 * keyed by its id, and the two initialization overrides do nothing because the constructor
 * supplies all data.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
public class DRDataTip : ADRDatabaseInitializedData
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DRDataTip(long id, string description) : base(id)
    {
        Description = description;
	}

    /// <summary>
    /// Tips文章
    /// </summary>
    public string Description { get; protected set; }

	/// <summary>
	/// Initializes the from D.
	/// </summary>
	public override void InitializeFromDB () {}

	/// <summary>
	/// Links the data references.
	/// </summary>
	public override void LinkDataReferences () {}

    /// <summary>
    /// Tips情報のロード
    /// </summary>
    /// <param name="tipDict">Tip dict.</param>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataTip> tipDict)
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        try
        {
            using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id , description FROM tips"))
            {
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        var id = reader.GetInt64(0);
                        // A NULL description makes GetString throw. The outer catch then stops the
                        // load and keeps the tips already added.
                        var description = reader.GetString(1);
                        var tip = new DRDataTip(id, description);
                        // A duplicate id throws in Add and likewise ends loading at that row.
                        tipDict.Add(tip.ID, tip);
                    }
                }
                else{
                    // 該当レコードなしの場合
                }
            }
        } catch (Exception e) {}
	}
}
}
