/*
 * Loads a gauge charge amount for normal shots, plus who the effect applies to. One query reads
 * correction_addsub, which is converted into Variable, and the JSON params column. The charge_type
 * key in params sets whether the effect works for the leader, for members, or for both.
 */
using MiniJSON;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataLeaderSkillSkillGaugeChargeFromNormalShot : DRDataLeaderSkill
	{
		public float Variable { get; private set; }
		public bool IsEffectiveLeader {get; private set;}
		public bool IsEffectiveMember {get; private set;}

		public DRDataLeaderSkillSkillGaugeChargeFromNormalShot(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillSkillGaugeChargeFromNormalShot.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillSkillGaugeChargeFromNormalShot.CommandStatementBuilder.Append("SELECT correction_addsub, params FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillSkillGaugeChargeFromNormalShot.CommandStatementBuilder.Append(ID);
				using ( SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillSkillGaugeChargeFromNormalShot.CommandStatementBuilder.ToString()) )
				{
					if ( reader.HasRows )
					{
						reader.Read();

						Variable = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
						string skillParamsString = reader.IsDBNull(1) ? null : reader.GetString(1);

						IDictionary<string, object> skillParams = Json.Deserialize(skillParamsString) as IDictionary<string, object>;

						// Both flags default to true, so a missing params value, a missing
						// charge_type or a value outside 0 to 2 applies to leader and members
						// alike.
						IsEffectiveLeader = true;
						IsEffectiveMember = true;
						if (skillParams != null && skillParams.ContainsKey("charge_type")) {
							// The value is unboxed as Int64, so charge_type must be a JSON whole
							// number; otherwise the cast throws and both flags stay true.
							var param = (Int64)skillParams["charge_type"];
							if (0 <= param && param <= 2) {
							// charge_type 0 enables both, 1 enables only the leader, and 2 enables
							// only members.
							switch((int)param){
							case 0:
									IsEffectiveLeader = true;
									IsEffectiveMember = true;
									break;
							case 1:
									IsEffectiveLeader = true;
									IsEffectiveMember = false;
									break;
							case 2:
									IsEffectiveLeader = false;
									IsEffectiveMember = true;
									break;
							}
							}
						} else {
						}
					}
					else
					{

					}
				}
			}
			catch ( Exception e )
			{

			}
		}
	}
}
