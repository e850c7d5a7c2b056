/*
 * Master record of a unit. LoadFromDB reads every row of base_units and adds one DRDataUnitBase
 * per row to a dictionary keyed by id. It sets the fields directly, because the instance
 * InitializeFromDB is empty. The image path properties build their asset paths lazily from
 * SortOrder and cache them.
 */
using Mono.Data.Sqlite;
using DRData.DRDataExtension;
using System.Text;
using System.Collections.Generic;
using System;

namespace DRData
{
    public class DRDataUnitBase : ADRDatabaseInitializedData
    {
        public DRDataUnitBase(long id) : base(id)
        {
            InitializeFromDB();
        }

        /// <summary>
        /// The column order here must match the reads in LoadFromDB, which index columns by
        /// position starting at 0.
        /// </summary>
        private static string SELECT_ALL = "SELECT id , order_number , name , arousal_level , flavor , rank , unit_main_trademark_id , unit_class_id , unit_body , skeleton_id , is_model_casting , is_use_model_face_texture , is_humanoid , show_model FROM base_units ";

        /// <summary> 表示順 </summary>
        public int SortOrder { get; private set; }
        /// <summary> ユニット名 </summary>
        public string Name { get; private set; }
        /// <summary> 覚醒レベル </summary>
        public int ArousalLevel { get; private set; }
        /// <summary> ユニット説明 </summary>
        public string Description { get; private set; }

        /// <summary> 職 </summary>
        public EClass Class { get; private set; }
        /// <summary> レアリティー </summary>
        public int Rank { get; private set; }
        /// <summary> 属性 </summary>
        public EElement Element { get; private set; }
        /// <summary> スケルトンID </summary>
        public int SkeletonID { get; private set; }

        StringBuilder _imageFullPath;
        /// <summary> 全身画像のパス </summary>
        public StringBuilder ImageFullPath
        {
            get
            {
                // Built once and cached: SortOrder 7 gives
                // texture/unit_full/tex_unit_full_0007.bin, and any SortOrder of 0 or less uses
                // 0001. The same StringBuilder is returned each time, so appending to it alters
                // the path for every later reader.
                if (_imageFullPath == null)
                {
                    _imageFullPath = new StringBuilder();
                    _imageFullPath.Append("texture/unit_full/tex_unit_full_");
                    _imageFullPath.Append((SortOrder <= 0) ? "0001" : SortOrder.ToString("D4"));
                    _imageFullPath.Append(".bin");
                }
                return _imageFullPath;
            }
        }

        StringBuilder _imageFacePath;
        /// <summary> 顔画像のパス </summary>
        public StringBuilder ImageFacePath
        {
            get
            {
                // Same lazy build and cache as ImageFullPath, in the unit_face folder.
                if (_imageFacePath == null)
                {
                    _imageFacePath = new StringBuilder();
                    _imageFacePath.Append("texture/unit_face/tex_unit_face_");
                    _imageFacePath.Append((SortOrder <= 0) ? "0001" : SortOrder.ToString("D4"));
                    _imageFacePath.Append(".bin");
                }
                return _imageFacePath;
            }
        }

        StringBuilder _imageSkillPath;
        /// <summary> スキルアイコン画像のパス </summary>
        public StringBuilder ImageSkillPath
        {
            get
            {
                // Same pattern again, in the unit_skill folder.
                if (_imageSkillPath == null)
                {
                    _imageSkillPath = new StringBuilder();
                    _imageSkillPath.Append("texture/unit_skill/tex_unit_skill_");
                    _imageSkillPath.Append((SortOrder <= 0) ? "0001" : SortOrder.ToString("D4"));
                    _imageSkillPath.Append(".bin");
                }
                return _imageSkillPath;
            }
        }

        /// <summary> モデルのボディID </summary>
        public int ModelBodyID { get; private set; }

        /// <summary> 固有の顔テクスチャを使うかのフラグ </summary>
        public bool IsUseUniqueModelFaceTexture { get; private set; }

        /// <summary> キャスト中のキャラモデルのパーツ選択用フラグ </summary>
        public bool IsModelCasting { get; private set; }

        /// <summary> 人型ユニットかどうかのフラグ </summary>
        public bool IsHumanoid { get; private set; }

        /// <summary> モデルの表示フラグ</summary>
        public bool ShowModel { get; private set; }

        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// マスターデータとの紐付け
        /// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        /// <summary>
        /// The dictionary is filled in place. An empty table or any exception returns early, and
        /// after an exception the rows added before the failing one stay in the dictionary.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUnitBase> unitDict)
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            try
            {
                using (SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            Int32 column = 0;
                            // Each row's instance is built with its id, so the constructor's empty
                            // InitializeFromDB runs once per row before the fields below are
                            // assigned.
                            DRDataUnitBase unitBase = new DRDataUnitBase(reader.GetInt64(column++));
                            unitBase.SortOrder = reader.GetInt32(column++);
                            unitBase.Name = reader.GetString(column++);
                            unitBase.ArousalLevel = reader.GetInt32(column++);
                            unitBase.Description = reader.GetString(column++);
                            unitBase.Rank = reader.GetInt32(column++);
                            // Rank, Element and Class come from the sixth, seventh and eighth
                            // SELECT columns; the two integers are cast directly to the enums.
                            unitBase.Element = (EElement)reader.GetInt32(column++);
                            unitBase.Class = (EClass)reader.GetInt32(column++);
                            // A NULL unit_body becomes model 0, and the nullable flag columns
                            // below default to false.
                            unitBase.ModelBodyID = reader.IsDBNull(column) ? 0 : reader.GetInt32(column);
                            column++;
                            // The first character of skeleton_id is dropped and the rest is
                            // parsed, so "s012" yields 12; an empty or non-numeric value throws
                            // and ends the whole load through the catch below.
                            unitBase.SkeletonID = Int32.Parse(reader.GetString(column++).Remove(0, 1));
                            unitBase.IsModelCasting = reader.IsDBNull(column) ? false : reader.GetInt32(column).DBIntegerToBool();
                            column++;
                            unitBase.IsUseUniqueModelFaceTexture = reader.IsDBNull(column) ? false : reader.GetInt32(column).DBIntegerToBool();
                            column++;
                            unitBase.IsHumanoid = reader.IsDBNull(column) ? false : reader.GetInt32(column).DBIntegerToBool();
                            column++;
                            // show_model is read without a NULL check, unlike the flags above.
                            unitBase.ShowModel = reader.GetInt32(column++).DBIntegerToBool();
                            // Keyed by the unit id read from the first column.
                            unitDict.Add(unitBase.ID, unitBase);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
