/*
 * Abstract base for activated skills: subclasses set the name and description, and may override
 * the initialization, reference-linking and action-linking hooks, which do nothing here.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	/// <summary>
	/// 発動スキルのベースクラス
	/// </summary>
	public abstract class DRDataActiveSkill : ADRDatabaseInitializedData {

		public DRDataActiveSkill(Int64 id) : base(id) {
		}

		public string Name {
			get;
			protected set;
		}
		public string Description {
			get;
			protected set;
		}
		public override void InitializeFromDB ()
		{

		}
		public override void LinkDataReferences ()
		{

		}
		public virtual void LinkSkillAcition()
		{

		}
	}
}
