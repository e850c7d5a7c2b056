/*
 * Holds one evolution pattern: the unit it produces and the ordered list of material units it
 * needs. Materials are known first as unit IDs, either passed in or loaded by InitializeFromDB,
 * and are resolved into DRDataPlayerUnitBase objects by LinkDataReferences. The EvolutionUnit and
 * MaterialUnitList getters trigger that linking lazily the first time they find a null, so the
 * unit manager must already be loaded before either getter is read.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// ユニットの呼応進化パターンのデータハンドラクラス.
    /// </summary>
    public class DRDataEvolution : ADRDatabaseInitializedData
    {
        /// <summary>
        /// The given list is stored as this object's ID list, not copied, so later changes to it by
        /// the caller are seen here.
        /// </summary>
        public DRDataEvolution(long evolutionPatternID, long evolutionUnitID, List<long> materialUnitIDs)
            : base(evolutionPatternID)
        {
            _evolutionUnitID = evolutionUnitID;
            _materialUnitIDList = materialUnitIDs;

        }

        /// <summary>
        /// The field initializer for _materialUnitIDList runs before this body, so the list already
        /// exists when InitializeFromDB clears it.
        /// </summary>
        public DRDataEvolution(long id, long evolutionUnitID)
            : base(id)
        {
            _evolutionUnitID = evolutionUnitID;
            InitializeFromDB();
        }

        public DRDataPlayerUnitBase EvolutionUnit
        {
            get
            {
                // If GetPlayerUnitBase returns null for the evolution unit, every later read links
                // again.
                if(_evolutionUnit == null)
                {
                    LinkDataReferences();
                }
                return _evolutionUnit;
            }
        }

        public List<DRDataPlayerUnitBase> MaterialUnitList
        {
            get
            {
                if( _materialUnitList == null )
                {
                    LinkDataReferences();
                } 
                return _materialUnitList;
            }
        }

        /// <summary>
        /// データベースから該当IDのデータを初期化する.
        /// DB上の識別子ではない事に注意.
        /// </summary>
        override public void InitializeFromDB()
        {

            // Clearing first makes a repeated call replace the material IDs instead of appending
            // to them.
            _materialUnitIDList.Clear();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                // CommandStatementBuilder is reset to empty before use, since it is reused from
                // the base class.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT element_unit_id FROM unit_evolution_patterns ");
                CommandStatementBuilder.Append("INNER JOIN units ON element_unit_id = units.id ");
                CommandStatementBuilder.Append("INNER JOIN base_units ON units.base_unit_id = base_units.id ");
                CommandStatementBuilder.Append("WHERE unit_evolution_patterns.evolution_pattern_id = ");
                CommandStatementBuilder.Append(ID);
                // Materials come back sorted by the base unit's order_number, and that order
                // carries through to MaterialUnitList.
                CommandStatementBuilder.Append(" ORDER BY base_units.order_number");
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    while (data.Read())
                    {
                        // The column is read by name and converted through its string form to a
                        // long.
                        long id = Convert.ToInt64(data["element_unit_id"].ToString());
                        _materialUnitIDList.Add(id);
                    }
                }
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(string.Format("エラー:DRDataEvolution::InitializeFromDB(dataID=[{0}]", ID))
                    ;
            }

        }

        public override void LinkDataReferences()
        {
            // A fresh list is built on each call, so relinking replaces rather than duplicates the
            // resolved materials.
            _materialUnitList = new List<DRDataPlayerUnitBase>();

            _evolutionUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_evolutionUnitID);

            for(int idx = 0; idx < _materialUnitIDList.Count; ++idx)
            {
                DRDataPlayerUnitBase playerUnitBase = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_materialUnitIDList[idx]);
                _materialUnitList.Add(playerUnitBase);
            }
        }

        private long _evolutionUnitID;

        private List<long> _materialUnitIDList = new List<long>();

        private DRDataPlayerUnitBase _evolutionUnit;

        private List<DRDataPlayerUnitBase> _materialUnitList;
    }
}
