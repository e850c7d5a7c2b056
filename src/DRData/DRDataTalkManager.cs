/*
 * Owns the in-memory caches for talks, talk characters, talk lines and talk timelines, and wires
 * them together. When DRDataManager.PreloadData is set, InitializeFromDB fills every cache from
 * the DB and LinkDataReferences then resolves the cross references. When it is not set, the caches
 * start empty and the Get methods load single rows on demand and keep what they find. Records
 * loaded on demand link themselves, so the link pass runs only in preload mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// お喋り情報管理クラス
    /// </summary>
    public class DRDataTalkManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        public DRDataTalkManager()
        {
            // Talks are keyed by the string PurposeKey builds; the other caches are keyed by
            // numeric id. A timeline entry holds every timeline row for one talk_managed_id.
            _talksDict = new DRDataDictionary<string, DRDataTalk>();
            _talkCharasDict = new DRDataDictionary<long, DRDataTalkChara>();
            _talkElementsDict = new DRDataDictionary<long, DRDataTalkElement>();
            _talkTimelineListDict = new DRDataDictionary<long, List<DRDataTalkTimeline>>();
        }

        public void PostInitialization()
        {
        }

        public void InitializeFromNonThreadSafe()
        {
        }

        /// <summary>
        /// Inter process(prochain) のデータを追加
        /// セッション共通の場所から参照するデータをここで設定する
        /// ex. StringElementとStringのリンク. どちらのデータクラスからも参照される.
        /// </summary>
        public void LinkDataReferences()
        {
            if( DRDataManager.PreloadData )
            {
                // Linking needs every table loaded, so this runs after InitializeFromDB. Elements
                // resolve their characters and timelines resolve their elements through the Get
                // methods below, which fall back to a DB load on a cache miss.
                foreach( var data in _talksDict.Values )
                {
                    data.LinkDataReferences();
                }

                foreach( var data in _talkElementsDict.Values )
                {
                    data.LinkDataReferences();
                }

                foreach( var dataList in _talkTimelineListDict.Values )
                {
                    for( int i = 0; i < dataList.Count; ++i )
                    {
                        dataList[i].LinkDataReferences();
                    }
                }

                foreach( var data in _talkCharasDict.Values )
                {
                    data.LinkDataReferences();
                }
            }
        }

        /// <summary>
        /// DB からデータを追加.
        /// </summary>
        #region IDRDatabaseInitialized

        public void InitializeFromDB()
        {
            // Each step clears its cache before loading, so calling this again reloads the tables
            // instead of adding to them.
            InitializeFromDBTalkID();
            InitializeFromDBTalkChara();
            InitializeFromDBTalkElement();
            InitializeFromDBTalkTimeline();
        }

        #endregion IDRDatabaseInitialized

        public void InitializeFromDBTalkID()
        {
            _talksDict.Clear();

            if( DRDataManager.PreloadData )
            {
                DRDataTalk.LoadFromDB( ref _talksDict );
            }
        }

        public void InitializeFromDBTalkElement()
        {
            _talkElementsDict.Clear();

            if( DRDataManager.PreloadData )
            {
                DRDataTalkElement.LoadFromDB( ref _talkElementsDict );
            }
        }

        public void InitializeFromDBTalkTimeline()
        {
            _talkTimelineListDict.Clear();
            if( DRDataManager.PreloadData )
            {
                DRDataTalkTimeline.LoadFromDB( ref _talkTimelineListDict );
            }
        }

        public void InitializeFromDBTalkChara()
        {
            _talkCharasDict.Clear();
            if( DRDataManager.PreloadData )
            {
                DRDataTalkChara.LoadFromDB( ref _talkCharasDict );
            }
        }

        /// <summary>
        /// talk_chara_idからTalkCharaデータを引く
        /// </summary>
        public DRDataTalkChara GetCharaData( long id )
        {
            // A null here is treated as a cache miss, so the row is loaded and cached. When the
            // load returns null (no row, or a failed query), nothing is cached and the next call
            // queries again.
            var data = _talkCharasDict.DRGetValue( id, false );
            if( data == null )
            {
                data = DRDataTalkChara.LoadFromDB( id );
                if( data != null )
                {
                    _talkCharasDict.Add( id, data );
                }
            }

            return data;
        }

        /// <summary>
        /// talk_element_idからTalkElementデータを引く
        /// </summary>
        public DRDataTalkElement GetTalkElementData( long id )
        {
            // Same cache-then-load pattern as GetCharaData, used by timelines when they link their
            // talk line.
            var data = _talkElementsDict.DRGetValue( id, false );
            if( data == null )
            {
                data = DRDataTalkElement.LoadFromDB( id );
                if( data != null )
                {
                    _talkElementsDict.Add( id, data );
                }
            }

            return data;
        }

        /// <summary>
        /// talk_managed_idからTalkTimelineデータ(リスト)を引く
        /// </summary>
        /// <returns>The timeline data.</returns>
        public List<DRDataTalkTimeline> GetTalkTimelineData( long talkManagedID )
        {
            // The cached value is the whole list for one talk_managed_id. An id with no rows
            // yields null rather than an empty list, and that null is not cached.
            var data = _talkTimelineListDict.DRGetValue( talkManagedID, false );
            if( data == null )
            {
                data = DRDataTalkTimeline.LoadFromDB( talkManagedID );
                if( data != null )
                {
                    _talkTimelineListDict.Add( talkManagedID, data );
                }
            }

            return data;
        }

        /// <summary>
        /// お喋り情報を指定する.
        /// </summary>
        /// <returns>The talk.</returns>
        /// <param name="purpose_type">Purpose type.</param>
        /// <param name="purpose_id">Purpose identifier.</param>
        public DRDataTalk GetTalk( ETalkPurposeType purpose_type, long purpose_id )
        {
            string key = PurposeKey( purpose_type, purpose_id );

            // Same caching as the id lookups, keyed by PurposeKey. DRDataTalk.LoadFromDB takes the
            // type and id themselves rather than the key.
            var data = _talksDict.DRGetValue( key, false );
            if( data == null )
            {
                data = DRDataTalk.LoadFromDB( purpose_type, purpose_id );
                if( data != null )
                {
                    _talksDict.Add( key, data );
                }
            }

            return data;
        }

        private string PurposeKey( ETalkPurposeType purpose_type, long purpose_id )
        {
            // Joins the enum's integer value and the id without a separator; for example, purpose
            // type 1 and id 23 give "123".
            return ( ( int ) purpose_type ).ToString() + purpose_id.ToString();
        }

        public void DebugAllSaveDataDelete()
        {
            DRTalkSystemPlayerPrefs.DebugAllSaveDataDelete();
        }

        /// <summary>
        /// Created in the constructor and cleared by the matching InitializeFromDB method before
        /// each bulk load.
        /// </summary>
        private DRDataDictionary<string, DRDataTalk> _talksDict;
        private DRDataDictionary<long, DRDataTalkElement> _talkElementsDict;
        private DRDataDictionary<long, List<DRDataTalkTimeline>> _talkTimelineListDict;
        private DRDataDictionary<long, DRDataTalkChara> _talkCharasDict;
    }
}
