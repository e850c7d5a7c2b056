using UnityEngine;

using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerRandom : DRDataActiveSkillActionPlayer
	{
		public List<SkillElement> SkillElements { get; private set; }

		public bool IsSelectable { get; private set; }

		private DRSkillConditionSetCtrl SkillConditionSetCtrl { get; set; }

		public DRDataActiveSkillActionPlayerRandom (long id) : base (id)
		{
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT params ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
				
				SqliteDataReader	query	= databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int intColumn = 0;
					
					query.Read ();
					
					string json = (query.IsDBNull (intColumn)==true) ? null : query.GetString (intColumn);
					++intColumn;
					IDictionary<string, object> data = MiniJSON.Json.Deserialize (json) as IDictionary<string, object>;
					SetSkillElements (data);
					SetCondition (data);
				}
				else
				{
#if _MASSIVE_DEBUG
					Debug.LogError ("[master_player_active_skill_action] Data not found where ID: " + ID);
#endif
				}
				query.Dispose ();
			}
			catch (Exception e)
			{
#if _MASSIVE_DEBUG
				Debug.LogException (e);
#endif
			}
		}

		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();
		}

		private void SetSkillElements (IDictionary<string, object> skillParams)
		{
			SkillElements = new List<SkillElement>();
			
			if (skillParams == null
				|| !skillParams.ContainsKey ("normal_unit_skill_ids")
				|| !skillParams.ContainsKey ("super_unit_skill_ids"))
			{
				return;
			}
			
			IsSelectable = skillParams.ContainsKey ("selectable") ? skillParams["selectable"].ToString () == "1" : false;

			IList<object> normalUnitSkillIds = (IList<object>)skillParams["normal_unit_skill_ids"];
			IList<object> superUnitSkillIds = (IList<object>)skillParams["super_unit_skill_ids"];
			IList<object> weights = skillParams.ContainsKey("weights") ? (IList<object>)skillParams["weights"] : null;

			int accumulativeWeight = 0;
			for (int i = 0; i < normalUnitSkillIds.Count; i++)
			{
				int weight = (weights == null) ? 1 : Convert.ToInt32 (weights[i]);
				accumulativeWeight += weight;

				SkillElements.Add (new SkillElement (i, (long)normalUnitSkillIds[i], (long)superUnitSkillIds[i], weight, accumulativeWeight));
			}
		}
		
		private void SetCondition (IDictionary<string, object> skillParams)
		{
			SkillConditionSetCtrl = new DRSkillConditionSetCtrl (skillParams);
		}

		public struct SkillElement : IEquatable<SkillElement>
		{
			public long normalUnitSkillId;
			private DRDataActiveSkillPlayer normalUnitSkill;
			
			private DRDataActiveSkillActionPlayer normalUnitSkillAction;
			
			private long superUnitSkillId;
			private DRDataActiveSkillPlayer superUnitSkill;
			
			private DRDataActiveSkillActionPlayer superUnitSkillAction;
			
			private int accumulativeWeight;
			
			public SkillElement (int id, long normalUnitSkillId, long superUnitSkillId, int weight, int accumulativeWeight) : this ()
			{
				this.Id = id;
				this.normalUnitSkillId = normalUnitSkillId;
				this.superUnitSkillId = superUnitSkillId;
				this.Weight = weight;
				this.accumulativeWeight = accumulativeWeight;
			}
			
			public int Id { get; private set; }
			public int Weight { get; private set; }

			public SkillElement CloneWithAccumulativeWeight (int accumulativeWeight)
			{
				return new SkillElement (Id, normalUnitSkillId, superUnitSkillId, Weight, accumulativeWeight);
			}

			public bool Draw (int v, out DRDataActiveSkillActionPlayer normalUnitSkillAction, out DRDataActiveSkillActionPlayer superUnitSkillAction)
			{
				if(v < accumulativeWeight)
				{
					normalUnitSkillAction = NormalUnitSkillAction();
					superUnitSkillAction = SuperUnitSkillAction();
					return true;
				}
				normalUnitSkillAction = null;
				superUnitSkillAction = null;
				return false;
			}
			
			public bool Equals (SkillElement other)
			{
				return this.Id == other.Id;
			}
			
			public override int GetHashCode ()
			{
				return Id;
			}
			
			public DRDataActiveSkillActionPlayer NormalUnitSkillAction ()
			{
				if (normalUnitSkillAction == null)
					normalUnitSkillAction = DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction (normalUnitSkillId);
				
				return normalUnitSkillAction;
			}

			public DRDataActiveSkillPlayer NormalUnitSkill ()
			{
				if (normalUnitSkill == null)
					normalUnitSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill (normalUnitSkillId);
				
				return normalUnitSkill;
			}
			
			public DRDataActiveSkillActionPlayer SuperUnitSkillAction ()
			{
				if (superUnitSkillAction == null)
					superUnitSkillAction = DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction (superUnitSkillId);
				
				return superUnitSkillAction;
			}
			
			public DRDataActiveSkillPlayer SuperUnitSkill ()
			{
				if (superUnitSkill == null)
					superUnitSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill (superUnitSkillId);
				
				return superUnitSkill;
			}
		}
		
		public void SelectSkill (long skillID, out DRDataActiveSkillActionPlayer normalUnitSkillAction, out DRDataActiveSkillActionPlayer superUnitSkillAction)
		{
			normalUnitSkillAction = null;
			superUnitSkillAction = null;
			
			foreach (SkillElement iterator in SkillElements)
			{
				if (skillID == iterator.normalUnitSkillId)
				{
					normalUnitSkillAction = iterator.NormalUnitSkillAction();
					superUnitSkillAction = iterator.SuperUnitSkillAction();
				}
			}
		}
		
		public List<DRDataActiveSkillPlayer> GetNormalSkills ()
		{
			List<DRDataActiveSkillPlayer> normalSkillList = new List<DRDataActiveSkillPlayer> ();
			
			for (int i = 0; i < SkillElements.Count; ++i)
			{
				DRDataActiveSkillPlayer normalSkill = SkillElements[i].NormalUnitSkill ();
				
				if (normalSkill != null)
				{
					normalSkillList.Add (normalSkill);
				}
			}
			
			return normalSkillList;
		}

		public bool SkillConditionDictIsEffective ()
		{
			return SkillConditionSetCtrl.IsEffective;
		}

		public Dictionary<long, bool> SkillConditionDict (List<DRDataPlayerUnitInstance> partyUnits)
		{
			SkillConditionSetCtrl.Valid (partyUnits);
			return SkillConditionSetCtrl.SkillConditionDict;
		}

		public bool ContainsChargeSkill ()
		{
			foreach (SkillElement skillElement in SkillElements)
			{
				DRDataActiveSkillPlayer skill = skillElement.NormalUnitSkill ();
				if (skill.Action.ContainsChargeSkill())
					return true;
			}
			return false;
		}
	}
}
