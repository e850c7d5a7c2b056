/*
 * Loads one row of user_invites by its id and links it to the invite definition it points at. The
 * constructor runs the query, so InviteID and InviteCount are set as soon as an instance exists.
 * Invites is resolved lazily from MiscManager by InviteID. LoadFromDB lists every row id and
 * constructs each entry, which costs one extra query per row. It then stores each entry under its
 * InviteID.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
public class DRDataUserInvites : ADRDatabaseInitializedData
{
	/// <summary>
	/// Cache for Invites, filled by LinkDataReferences.
	/// </summary>
	private DRDataInvites _invites;

    /// <summary>
	/// コンストラクタ
	/// </summary>
	public DRDataUserInvites (long id) : base(id)
    {
		InitializeFromDB();
	}
	
    /// <summary>
    /// 招待
	/// </summary>
	public DRDataInvites Invites
	{
        get
        {
		    if(_invites == null){
                // A null result from the lookup is retried on every later read.
                LinkDataReferences();
			}
		    return _invites;
		}
	}

    /// <summary>
    /// 招待ID
    /// </summary>
    public long InviteID{ get; private set; }

    /// <summary>
    /// 招待カウント
    /// </summary>
    public int InviteCount{ get; private set; }

    /// <summary>
    /// データベースから情報を初期化する。
    /// </summary>
    public override void InitializeFromDB ()
	{
		DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        try
        {
			CommandStatementBuilder.Length = 0;
			CommandStatementBuilder.Append("SELECT invite_id, invite_count FROM user_invites ");
			// The id is formatted straight into the SQL text.
			CommandStatementBuilder.AppendFormat("WHERE id = {0}", ID);

            using (SqliteDataReader reader = databaseManager.ExecuteQuery(
				CommandStatementBuilder.ToString()))
            {
                if (reader.HasRows)
                {
                    // When no row matches, InviteID and InviteCount stay 0.
                    reader.Read();
					int SkipCount = 0;
					InviteID = reader.GetInt64(SkipCount++);
					InviteCount = reader.GetInt32(SkipCount++);
                }
                else
                {
                    // 該当レコードなしの場合
                }
            }
		}
        catch (Exception e)
        {}
	}

    /// <summary>
    /// データ参照をリンクする。
    /// </summary>
    public override void LinkDataReferences ()
	{
		// Depends on InviteID, so it is only meaningful after InitializeFromDB has run.
		_invites = DRDataManager.Instance.MiscManager.GetInvites(InviteID);
	}


    /// <summary>
    /// SQLiteからユーザ招待情報を読み込む
    /// </summary>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserInvites> inviteDict)
	{
		DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
		try
		{
			using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id FROM user_invites"))
            {
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
						// The constructor issues its own query for this id.
						DRDataUserInvites item = new DRDataUserInvites(reader.GetInt64(0));
						// Entries are keyed by InviteID, not by the row id. A second row with the same
						// invite id is logged and skipped.
						try
						{
							inviteDict.Add(item.InviteID, item);
						}
						catch (ArgumentException e)
						{
							UnityEngine.Debug.LogException(e);
						}
					}
                }
            }
		}
        catch (Exception e)
        {
			// Any other failure is logged and ends loading, keeping the entries added so far.
			UnityEngine.Debug.LogException(e);
		}
	}

}
}
