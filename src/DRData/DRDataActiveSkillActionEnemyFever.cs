/*
 * Represents an enemy fever skill action with no data of its own. Both overrides only forward to
 * the base class, so loading and linking behave as in DRDataActiveSkillActionEnemy.
 */
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[フィーバー]のデータ.
    /// NOTE: 効果未定義のスキルのため、特にデータは持っていない.
    /// </summary>
    public class DRDataActiveSkillActionEnemyFever : DRDataActiveSkillActionEnemy
    {
        public DRDataActiveSkillActionEnemyFever(long id) : base(id) { }

        /// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();
        }


        /// <summary>データ間の参照リンク付け.</summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }
    }
}
