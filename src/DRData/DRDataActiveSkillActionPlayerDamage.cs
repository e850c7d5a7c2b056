using UnityEngine;
using System;
using Boomlagoon.JSON;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerDamage : DRDataActiveSkillActionPlayer
	{
		public int AmountFixed { get; private set; }
		public float AmountFactor { get; private set; }
		public EElement Element { get; private set; }
		public bool[] ModifierFlags { get; private set; }
		public float? FactorHPLow { get; private set; }
		public float? FactorHPHigh { get; private set; }
		public EDeathAnimation DeathAnimation { get; private set; }
		
		public bool[] TargetElementFlags { get; private set; }
		public bool[] TargetClassFlags { get; private set; }
		
		public EConditionType ConditionType { get; protected set; }
	
		public float? DamageFactor { get; private set; }
		public int DamageMin { get; private set; }
		
		private long? _effectivePatternID;
		private DRDataEffectivePattern _effectivePattern;
		public int[] PositionEffectiveLevels
		{
			get
			{
				if (_effectivePattern == null)
					return null;

				return _effectivePattern.PositionEffectiveLevels;
			}
		}

		public bool IsSummon { get; private set; }
		public int? SummonID { get; private set; }
		
		public EAmountType AmountType { get; private set; }
		public int Recover { get; private set; }
		public float RecoverPercentage { get; private set; }
		
		public bool DisableSummonImage { get; private set; }
		
		public DRDataActiveSkillActionPlayerDamage (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager	databaseManager	= DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("damage_value_fixed , damage_value_ratio , damage_trademark , damage_factor , damage_characteristic , damage_minimum , ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("effective_range_id , correction_pinch_hp , correction_enough_hp , death_motion , god_summon_id , ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("recover , recover_percentage , disable_summon_image ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
				
				SqliteDataReader	query	= databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int	intColumn	= 0;
					int? tempRecover = null;
					float? tempRecoverPercentage	= null;
					
					query.Read ();
					
					TargetClassFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
					
					TargetElementFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
					
					ConditionType = (EConditionType)((query.IsDBNull (intColumn)==true) ? 1 : query.GetInt32 (intColumn));
					++intColumn;
	
					AmountFixed = query.GetInt32 (intColumn);
					++intColumn;
	
					AmountFactor = Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;
	
					Element = (EElement)query.GetInt32 (intColumn);
					++intColumn;
	
					DamageFactor = (query.IsDBNull (intColumn)==true) ? (float?)null : Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;

					ModifierFlags = Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
					
					DamageMin = (query.IsDBNull (intColumn)==true) ? 1 : query.GetInt32 (intColumn);
					++intColumn;

					_effectivePatternID	= (query.IsDBNull (intColumn)==true) ? (long?)null : query.GetInt64 (intColumn);
					++intColumn;

					FactorHPLow = (query.IsDBNull (intColumn)==true) ? (float?)null : Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;
					
					FactorHPHigh = (query.IsDBNull (intColumn)==true) ? (float?)null : Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;
					
					DeathAnimation = (EDeathAnimation)query.GetInt32 (intColumn);
					++intColumn;	
					
					SummonID = (query.IsDBNull (intColumn)==true) ? null : (int?)query.GetInt32 (intColumn);
					++intColumn;	

					tempRecover = (query.IsDBNull (intColumn)==true) ? null : (int?)query.GetInt32 (intColumn);
					++intColumn;

					tempRecoverPercentage = (query.IsDBNull (intColumn)==true) ? null : (float?)Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;

					DisableSummonImage = (query.IsDBNull (intColumn)==true) ? false : Data.DBIntegerToBool (query.GetInt32 (intColumn));
					++intColumn;
						
					IsSummon = SummonID.HasValue;
					
					if(!tempRecover.HasValue
						&& !tempRecoverPercentage.HasValue)
					{
						AmountType = EAmountType.None;
						Recover = 0;
						RecoverPercentage = 0.0f;
					}
					else if(tempRecover.HasValue)
					{
						AmountType = EAmountType.Fixed;
						Recover = tempRecover.Value;
						RecoverPercentage = tempRecoverPercentage.GetValueOrDefault ();
					}
					else
					{
						AmountType = EAmountType.Ratio;
						Recover = 0;
						RecoverPercentage = tempRecoverPercentage.Value;
					}
						
					if (TargetElementFlags != null 
						&& TargetElementFlags.Length != 6)
					{
#if _MASSIVE_DEBUG
						Debug.LogError (ID + " : TargetElementFlags.Length = " + TargetElementFlags.Length);
#endif
					}
					
					if (TargetClassFlags != null 
						&& TargetClassFlags.Length != 17)
					{
#if _MASSIVE_DEBUG
						Debug.LogError (ID + " : TargetClassFlags.Length = " + TargetClassFlags.Length);
#endif
					}
				}
				else
				{
#if _MASSIVE_DEBUG
					Debug.LogError (ID + " : Data not found in master_player_active_skill_action");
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

			DRDataSkillManager	skillManager	= DRDataManager.Instance.SkillManager;
			
			_effectivePattern	= (_effectivePatternID==null) ? null : skillManager.GetEffectivePattern ((long)_effectivePatternID);
		}
	}
}
