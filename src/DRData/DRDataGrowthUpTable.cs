/*
 * Loads growth effect data from a table and type column named by the caller. LoadFromDB first
 * reads the distinct (name, type) pairs, then creates one DRDataGrowthUpTable per pair. Each
 * constructor at once runs its own query for that type's level-to-value rows. Exceptions are
 * swallowed at each step, leaving whatever was read before the failure.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{

    /// <summary>成長効果クラス</summary>
    public class DRDataGrowthUpTable : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Kept so that InitializeFromDB can rebuild the per-type query each time it is called,
        /// including the call from the constructor.
        /// </summary>
        private string _tableName;
        private string _typeColumn;

        public DRDataGrowthUpTable( string tableName, string typeColumn, long id, string name )
            : base( id )
        {
            Name = name;
            // Must exist before InitializeFromDB runs below, because that method clears it and
            // fills it.
            ValueDict = new DRDataDictionary<int, int>();

            _tableName = tableName;
            _typeColumn = typeColumn;

            InitializeFromDB();
        }

        /// <summary>表示名</summary>
        public string Name { get; private set; }

        /// <summary>変動率</summary>
        public DRDataDictionary<int, int> ValueDict { get; private set; }

        /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
        public override void InitializeFromDB()
        {
            // 値情報をクリア.
            ValueDict.Clear();

            // The Clear above makes a repeated call reload the values instead of adding to them.
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            // 成長種類の名前テーブルの指定した名前の値情報をロード.
            try
            {
                // The shared static builder is reset to empty before each use. For example,
                // tableName "t", typeColumn "type" and ID 2 build "SELECT level, value FROM t
                // WHERE type = 2".
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( "SELECT level, value FROM " );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( _tableName );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( " WHERE " );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( _typeColumn );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( " = " );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( ID );

                using( SqliteDataReader reader = databaseManager.ExecuteQuery( ADRDatabaseInitializedData.CommandStatementBuilder.ToString() ) )
                {
                    if( reader.HasRows == true )
                    {
                        while( reader.Read() == true )
                        {
                            int level = reader.GetInt32( 0 );
                            int value = reader.GetInt32( 1 );

                            // Keyed by level and mapped to that level's value.
                            ValueDict.Add( level, value );
                        }
                    }
                    else
                    {
                        // なかったことにする.
                    }
                }
            }
            catch( Exception )
            {
                // なかったことにする.
            }
        }

        /// <summary>ロード後に参照データのリンク処理</summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        /// <summary>成長効果.DBから全てのデータをロードする。</summary>
        public static void LoadFromDB( ref DRDataDictionary<int, DRDataGrowthUpTable> growthUpTableDict,
            string tableName, string typeColumn )
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            List<string> nameList = new List<string>();
            List<int> typeList = new List<int>();

            // 成長の種類一覧を取得する.
            try
            {
                // DISTINCT applies to the (name, type) pair, so a type stored with two names gives
                // two rows.
                using( SqliteDataReader reader = databaseManager.ExecuteQuery( string.Format( "SELECT DISTINCT name, {0} FROM {1}", typeColumn, tableName ) ) )
                {
                    if( reader.HasRows == true )
                    {
                        while( reader.Read() == true )
                        {
                            int index = 0;
                            nameList.Add( reader.GetString( index ) ); index++;
                            typeList.Add( reader.GetInt32( index ) ); index++;
                        }
                    }
                    else
                    {
                        // なかったことにする
                    }
                }

                // 成長の種類一覧から、各種類の成長変動データ（レベル→変動率）の一覧をロード.
                for( int index = 0; index < typeList.Count; index++ )
                {
                    string name = nameList[index];
                    int type = typeList[index];

                    // The listing reader is already closed here. Each constructor then runs its
                    // own query, one per type, in the order the pairs were read.
                    DRDataGrowthUpTable data = new DRDataGrowthUpTable( tableName, typeColumn, type, name );

                    // Keyed by the type value, which is also the instance ID used in the WHERE
                    // clause.
                    growthUpTableDict.Add( type, data );
                }
            }
            catch( Exception )
            {
                // なかったことにする.
            }
        }
    }
}
