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
					JSONObject obj = (json == null) ? null : JSONObject.Parse (json);
					
					if(obj != null)
					{
						ElevationAngle = Mathf.PI * ((float)obj.GetNumber("elevation_angle") / 1000.0f) / 180.0f;
						CenterPoint = new Vector2 (BaseX, (float)obj.GetNumber("center_z") / 1000.0f);
						Destination = new Vector3 (BaseX, (float)obj.GetNumber("max_y") / 1000.0f ,(float)obj.GetNumber("dest_z") / 1000.0f);
						IsFree			= obj.ContainsKey("free")		? obj.GetBoolean("free")          : false;
						IsSpin			= obj.GetBoolean("spin");
						SpinAnglePerSec = (float)obj.GetNumber("spin_angle");
						StraightTime = (float)obj.GetNumber("straight_time") / 1000.0f; 
						TimeForMovingForward 	= (float)obj.GetNumber("time") / 1000.0f; 
						IsFixed					= obj.ContainsKey("fixed")		? obj.GetBoolean("fixed")         : false;
						IsInjured				= obj.ContainsKey("injured")	? obj.GetBoolean("injured")       : false;
						IsUnison				= obj.ContainsKey("unison")		? obj.GetBoolean("unison")        : false;

						JSONArray start			= obj.ContainsKey("start_pos")  ? obj.GetArray("start_pos")		  : null;
						if(start != null) {
							StartPosition = new Vector3( (float)(start[0].Number / 1000.0) , (float)(start[1].Number / 1000.0), (float)(start[2].Number / 1000.0));
						}
						
						JSONArray dst			= obj.ContainsKey("dst_pos")	? obj.GetArray("dst_pos")		  : null;
						if(dst != null) {
							DstPosition = new Vector3( (float)(dst[0].Number / 1000.0) , (float)(dst[1].Number / 1000.0), (float)(dst[2].Number / 1000.0));
						}

						JSONArray end			= obj.ContainsKey("end_pos")	? obj.GetArray("end_pos")		  : null;
						if(end != null) {
							EndPosition = new Vector3( (float)(end[0].Number / 1000.0) , (float)(end[1].Number / 1000.0), (float)(end[2].Number / 1000.0));
						}
						EntrySpeed				= obj.ContainsKey("entry_speed") ? (float)obj.GetNumber("entry_speed")/ 1000.0f : 0.0f;
						BackSpeed				= obj.ContainsKey("back_speed")  ? (float)obj.GetNumber("back_speed") / 1000.0f : 0.0f;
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
