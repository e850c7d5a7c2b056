/*
 * Skill action data with no fields of its own; loading and linking only run the base class steps.
 */
using UnityEngine;


using Mono.Data.Sqlite;


namespace DRData
{
	public class DRDataActiveSkillActionPlayerLeaderHelperExtraAction : DRDataActiveSkillActionPlayer
	{
		public DRDataActiveSkillActionPlayerLeaderHelperExtraAction (long id) : base (id)
		{
			
		}

		/// <summary>
		/// No extra columns are read, so this action holds only what the base class loads.
		/// </summary>
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();
		}
	}
}
