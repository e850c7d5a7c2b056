using UnityEngine;

using System;

using Boomlagoon.JSON;

using Mono.Data.Sqlite;


namespace DRData
{
	public class DRDataActiveSkillActionPlayerFlyingAttack : DRDataActiveSkillActionPlayerShotChange
	{
		public float ElevationAngle { get; private set; }
		public Vector2 CenterPoint { get; private set; }
		public Vector3 Destination { get; private set; }		

		public bool IsFixed { get; private set; }
		public bool IsFree { get; private set; }
		public bool IsInjured { get; private set; }
		public bool IsSpin { get; private set; }
		public bool IsUnison { get; private set; }
		public float SpinAnglePerSec { get; private set; }
		public float StraightTime { get; private set; }
		public float TimeForMovingForward { get; private set; }


		public Vector3? StartPosition { get; private set; }
		public Vector3? DstPosition { get; private set; }
		public Vector3? EndPosition { get; private set; }
		public float EntrySpeed { get; private set; }
		public float BackSpeed { get; private set; }
		public bool KorinMode { get; private set; }
		private float BaseX;

		public DRDataActiveSkillActionPlayerFlyingAttack (long id) : base (id)
		{
		}
	
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();
			
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT flying_attack FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);

				SqliteDataReader	query	= databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int	intColumn = 0;
					query.Read ();

					string json = (query.IsDBNull (intColumn)==true	) ? null : query.GetString (intColumn);
					JSONObject flyingAttackJson = (json == null) ? null : JSONObject.Parse (json);
					
					if(flyingAttackJson != null)
					{
						ElevationAngle = Mathf.PI * ((float)flyingAttackJson.GetNumber("elevation_angle") / 1000.0f) / 180.0f;
						CenterPoint = new Vector2 (BaseX, (float)flyingAttackJson.GetNumber("center_z") / 1000.0f);
						Destination = new Vector3 (BaseX, (float)flyingAttackJson.GetNumber("max_y") / 1000.0f ,(float)flyingAttackJson.GetNumber("dest_z") / 1000.0f);
						IsFree			= flyingAttackJson.ContainsKey("free")		? flyingAttackJson.GetBoolean("free")          : false;
						IsSpin			= flyingAttackJson.GetBoolean("spin");
						SpinAnglePerSec = (float)flyingAttackJson.GetNumber("spin_angle");
						StraightTime = (float)flyingAttackJson.GetNumber("straight_time") / 1000.0f; 
						TimeForMovingForward 	= (float)flyingAttackJson.GetNumber("time") / 1000.0f; 
						IsFixed					= flyingAttackJson.ContainsKey("fixed")		? flyingAttackJson.GetBoolean("fixed")         : false;
						IsInjured				= flyingAttackJson.ContainsKey("injured")	? flyingAttackJson.GetBoolean("injured")       : false;
						IsUnison				= flyingAttackJson.ContainsKey("unison")		? flyingAttackJson.GetBoolean("unison")        : false;

						JSONArray start			= flyingAttackJson.ContainsKey("start_pos")  ? flyingAttackJson.GetArray("start_pos")		  : null;
						if(start != null) {
							StartPosition = new Vector3( (float)(start[0].Number / 1000.0) , (float)(start[1].Number / 1000.0), (float)(start[2].Number / 1000.0));
						}
						
						JSONArray dst			= flyingAttackJson.ContainsKey("dst_pos")	? flyingAttackJson.GetArray("dst_pos")		  : null;
						if(dst != null) {
							DstPosition = new Vector3( (float)(dst[0].Number / 1000.0) , (float)(dst[1].Number / 1000.0), (float)(dst[2].Number / 1000.0));
						}

						JSONArray end			= flyingAttackJson.ContainsKey("end_pos")	? flyingAttackJson.GetArray("end_pos")		  : null;
						if(end != null) {
							EndPosition = new Vector3( (float)(end[0].Number / 1000.0) , (float)(end[1].Number / 1000.0), (float)(end[2].Number / 1000.0));
						}
						EntrySpeed				= flyingAttackJson.ContainsKey("entry_speed") ? (float)flyingAttackJson.GetNumber("entry_speed")/ 1000.0f : 0.0f;
						BackSpeed				= flyingAttackJson.ContainsKey("back_speed")  ? (float)flyingAttackJson.GetNumber("back_speed") / 1000.0f : 0.0f;
						KorinMode				= StartPosition != null;

					}
				}
				else
				{
					#if _MASSIVE_DEBUG
						Debug.LogError (ID + " : Json not found in master_player_active_skill");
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
	}
}
