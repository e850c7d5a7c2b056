/*
 * Records which player unit, by ID, is a doping target. LoadFromDB builds one object per
 * doping_units row and stores only the unit ID in each. The DRDataPlayerUnitBase itself is looked
 * up from the unit manager in LinkDataReferences. Unit therefore stays null until that call is
 * made, after the units are loaded.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// ドーピング対象ユニットの情報クラス
	/// </summary>
	public class DRDataDopedUnit : ADRDatabaseInitializedData
	{
		/// <summary>
		/// プレイヤーユニット
		/// </summary>
		public DRDataPlayerUnitBase Unit { get; protected set; }


		/// <summary>
		/// ユニットID
		/// </summary>
		private long _unitID;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataDopedUnit( long id, long unit_id ) : base( id )
		{
			this._unitID = unit_id;
            // InitializeFromDB is empty, so this call sets nothing; Unit is filled only by
            // LinkDataReferences.
            this.InitializeFromDB();
		}

		/// <summary>
		/// データの初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// リンクデータの構築
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			// Resolves the stored ID through the unit manager; the result is whatever
			// GetPlayerUnitBase returns for that ID, and calling again replaces it.
			this.Unit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase( _unitID );
		}

        /// <summary>
        /// データベースからデータを読込みます。
        /// </summary>
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataDopedUnit> dopedUnitDict )
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery(
                "SELECT "
                    + "id "
					+ ", unit_id"
                + " FROM doping_units"
                ) )
                {
					// ドーピング対象ユニットの情報を読込みます。
                    if( sqlReader.HasRows )
                    {
                        while( sqlReader.Read() )
                        {
                            int index = 0;

							// ユニットを一意に表す ID
                            long id = sqlReader.GetInt64( index++ );

                            // プレイヤーユニット ID
                            long unitID = sqlReader.GetInt64( index++ );

							// ドーピング対象ユニットクラスを生成します。
                            DRDataDopedUnit dopedUnit = new DRDataDopedUnit( id, unitID );

							// ドーピング対象ユニットクラスの情報をディクショナリへ追加します。
                            dopedUnitDict.Add( dopedUnit.ID, dopedUnit );
                        }
                    }
                    else
                    {
					}
                }

            }
            catch( System.Exception e )
            {
                // A failing query or row is logged here and ends the load; rows already added
                // remain in the dictionary.
                Debug.LogException( e );
            }
        }

	}
}
