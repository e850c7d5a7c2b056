/*
 * Builds talk line records from the talk_elements table: each holds one spoken line, its speaker
 * and an optional shake effect. Rows are loaded either all at once by the dictionary overload or
 * one at a time by id, and both paths go through CreateInstance, which reads columns by position
 * in the order SELECT_ALL lists them. The speaker is kept only as an id until LinkDataReferences
 * looks it up through the talk manager, so a bulk-loaded record has no TalkChara until that step
 * runs.
 */
namespace DRData
{
    // ----------------------------------------------
    // TalkElementテーブル
    // ----------------------------------------------
    public class DRDataTalkElement : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Shake parameters read from the shake column's JSON. Damping, Diff and Interval are
        /// already divided by 1000 when stored here.
        /// </summary>
        public class ShakeData
        {
            public int Count;
            public float Damping;
            public float Diff;
            public float Interval;
            public ShakeData(int count, float damping, float diff, float interval)
            {
                this.Count = count;
                this.Damping = damping;
                this.Diff = diff;
                this.Interval = interval;
            }
        }

        /// <summary>
        /// The talk_chara_id from the row, kept until LinkDataReferences turns it into TalkChara.
        /// </summary>
        long _charaID;

        /// <summary>
        /// The column order here must match the cursor order in CreateInstance. The single-row
        /// overload appends a WHERE clause to this text, which is why it ends with a space.
        /// </summary>
        static readonly string SELECT_ALL = "SELECT id , talk_chara_id , serif, shake FROM talk_elements ";

        public DRDataTalkChara TalkChara { get; private set; }
        public string Serif { get; private set; }
        public ShakeData Shake { get; private set; }

        public DRDataTalkElement( long id, string serif, long charaID, ShakeData shake )
            : base( id )
        {
            this.Serif = serif;
            this._charaID = charaID;
            this.Shake = shake;
        }

        #region IDRDatabaseInitialized

        public override void InitializeFromDB()
        {
        }

        #endregion IDRDatabaseInitialized

        #region IDRInterProcessDataReferences

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();

            // Resolved through the manager, which loads the character from the DB and caches it if
            // it is not cached yet.
            TalkChara = DRDataManager.Instance.TalkManager.GetCharaData( _charaID );
        }

        #endregion IDRInterProcessDataReferences

        /// <summary>
        /// Bulk load: each row is created and added to the caller's dictionary without being
        /// linked, because the manager links everything afterwards. An exception ends the loop
        /// without any report, and rows added before it stay in the dictionary.
        /// </summary>
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataTalkElement> talkElementDict )
        {
            var dBManager = DRDatabaseManager.Instance;

            try
            {
                using( var reader = dBManager.ExecuteQuery( SELECT_ALL ) )
                {
                    if( reader.HasRows )
                    {
                        while( reader.Read() )
                        {
                            DRDataTalkElement instance = CreateInstance( reader );
                            instance.InitializeFromDB();
                            talkElementDict.Add( instance.ID, instance );
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch( System.Exception )
            {
            }
        }

        /// <summary>
        /// DB から指定行を取得し返す
        /// </summary>
        /// <param name="id">ID.</param>
        public static DRDataTalkElement LoadFromDB( long id )    // long
        {
            var dBManager = DRDatabaseManager.Instance;

            DRDataTalkElement instance = null;
            try
            {
                // The statement builder is shared, so it is emptied before the statement is
                // rebuilt.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( SELECT_ALL );
                // Example: id 42 gives "SELECT ... FROM talk_elements WHERE id = 42 ".
                CommandStatementBuilder.AppendFormat( "WHERE id = {0} ", id );

                using( var reader = dBManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        // Only the first returned row is used.
                        reader.Read();

                        instance = CreateInstance( reader );
                        instance.InitializeFromDB();
                        // A single-row load links at once because it runs on demand, outside the
                        // manager's bulk link pass. The method returns null if no row matches or
                        // the query throws.
                        instance.LinkDataReferences();
                    }
                    else
                    {
                    }
                }
            }
            catch( System.Exception )
            {
            }

            return instance;
        }

        static DRDataTalkElement CreateInstance( Mono.Data.Sqlite.SqliteDataReader reader )
        {
            int cursor = 0;
            long id = reader.GetInt64( cursor ); // id
            cursor++;
            long charaID = reader.GetInt64( cursor ); // talk_chara_id
            cursor++;
            string serif = reader.GetString( cursor );  // serif
            cursor++;
            // The shake column is the fourth one selected, at index 3.
            ShakeData shakeData =  CreateShakeData( reader, cursor );  // shake
            cursor++;
            var instance = new DRDataTalkElement( id, serif, charaID, shakeData );
            return instance;
        }

        static ShakeData CreateShakeData( Mono.Data.Sqlite.SqliteDataReader reader, int readIndex )
        {
            // A NULL column becomes a null string that is passed to the JSON parser.
            string rawShakeData = reader.IsDBNull( readIndex ) ? ( string ) null : reader.GetString( readIndex );
            Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(rawShakeData);
            // The element has no shake data when the text does not parse into a JSON object.
            if(json == null)
                return null;
            // Example: {"count":3,"damping":500,"diff":20,"interval":100} gives Count 3, Damping
            // 0.5, Diff 0.02 and Interval 0.1.
            return new ShakeData(
                (int) json.GetNumber("count"),
                (float) json.GetNumber("damping") / 1000f,
                (float) json.GetNumber("diff") / 1000f,
                (float) json.GetNumber("interval") / 1000f
            );
        }
    }
}
