/*
 * Abstract base for units that forward their display, model and class data to a DRDataUnitBase.
 * Its own InitializeFromDB does nothing, and UnitBase, CollisionRadius and GunSet have protected
 * setters that subclasses assign.
 */
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
    public abstract class DRDataUnit : ADRDatabaseInitializedData
    {
        public DRDataUnit(long id) : base(id)
        {
            InitializeFromDB();
        }

        /// <summary> ユニットベース </summary>
        public DRDataUnitBase UnitBase { get; protected set; }

        /// <summary> 当たり判定の半径 </summary>
        public float CollisionRadius { get; protected set; }

        /// <summary> ギアセット </summary>
        public DRDataGunSet GunSet { get; protected set; }

        /// <summary>
        /// Every forwarding property dereferences UnitBase, so reading any of them before UnitBase
        /// is assigned throws a NullReferenceException.
        /// </summary>
        public int SortOrder { get { return UnitBase.SortOrder; } }
        public string Name { get { return UnitBase.Name; } }
        public string Description { get { return UnitBase.Description; } }
        public int Rank { get { return UnitBase.Rank; } }
        public EClass Class { get { return UnitBase.Class; } }
        public StringBuilder ImageFullPath { get { return UnitBase.ImageFullPath; } }
        public StringBuilder ImageFacePath { get { return UnitBase.ImageFacePath; } }
        public StringBuilder ImageSkillPath { get { return UnitBase.ImageSkillPath; } }
        public EElement Element { get { return UnitBase.Element; } }
        public int ModelBodyID { get { return UnitBase.ModelBodyID; } }
        public bool IsUseUniqueModelFaceTexture { get { return UnitBase.IsUseUniqueModelFaceTexture; } }
        public bool IsHumanoid { get { return UnitBase.IsHumanoid; } }
        public int SkeletonID { get { return UnitBase.SkeletonID; } }
        public bool IsModelCasting { get { return UnitBase.IsModelCasting; } }
        public bool ShowModel { get { return UnitBase.ShowModel; } }

        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// マスターデータとの紐付け
        /// </summary>
        public override void LinkDataReferences()
        {
            // Delegates directly to the base class's link step.
            base.LinkDataReferences();
        }
    }
}
