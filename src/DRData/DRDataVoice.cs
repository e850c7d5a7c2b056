/*
 * Loads unit voice rows, friend links, friend requests and player profiles from the local SQLite
 * store into in-memory objects. Voice rows are read in bulk into a dictionary of lists keyed by
 * set id. Friend, request and player objects each read one row by id in their constructor. They
 * then resolve their references to other objects in a separate LinkDataReferences pass: friend and
 * request objects keep only the other user's id until that pass fetches the player, and the player
 * fills its leader units in its own pass. DRAssistUser wraps a player, with or without a friend
 * record, for display.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

using static DRUtility;


namespace DRData
{
	/// <summary>
	/// DRデータ ユニットごとの喋る音声
	/// </summary>
	public class DRDataVoice : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Values arrive already converted; LoadFromDB turns the stored integers into float and
		/// bool before calling this.
		/// </summary>
		public DRDataVoice( long id, EVoiceType type, float length, float delay, int voiceID, bool skipSkillAttackVoice ) : base( id )
		{
			Type = type;
			Length = length;
			Delay = delay;
			VoiceID = voiceID;
			IsSkipSkillAttackVoice = skipSkillAttackVoice;
		}

		public EVoiceType Type { get; private set; }
		public float Delay { get; private set; }
		public float Length { get; private set; }
		public int VoiceID { get; private set; }
		public bool IsSkipSkillAttackVoice { get; private set; }

		public override void InitializeFromDB()
		{
		}


		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

		/// <summary>
		/// Zero and negative ids both count as having no voice, e.g. VoiceID 0 gives false.
		/// </summary>
		public bool HasVoiceID { get { return 0 < VoiceID; } }
		
		
		/// <summary>
		/// Fills the caller's dictionary in place with every unit_voices row, grouped by set_id in
		/// reader order; an existing list for a set is appended to rather than replaced.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<long, List<DRDataVoice>> voiceDict )
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				using( SqliteDataReader reader = dbManager.ExecuteQuery( "SELECT id , set_id , voice_type , length , voice_id , is_skip_skill_attack_voice , delay_time FROM unit_voices " ) )
				{
					if( reader.HasRows )
					{
						while( reader.Read() )
						{
							// The index i walks the SELECT column list in order, so the query
							// string and these reads must stay in the same order; delay_time is
							// last in the query even though the constructor takes it before
							// voiceID.
							int i = 0;
							long id = reader.GetInt64( i ); i++;
							long setID = reader.GetInt64( i ); i++;
							EVoiceType voiceType = (EVoiceType)reader.GetInt32( i ); i++;
							// length is stored as an integer and converted by
							// Data.DBIntegerToFloat; delay_time below goes through the same
							// conversion.
							float length = Data.DBIntegerToFloat( reader.GetInt32( i ) ); i++;
							int voiceID = reader.GetInt32( i ); i++;

							// A NULL is_skip_skill_attack_voice reads as false; i is advanced
							// either way so delay_time stays at index 6.
							bool includeExtendData = (reader.IsDBNull( i ) == false);
							bool skipSkillAttackVoice = (true == includeExtendData) ? (Data.DBIntegerToBool( reader.GetInt32( i ) )) : false; i++;

							float delay = Data.DBIntegerToFloat( reader.GetInt32( i ) ); i++;
							DRDataVoice voiceData = new DRDataVoice( id, voiceType, length, delay, voiceID, skipSkillAttackVoice );
							// A null result is treated as the first row of this set, so a new list
							// is registered under setID before the voice is added.
							List<DRDataVoice> voiceDataList = voiceDict.DRGetValue( setID, false );
							if( null == voiceDataList )
							{
								voiceDataList = new List<DRDataVoice>();
								voiceDict.Add( setID, voiceDataList );
							}
							voiceDataList.Add( voiceData );
						}
					}
					else
					{						// Error : データが上がって来なかった
					}
				}
			}
			catch( Exception e )
			{				// SQLite Exception : 
			}
		}
	}




	/// <summary>
	/// ユーザー情報 + 友達フラグ + 口コミ日時 の統合データ
	/// </summary>
	public class DRAssistUser
	{
		/// <summary>
		/// Default DateTime with zero ticks, returned by RegistDate for non-friends; it equals the
		/// new DateTime(0) that DRDataFriend uses for a missing created_at.
		/// </summary>
		static readonly DateTime INVALID_DATE = new DateTime();

		/// <summary>
		/// プレイヤーデータ。友達データから任意で取得。
		/// </summary>
		public DRDataPlayer Player { get; private set; }

		/// <summary>
		/// 口コミ可能かどうか
		/// </summary>
		public bool CanGetPoint { get; private set; }

		/// <summary>
		/// 友達情報
		/// </summary>
		DRDataFriend Friend { get; set; }

		/// <summary>
		/// 友達かどうか
		/// </summary>
		public bool IsFriend { get { return ( null != Friend ); } }

		/// <summary>
		/// お気に入り中かどうか
		/// </summary>
		public bool Favorite { get { return ( IsFriend && Friend.Favorite ); } }

		/// <summary>
		/// お気に入り/友達登録した日時
		/// </summary>
		public DateTime RegistDate { get { return ( IsFriend ? Friend.FriendFixDate : INVALID_DATE ); } }

		/// <summary>
		/// Requires Player to be set, as both constructors assign it from their argument.
		/// </summary>
		public bool IsDummyUser { get { return ( Player.IsDummyUser ); } }

		/// <summary>
		/// One-line dump for logging; a null Player prints as "null", and a non-friend shows
		/// Favorite False and the zero-tick RegistDate.
		/// </summary>
		public string ParametersToString()
		{
			return ( String.Format( "UserID=[{0}],Name=[{1}],IsFriend=[{2}],Favorite=[{3}],CanGetPoint=[{4}],RegistDate=[{5}])",
									Player == null ? "null" : Player.ID.ToString(),
									Player == null ? "null" : Player.Name,
									IsFriend,
									Favorite,
									CanGetPoint,
									RegistDate
									)
					);
		}

		/// <summary>
		/// 友達情報から生成するコンストラクタ
		/// ロビー/ネットモードや、相手が友達の状態などで使用する
		/// </summary>
		/// <param name="friend">友達情報</param>
		/// <param name="getPoint">口コミ状態</param>
		public DRAssistUser( DRDataFriend friend, bool getPoint )
		{
			// The player is copied from the friend now, so the friend should already have passed
			// LinkDataReferences, which is where the shown code assigns its Player; a later relink
			// of the friend is not reflected here.
			Player = friend.Player;
			Friend = friend;
			CanGetPoint = getPoint;
		}

		/// <summary>
		/// ユーザー一時情報から生成するコンストラクタ
		/// 表示だけしたい（他人データ、ガチャに挑戦したユーザーなど）場合はこちら
		/// 友達情報は仮であり表示が不完全になることがある為、すぐに破棄すること
		/// </summary>
		/// <param name="other">他人のプレイヤー情報</param>
		/// <param name="getPoint">口コミしても良い状態か</param>
		public DRAssistUser( DRDataPlayer other, bool getPoint )
		{
			// With no friend record, IsFriend and Favorite are false and RegistDate is
			// INVALID_DATE.
			Player = other;
			Friend = null;
			CanGetPoint = getPoint;
		}
	}




	/// <summary>
	/// Friend database class, only for display purpose.
	/// </summary>
	public class DRDataFriend : ADRDatabaseInitializedData
	{
		public DRDataPlayer Player { get; set; }
		/// <summary>
		/// Holds friend_user_id from the row until LinkDataReferences resolves it into Player.
		/// </summary>
		private int userID;
		public bool Favorite { get; private set; }
		public DateTime FriendFixDate { get; private set; }
		/// <summary>
		/// Both forward to Player, so they need Player to be linked first.
		/// </summary>
		public DRDataPlayerUnitInstance LeaderUnit { get { return Player.LeaderUnit; } }
		public List<DRDataPlayerUnitInstance> LeaderUnits { get { return Player.LeaderUnits; } }

		/// <summary>
		/// 新しい友達かどうかのフラグ
		/// </summary>
		public bool IsNew { get { return DRDataManager.Instance.UserManager.GetFriendIsNew(this); } }

		/// <summary>
		/// 励ました出した際にサーバーに問い合わせるために、メモリ上にだけ持つフラグ
		/// </summary>
		public bool IsYellTransmited { get; set; }

		public DRDataFriend( long id ) : base( id )
		{
			// The row is read immediately, while Player stays unset until LinkDataReferences runs.
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				// Resetting the length clears the shared builder, so the previous statement's text
				// does not end up in front of this one.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT * FROM user_friends WHERE id = " );
				CommandStatementBuilder.Append( ID );
				SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( reader.HasRows )		// if there is data
				{
					reader.Read();
					// Reading through ToString and Convert accepts the value whether SQLite
					// returns it as an integer or as text.
					userID = Convert.ToInt32( reader["friend_user_id"].ToString() );
					Favorite = false;
					// Only a stored 1 sets Favorite; NULL, 0 or any other value such as 2 leave it
					// false.
					if( false == reader.IsDBNull( reader.GetOrdinal( "favorite" ) ) )
					{
						if( 1 == Convert.ToInt32( reader["favorite"].ToString() ) )
						{
							Favorite = true;
						}
					}
					// A missing created_at becomes a zero-tick date rather than an exception.
					FriendFixDate = reader.IsDBNull( reader.GetOrdinal( "created_at" ) ) ? new DateTime( 0 ) : Data.StringToDateTime( reader["created_at"].ToString() );
				}
				else
				{						// Error : データが上がって来なかった
				}
				reader.Dispose();
			}
			catch( Exception e )
			{				// SQLite Exception : 
			}
		}

		public override void LinkDataReferences()
		{
			Player = DRDataManager.Instance.UserManager.GetPlayer( userID, true );
		}
	}



	/// <summary>
	/// Friend request database class, only for display purpose.
	/// </summary>
	public class DRDataFriendRequest : ADRDatabaseInitializedData
	{
		/// <summary>
		/// status of a user_friend_requests row: Send while the request waits for an answer.
		/// </summary>
		public enum Status
		{
			Send = 1,
		}

		public DRDataPlayer Player { get; private set; }
		/// <summary>
		/// The id of the other party, whichever side sent the request; it is resolved into Player
		/// in LinkDataReferences.
		/// </summary>
		private long userID;
		public DRDataPlayerUnitInstance LeaderUnit { get { return Player.LeaderUnit; } }
		public DateTime TimeRequested { get; private set; }
		public bool IsMyRequest { get; private set; }

		public DRDataFriendRequest( long id ) : base( id )
		{
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT * FROM user_friend_requests WHERE id = " );
				CommandStatementBuilder.Append( ID );
				SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( reader.HasRows )		// if there is data
				{
					reader.Read();
					// A NULL requested_at becomes a zero-tick date, as in DRDataFriend.
					TimeRequested = reader.IsDBNull( reader.GetOrdinal( "requested_at" ) ) ? new DateTime( 0 ) : Data.StringToDateTime( reader["requested_at"].ToString() );
					long requesterID = Convert.ToInt64( reader["user_id"].ToString() );
					long requestedID = Convert.ToInt64( reader["requested_user_id"].ToString() );
					// Orientation follows the local player id, e.g. with PlayerID 10, user_id 10
					// and requested_user_id 20 give userID 20 and IsMyRequest true, and the
					// reverse gives userID 20 and false. If neither column matches, userID stays
					// 0.
					if( requesterID == DRDataUserManager.PlayerID )
					{
						userID = requestedID;
						IsMyRequest = true;
					}
					else if( requestedID == DRDataUserManager.PlayerID )
					{
						userID = requesterID;
						IsMyRequest = false;
					}
					else
					{
						// Error : If you see executing this, live stranded.
					}
				}
				else
				{						// Error : データが上がって来なかった
				}
				reader.Dispose();
			}
			catch( Exception e )
			{				// SQLite Exception : 
			}
		}

		public override void LinkDataReferences()
		{
			Player = DRDataManager.Instance.UserManager.GetPlayer( userID, true );
		}

	}




	/// <summary>
	/// Player database class, only for display purpose.
	/// </summary>
	public class DRDataPlayer : ADRDatabaseInitializedData
	{
		public string UUID { get; private set; }
		
		public string Name { get; private set; }
		public int Level { get; private set; }
		public int LevelMax { get; private set; }
		public int Experience { get; private set; }
		public int Stamina { get; private set; }
		public int StaminaMax { get; private set; }
		public DateTime StaminaLastUpdate { get; private set; }
		public long CurrentSelectParty { get; private set; }
		public int PartyCostMax { get; private set; }
		public string Greeting { get; private set; }
		public int IsBlackList { get; private set; }
		public string AccountTransferEmail { get; private set; }
		public string AccountTransferPassword { get; private set; }
		public DateTime TutorialEndDate { get; private set; }
		public DateTime LastAccessDate { get; private set; }
		public string PlatformType { get; private set; }
		public string DeviceID { get; private set; }
		public string AppVer { get; private set; }
		public string ReviewVersion { get; private set; }
		public int SecretType { get; private set; }
		public string SecretCode { get; private set; }
		public string InviteCode { get; private set; }
		public int HelperCountFrend { get; set; }
		public int HelperCountNoFrend { get; set; }
		public bool InviteFlag { get; set; }

		public DateTime? LastTakeBattleDate { get; private set; }

		public EElement Element { get; private set; }

		/// <summary>
		/// Set in InitializeFromDB when this row is the local player; it decides whether leader
		/// units come from the main party or from user_units.
		/// </summary>
		private bool isMyPlayer = false;
		/// <summary>
		/// Unit ids to resolve into leaderUnitList: read from user_units for other players, or
		/// replaced by ids passed to SetLeaderUnitList.
		/// </summary>
		private List<long> leaderUnitIds = new List<long>();

		// Deprecated. Use LeaderUnits instead.
		public DRDataPlayerUnitInstance LeaderUnit
		{
			get
			{
				DRDataPlayerUnitInstance leaderUnit = null;
				// For the local player, the first unit of the main party is used and LeaderUnits
				// is ignored; for others, it is the first entry of LeaderUnits, or null when that
				// list is empty.
				if( true == isMyPlayer )
				{
					if( 0 < DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList.Count )
					{
						leaderUnit = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0];
					}
				}
				else
				{
					leaderUnit = ( 0 == LeaderUnits.Count ) ? null : LeaderUnits[0];
				}

				return leaderUnit;
			}
		}

		// List of Player's Leaders, first index is Main Leader, rest are Supporters.
		private List<DRDataPlayerUnitInstance> leaderUnitList = new List<DRDataPlayerUnitInstance>();

		/// <summary>
		/// Returns the live list, which SetLeaderUnitList clears and refills, so a held reference
		/// sees those changes.
		/// </summary>
		public List<DRDataPlayerUnitInstance> LeaderUnits { get { return leaderUnitList; } }

		/// <summary>
		/// 一日の最大励ましエール送信回数
		/// </summary>
		public int MaxYellTransmissionNumber { get; private set; }

		/// <summary>
		/// 現在の一日の励ましエール送信回数
		/// </summary>
		public int AddYellTransmissionNumber { get; private set; }

		/// <summary>
		/// マジックコインフィードバックの残り回数
		/// </summary>
		public int MagicCoinFeedbackNumber { get; private set; }

		public string LobiRecExID { get; private set; }
		public string LobiRecEncIv { get; private set; }

		/// <summary>
		/// Loads the row at once; LeaderUnits stays empty until LinkDataReferences runs.
		/// </summary>
		public DRDataPlayer( long id ) : base( id )
		{
			InitializeFromDB();
		}

		/// <summary>
		/// ゲスト(架空)ユーザーかどうか
		/// </summary>
		public bool IsDummyUser { get { return ( ID >= DRConstant.Database.DummyUserIdMin ); } }

		public override void InitializeFromDB()
		{
			// Clearing first keeps a repeated load from appending to ids from an earlier read.
			leaderUnitIds.Clear();
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				// The outer join keeps the user row when there is no user_transfers row; email and
				// password are then NULL and go through the nullable parsers.
				CommandStatementBuilder.Append( "SELECT users.*, email, password " );
				CommandStatementBuilder.Append( "FROM users LEFT OUTER JOIN user_transfers ON users.id = user_transfers.user_id " );
				CommandStatementBuilder.Append( "WHERE users.id = " );
				CommandStatementBuilder.Append( ID );
				SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( reader.HasRows )			// if there is data
				{
					reader.Read();
					UUID = reader.ParseToNullableString( "uuid" );

					Name = reader.ParseToNullableString( "name" );

					// A NULL trademark maps to element value 0.
					Element = ( EElement )reader.ParseToNullableInt( "trademark", 0 );

					Level = reader.ParseToInt( "level" );
					LevelMax = reader.ParseToNullableInt( "level_limit", 0 );
					Experience = reader.ParseToInt( "exp" );
					Stamina = reader.ParseToInt( "stamina" );
					StaminaMax = reader.ParseToInt( "max_stamina" );
					StaminaLastUpdate = reader.ParseToNullableDateTime( "stamina_recovered_at" );
					CurrentSelectParty = reader.ParseToLong( "current_user_party_id" );
					PartyCostMax = reader.ParseToInt( "party_cost" );
					Greeting = reader.ParseToNullableString( "comment" );
					IsBlackList = reader.ParseToNullableInt( "blacklist" );
					AccountTransferEmail = reader.ParseToNullableString( "email" );
					AccountTransferPassword = reader.ParseToNullableString( "password" );
					TutorialEndDate = reader.ParseToNullableDateTime( "tutorial_ended_at" );
					LastAccessDate = reader.ParseToNullableDateTime( "accessed_at" );
					PlatformType = reader.ParseToNullableString( "platform_type" );
					DeviceID = reader.ParseToNullableString( "device_id" );
					AppVer = reader.ParseToString( "app_version" );
					ReviewVersion = reader.ParseToString( "user_review_version" );
					SecretType = reader.ParseToNullableInt( "secret_type" );
					SecretCode = reader.ParseToNullableString( "secret_code" );
					InviteCode = reader.ParseToNullableString( "invite_code" );

					MaxYellTransmissionNumber = reader.ParseToNullableInt( "max_yell_transmission_number" );
					AddYellTransmissionNumber = reader.ParseToNullableInt( "yell_addition_current_day" );

					MagicCoinFeedbackNumber = reader.ParseToNullableInt( "magic_coin_feedback_count" );

					LobiRecExID = reader.ParseToNullableString( "lobi_rec_id" );
					LobiRecEncIv = reader.ParseToNullableString( "lobi_rec_enc_iv" );

					// Player is my player if IDs are the same.
					isMyPlayer = ( ID == DRDataUserManager.PlayerID );
					
					// Name and comment are stored percent-escaped, so for example "a%20b" becomes
					// "a b".
					Name = Uri.UnescapeDataString( Name );
					Greeting = Uri.UnescapeDataString( Greeting );

					if( true == isMyPlayer )
					{
						// For the local player, InviteFlag comes from temporary game data, and a
						// non-empty temporary secret code overrides the stored one. A non-empty
						// invite code is also saved to player prefs under "InviteCode".
						InviteFlag = DRTemporaryGameData.DataSystem.InvitedFlag;
						if( false == string.IsNullOrEmpty( DRTemporaryGameData.Network.SecretCode ) )
						{
							SecretCode = DRTemporaryGameData.Network.SecretCode;
						}
						if( false == string.IsNullOrEmpty( InviteCode ) )
						{
							DRPlayerPrefs.SetString( "InviteCode", InviteCode );
						}
					}
					else
					{
						// For other players, every user_units row of this user is collected as a
						// leader id, in query order; the units themselves are looked up later in
						// LinkDataReferences.
						SqliteDataReader unitIdReader = dbManager.ExecuteQuery( "SELECT id FROM user_units WHERE user_id = " + ID );
						if( unitIdReader.HasRows )
						{
							while( unitIdReader.Read() )
							{
								leaderUnitIds.Add( unitIdReader.GetInt64( 0 ) );
							}
						}
						unitIdReader.Dispose();
					}

					// Dummy users get a fixed last-access time so that they always show as
					// offline.
					if (this.IsDummyUser)
					{
						// ゲストユーザーなら常にオフライン状態
						LastAccessDate = DateTime.Parse("2014/01/27 00:00:00");	// ここの値意味あるのかめっちゃ不安だけどオンラインじゃなかったら何でもいいか
					}
				}
				else
				{						// Error : データが上がって来なかった
				}
				reader.Dispose();
			}
			catch( Exception e )
			{				// SQLite Exception : 
			}
		}

		/// <summary>
		/// Set our Leader Unit List with the provided leader ID list.
		/// If none provided, then uses the leader ID list fetched from our DB.
		/// </summary>
		/// <param name="ids">Leader Id List</param>
		public void SetLeaderUnitList( List<long> ids = null )
		{
			// With null, the stored ids are used and left unchanged. With a list, the stored ids
			// are replaced by the ids of the units that were found, e.g. ids [5,6,7] with unit 6
			// not found give leader units 5 and 7 and stored ids [5,7].
			var list = ( null != ids ) ? ids : leaderUnitIds;
			bool overrideLeaderIDList = ( false == ( null == ids ) );
			if( true == overrideLeaderIDList )
			{
				leaderUnitIds.Clear();
			}

			leaderUnitList.Clear();

			foreach( long id in list )
			{
				var unit = DRDataManager.Instance.UnitManager.GetOtherPlayerUnit( id, true );
				if( null != unit )
				{
					// Each unit that is found is linked before it is exposed through LeaderUnits.
					unit.LinkDataReferences();
					leaderUnitList.Add( unit );
					if( true == overrideLeaderIDList )
					{
						leaderUnitIds.Add( unit.ID );
					}
				}
			}
		}

		public override void LinkDataReferences()
		{
			// Rebuilds the leader list from the ids read in InitializeFromDB; for the local player
			// those ids are empty, so LeaderUnits stays empty and LeaderUnit falls back on the
			// main party.
			SetLeaderUnitList();
		}

		/// <summary>
		/// Overwrites only Level and keeps every other field as loaded from the database.
		/// </summary>
		public void SetCloneDummyUserData( int level )
		{
			Level = level;
		}
	}
}
