/*
 * Models one step of a talk sequence from the talk_timelines table. A step records which window
 * shows it, the tap count, an optional talk line, the icon side, blackout and visibility flags,
 * and an optional window position. Rows are grouped into lists by talk_managed_id, either all at
 * once into the manager's dictionary or one list per id on demand. The talk line is kept as an id
 * and resolved through the talk manager in LinkDataReferences; the bulk path leaves that to the
 * manager, while the single-id path does it immediately.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DRData
{
    // -------------------------------
    //
    // TalkTimelineテーブル
    //
    // -------------------------------
    public class DRDataTalkTimeline : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Three-state flag: None stands for a NULL column, and False and True for a stored 0 or 1.
        /// </summary>
        public enum StateType
        {
            None = -1,

            False,
            True
        }

        public DRDataTalkTimeline( long id,
                                 long talkManagedID,
                                 int tapCount,
                                 int windowID,
                                 long? talkElementID,
                                 int? iconSideType,
                                 int? blackOut,
                                 int? visibility,
                                 int? posX,
                                 int? posY )
            : base( id )
        {

            _talkManagedID = talkManagedID;
            TapCount = tapCount;
            WindowID = windowID;
            _talkElementID = talkElementID;
            IconSideType = iconSideType;
           
            // NULL columns stay null here; BlackOut and Visibility report them as None.
            _blackOut = blackOut.HasValue ? ( StateType ) blackOut.Value : ( StateType? ) null;
            _visibility = visibility.HasValue ? ( StateType ) visibility.Value : ( StateType? ) null;

            PosX = posX;
            PosY = posY;
        }

        #region プロパティ

        /// <summary>
        /// お喋りインスタンス
        /// </summary>
        public DRDataTalkElement TalkElementData { get; private set; }

        /// <summary>
        /// ウィンドウをタップした回数
        /// </summary>
        public int TapCount { get; private set; }

        /// <summary>
        /// ウィンドウID
        /// </summary>
        public int WindowID { get; private set; } 

        /// <summary>
        /// アイコン側：右か左か
        /// </summary>
        public int? IconSideType { get; private set; }

        /// <summary>
        /// ブラックアウトするかどうか
        /// </summary>
        public StateType BlackOut
        {
            get
            {
                // Example: a NULL black_out column gives None (-1), and a stored 1 gives True.
                return ( StateType ) ( _blackOut == null ? -1 : ( int ) _blackOut );
            }
        }

        /// <summary>
        /// メッセージウィンドウの表示可否
        /// </summary>
        public StateType Visibility
        {
            get
            {
                // Same mapping as BlackOut, applied to the visibility column.
                return ( StateType ) ( _visibility == null ? -1 : ( int ) _visibility );
            }
        }

        /// <summary>
        /// メッセージウィンドウX位置
        /// </summary>
        public int? PosX { get; private set; }

        /// <summary>
        /// メッセージウィンドウY位置
        /// </summary>
        public int? PosY { get; private set; }

        #endregion

        #region IDRDatabaseInitialized

        public override void InitializeFromDB()
        {
        }

        #endregion IDRDatabaseInitialized

        #region IDRInterProcessDataReferences

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();

            // Cleared first so that a record whose talk_element_id is NULL ends up with no
            // element, even if it is linked again.
            TalkElementData = null;

            if( _talkElementID != null )
            {
                // The manager returns its cached element, or loads and caches it from the DB. A
                // missing row leaves TalkElementData null.
                TalkElementData = DRDataManager.Instance.TalkManager.GetTalkElementData( (long)_talkElementID );
            }
        }

        #endregion IDRInterProcessDataReferences

        /// <summary>
        /// The column order must match the reads in CreateInstance.
        /// </summary>
        static string SELECT_ALL = "SELECT id , talk_managed_id , tap_count , window_id , talk_element_id , icon_side_type , black_out , visibility , window_pos_x , window_pos_y FROM talk_timelines ";

        /// <summary>
        /// Each row is appended to the list for its talk_managed_id, and that list is created when
        /// the first row for the id arrives. Lists keep the order in which the reader returns rows.
        /// Records are not linked here. An exception ends the load without any report, and the
        /// lists built so far are kept.
        /// </summary>
        public static void LoadFromDB( ref DRDataDictionary<long, List<DRDataTalkTimeline>> talkTimelineDict )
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
                            DRDataTalkTimeline instance = CreateInstance( reader );
                            instance.InitializeFromDB();

                            var talkTimelineList = talkTimelineDict.DRGetValue( instance._talkManagedID, false );
                            if( talkTimelineList == null )
                            {
                                talkTimelineList = new List<DRDataTalkTimeline>();
                                talkTimelineDict.Add( instance._talkManagedID, talkTimelineList );
                            }

                            talkTimelineList.Add( instance );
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
        /// DB から指定行を取得し返す（TalkManagedのidから取得する）
        /// </summary>
        /// <param name="talkManagedID">TalkManagedのid</param>
        public static List<DRDataTalkTimeline> LoadFromDB( long talkManagedID )
        {
            var dBManager = DRDatabaseManager.Instance;

            // Stays null when no row matches, so callers get null rather than an empty list.
            List<DRDataTalkTimeline> talkTimelineList = null;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( SELECT_ALL );
                // Example: talkManagedID 7 appends "WHERE talk_managed_id = 7 ".
                CommandStatementBuilder.AppendFormat( "WHERE talk_managed_id = {0} ", talkManagedID );

                using( var reader = dBManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        talkTimelineList = new List<DRDataTalkTimeline>();

                        while( reader.Read() )
                        {
                            DRDataTalkTimeline instance = CreateInstance( reader );
                            instance.InitializeFromDB();
                            // Linked right away because on-demand loads do not go through the
                            // manager's bulk link pass.
                            instance.LinkDataReferences();

                            talkTimelineList.Add( instance );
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

            return talkTimelineList;
        }

        static DRDataTalkTimeline CreateInstance( Mono.Data.Sqlite.SqliteDataReader reader )
        {
            int cursor = 0;
            long id = reader.GetInt64( cursor );   // id
            cursor++;
            long talkManagedId = reader.GetInt64( cursor );   // talk_managed_id
            cursor++;
            int tapCount = reader.GetInt32( cursor );   // tap_count
            cursor++;
            int windowID = reader.GetInt32( cursor );   // window_id
            cursor++;
            // From here on, each nullable column is checked with IsDBNull before it is read. The
            // first four columns are read without a NULL check.
            long? talkElementId = reader.IsDBNull( cursor ) ? ( long? ) null : reader.GetInt64( cursor );    // talk_element_id
            cursor++;
            int? iconSideType = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor );  // icon_side_type
            cursor++;

            int? blackOut = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor );    // black_out
            cursor++;
            int? visibility = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor ); // visibility
            cursor++;
            int? posX = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor );   // window_pos_x
            cursor++;
            int? posY = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor );   // window_pos_y
            cursor++;

            var instance = new DRDataTalkTimeline ( id, talkManagedId, tapCount, windowID, talkElementId,
                iconSideType, blackOut, visibility, posX, posY );
            return instance;
        }

        #region   パラメータ

        /// <summary>
        /// These initial values are overwritten by the constructor, which stores null for a NULL
        /// column.
        /// </summary>
        private StateType? _blackOut = StateType.None;                                //ブラックアウトするかどうか
        private StateType? _visibility = StateType.None;                              //メッセージウィンドウの表示可否
        private long _talkManagedID;                                                  //管理ID
        /// <summary>
        /// Null means the row has no talk line.
        /// </summary>
        private long? _talkElementID = 0;                                             //お喋りID

        #endregion

    }
}
