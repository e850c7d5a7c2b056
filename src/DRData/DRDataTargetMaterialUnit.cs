/*
 * Holds one row of target_material_units: a material base unit and either one target base unit id
 * or lists of target elements and classes. LoadFromDB groups rows by material base unit id,
 * creating each list the first time a material appears, and CheckTargetMaterialUnit in the table
 * manager uses those lists to decide whether a material may be used for a target.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 指定ユニットへ進化するための素材選択情報
	/// 選択可能なユニットをターゲットユニットに戻すためのデータ
	/// </summary>
	public class DRDataTargetMaterialUnit : ADRDatabaseInitializedData
	{
		#region Properties
		public long MaterialBaseUnitId { get; private set; }
		/// <summary>
		/// Null when the column is NULL; a set id means the element and class lists are not
		/// consulted.
		/// </summary>
		public long? TargetBaseUnitId { get; private set; }
		public List<EElement> TargetElement { get; private set; }
		public List<EClass> TargetClass { get; private set; }
		#endregion

		#region Public Method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataTargetMaterialUnit(long id, long material_unit_id, long? target_unit_id, List<EElement> targetElement, List<EClass> targetClass)
			: base(id)
		{
			this.MaterialBaseUnitId = material_unit_id;
			this.TargetBaseUnitId = target_unit_id;
			this.TargetElement = targetElement;
			this.TargetClass = targetClass;
		}


		/// <summary>
		/// DBからの読み込み
		/// </summary>
		public override void InitializeFromDB()
		{

		}


		/// <summary>
		/// DBからターゲット素材ユニット取得
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, List<DRDataTargetMaterialUnit>> TargetMaterialUnitDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery("SELECT id, material_base_unit_id, target_base_unit_id, target_trademark, target_class FROM target_material_units"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int colIndex = 0;
							long id = reader.GetInt64(colIndex);
							++colIndex;
							long material = reader.GetInt64(colIndex);
							++colIndex;
							// NULL columns map to null values, which leave that condition
							// unchecked in CheckTargetMaterialUnit.
							long? target = null;
							if (reader.IsDBNull(colIndex) == false)
							{
								target = reader.GetInt64(colIndex);
							}
							++colIndex;

							List<EElement> targetElement = null;
							if (reader.IsDBNull(colIndex) == false)
							{
								// The target_trademark column is parsed with
								// DRDataEquipment.GetElementFlag into an element list.
								string strFlag = reader.GetString(colIndex);
								targetElement = DRDataEquipment.GetElementFlag(strFlag);
							}
							++colIndex;

							List<EClass> targetClass = null;
							if (reader.IsDBNull(colIndex) == false)
							{
								string strFlag = reader.GetString(colIndex);
								targetClass = DRDataEquipment.GetClassFlag(strFlag);
							}
							++colIndex;

							DRDataTargetMaterialUnit targetMaterialUnit = new DRDataTargetMaterialUnit(id, material, target, targetElement, targetClass);
							// Example: two rows with material 10 end up in one list under key 10.
							if (TargetMaterialUnitDict.ContainsKey(material) == false)
							{
								TargetMaterialUnitDict.Add(material, new List<DRDataTargetMaterialUnit>());
							}
							TargetMaterialUnitDict[material].Add(targetMaterialUnit);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}

}
