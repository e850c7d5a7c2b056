/*
 * Builds evolution tables from two queries and joins them in memory. One query groups
 * evolution_patterns rows by unit_id. The other groups element unit ids by evolution_pattern_id.
 * LoadFromDB then makes one DRDataEvolutionTable per unit_id, holding one DRDataEvolution per
 * pattern row with the pattern row id, the evolution unit id and that pattern's element list. Both
 * loaders swallow any exception and return what they had read up to that point, so a failed query
 * gives fewer or no tables instead of an error.
 */
namespace DRData{
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>進化入手テーブルクラス</summary>
public class DRDataEvolutionTable : ADRDatabaseInitializedData
{
    /// <summary>
    /// Holds the list passed to the constructor; LoadFromDB passes a new list per table, in the
    /// order the pattern rows were read.
    /// </summary>
    private List<DRDataEvolution> _evolutionList = null;
	
    /// <summary>コンストラクタ</summary>
    public DRDataEvolutionTable(long id, List<DRDataEvolution> evolutionList) : base (id)
	{
        _evolutionList = evolutionList;
	}
	
    /// <summary>
    /// The inner joins drop element rows whose unit or base unit is missing. Ordering by pattern id
    /// and then base_units.order_number puts each pattern's elements in order_number order, because
    /// LoadElementsFromDB appends them in read order.
    /// </summary>
    private static readonly string SELECT_ALL_ELEMENT =
        "SELECT " +
        "evolution_pattern_id, " +
        "element_unit_id " +
        "FROM unit_evolution_patterns " +
        "INNER JOIN units " +
        "ON element_unit_id = units.id " +
        "INNER JOIN base_units " +
        "ON units.base_unit_id = base_units.id " +
        "ORDER BY " +
        "unit_evolution_patterns.evolution_pattern_id , " +
        "base_units.order_number ";
    
    /// <summary>進化情報リスト</summary>
    public List<DRDataEvolution> EvolutionList
    {
        get
        {
            // リンクされていない.
            if( _evolutionList == null )
            {
                // データベースから改めてリンクする.
                LinkDataReferences();
            }
            
            return _evolutionList;
        }
    }

    /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
    public override void InitializeFromDB( )
    {
    }
    
    /// <summary>ロード後に参照データのリンク処理</summary>
    public override void LinkDataReferences( )
    {
        // Links in list order, and each entry resolves its own references.
        for( int i = 0; i < _evolutionList.Count; i++ )
        {
            _evolutionList[i].LinkDataReferences( );
        }
    }
    
	/// <summary>
	/// 進化パターンのデータをDBからロードする.
	/// </summary>
	public static void LoadFromDB(
		ref DRDataDictionary<long, DRDataEvolutionTable> evolutionTableDict )
	{
        // The outer key is unit_id, the inner key is the evolution_patterns id and the inner value
        // is evolution_unit_id; e.g. rows (7, 100, 101) and (8, 100, 102) give {100: {7: 101, 8:
        // 102}}.
        DRDataDictionary<long, DRDataDictionary<long, long>> evolutionList
            = LoadPatternsFromDB( );
        
        // Keyed by evolution_pattern_id, so the lookup below matches each pattern row's id against
        // these keys.
        DRDataDictionary<long, List<long>> elementList = LoadElementsFromDB( );
        
        foreach( var set in evolutionList )
        {
            // The unit_id becomes the table id, so there is one table per distinct unit_id.
            long id = set.Key;
            DRDataDictionary<long, long> setValue = set.Value;
            
            List<DRDataEvolution> evolutionDataList = new List<DRDataEvolution>( );
            foreach( var pair in setValue )
            {
                long beforeUnitId = pair.Key;
                long afterUnitId = pair.Value;
                // The lookup key is pair.Key, the pattern row id, and not a unit id; it matches
                // the evolution_pattern_id keys of elementList.
                List<long> elementIdList = elementList.DRGetValue( beforeUnitId, true );

                DRDataEvolution data =
                    new DRDataEvolution( beforeUnitId , afterUnitId , elementIdList );
                evolutionDataList.Add( data );
            }
            
            DRDataEvolutionTable evolveTable
                = new DRDataEvolutionTable( id , evolutionDataList );

            // Keyed by the table ID, which is the unit_id taken from the outer loop.
            evolutionTableDict.Add( evolveTable.ID , evolveTable );
        }
    }
    
    private static DRDataDictionary<long, DRDataDictionary<long, long>> LoadPatternsFromDB( )
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        
        DRDataDictionary<long, DRDataDictionary<long, long>> tableList
            = new DRDataDictionary<long, DRDataDictionary<long, long>>( );
        
        try
        {
            // The selected column order id, unit_id, evolution_unit_id must match the
            // post-incremented GetInt64 indices below.
            using( SqliteDataReader reader =
                  databaseManager.ExecuteQuery( "SELECT id , unit_id , evolution_unit_id FROM evolution_patterns" ) )
            {
                if( reader.HasRows == true )
                {
                    while( reader.Read( ) == true )
                    {
                        int i = 0;
                        // ID.
                        long id = reader.GetInt64( i++ );
                        long unitId = reader.GetInt64( i++ );
                        long evolutionUnitId = reader.GetInt64( i++ );

                        // A null result is treated as no group yet for this unit, so a new inner
                        // dictionary is created and registered before its first entry.
                        DRDataDictionary<long, long> evolutionUnitList
                            = tableList.DRGetValue( unitId, false );
                        
                        if( evolutionUnitList == null )
                        {
                            evolutionUnitList = new DRDataDictionary<long, long>( );
                            
                            tableList.Add( unitId , evolutionUnitList );
                        }
                        
                        // Each pattern row adds one entry, pattern id to evolution unit id, under
                        // its unit.
                        evolutionUnitList.Add( id , evolutionUnitId );
                    }
                }
                else
                {
                    // なかったことにする
                }
            }
        }
        catch( Exception )
        {
            // なかったことにする.
        }
        
        // An exception from the query or the reads lands in the catch, and the dictionary is
        // returned with the rows added so far.
        return tableList;
    }
    
    private static DRDataDictionary<long, List<long>> LoadElementsFromDB( )
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        
        DRDataDictionary<long, List<long>> tableList
            = new DRDataDictionary<long, List<long>>( );
        
        try
        {
            using( SqliteDataReader reader
                  = databaseManager.ExecuteQuery( SELECT_ALL_ELEMENT ) )
            {
                if( reader.HasRows == true )
                {
                    while( reader.Read( ) == true )
                    {
                        int i = 0;
                        // ID.
                        long evolutionId = reader.GetInt64( i++ );
                        long elementId = reader.GetInt64( i++ );
                        
                        // Same grouping as in LoadPatternsFromDB: a null result starts a new list
                        // for this pattern id.
                        List<long> elementUnitList = tableList.DRGetValue( evolutionId, false );
                        
                        if( elementUnitList == null )
                        {
                            elementUnitList = new List<long>( );
                            
                            tableList.Add( evolutionId , elementUnitList );
                        }
                        
                        // Appended in reader order, so the query's ORDER BY fixes the element
                        // order within a pattern.
                        elementUnitList.Add( elementId );
                    }
                }
                else
                {
                    // なかったことにする
                }
            }
        }
        catch( Exception )
        {
            // なかったことにする.
        }

        return tableList;
    }
}

} // DRData
