/*
 * Abstract base for activated-skill actions, holding a motion and an effect id that only
 * subclasses set. Its database and linking overrides are empty, so each subclass loads its own
 * data.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	/// <summary>
	/// 発動スキルのアクションのベースクラス
	/// </summary>
	public abstract class DRDataActiveSkillAction : ADRDatabaseInitializedData {
		
		public DRDataActiveSkillAction(Int64 id) : base(id) {
		}

		public ESkillMotion Motion { get; protected set; }
		public int EffectID { get; protected set; }

		public override void InitializeFromDB ()
		{

		}


		public override void LinkDataReferences ()
		{

		}
	} // public abstract class DRDataActiveSkillAction : ADRDatabaseInitializedData
} // namespace DRData
