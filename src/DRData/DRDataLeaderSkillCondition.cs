/*
 * Holds leader-skill conditions that decide, by a unit's element and class, whether the unit
 * qualifies for a leader skill. Instances are built from unit_leader_skill_conditions rows through
 * CreateInstance, either all at once into a dictionary or singly by id. The overridden
 * initialization hooks do nothing, since the constructor receives every value. IsMetCondition
 * checks a unit's element and class against per-value flag arrays and combines the two results
 * with AND or OR.
 */
using Mono.Data.Sqlite;
using System;
using System.Linq;
using System.Text;

namespace DRData
{
	public class DRDataLeaderSkillCondition : ADRDatabaseInitializedData
	{
		public bool[] TargetClassFlags { get; protected set; }
		public bool[] TargetElementFlags { get; protected set; }
		public EConditionType Condition { get; protected set; }
		/// <summary>
		/// Ends with a space so the single-id overload can append a WHERE clause directly.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , target_trademark , target_class , and_or FROM unit_leader_skill_conditions ";

		public DRDataLeaderSkillCondition(long id, bool[] targetClass, bool[] targetElement, EConditionType type) : base(id)
		{
			TargetClassFlags	= targetClass;
			TargetElementFlags	= targetElement;
			Condition			= type;
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
		}

		/// <summary>
		/// Enum values map to flag indexes by subtracting one, so Element 3 checks
		/// TargetElementFlags[2]. A null array counts as a match.
		/// </summary>
		public bool IsMetCondition( DRDataPlayerUnitInstance unit )
		{
			if ( unit == null ) { return	false; }
			// Element
			bool				bElement	= true;
			if ( TargetElementFlags != null )
			{
				int				computedIndex	= ((int)unit.Element) - 1;
				// An enum value of zero, or one past the array's end, rejects the unit outright,
				// even under OR.
				if ( (computedIndex < 0) || (computedIndex >= TargetElementFlags.Count()) )
				{
					return	false;
				}
				bElement	= TargetElementFlags[computedIndex];
			}
			// Class
			bool				bClass		= true;
			if ( TargetClassFlags != null )
			{
				int				computedIndex	= ((int)unit.Class) - 1;
				if ( (computedIndex < 0) || (computedIndex >= TargetClassFlags.Count()) )
				{
					return	false;
				}
				bClass		= TargetClassFlags[computedIndex];
			}
			// AND OR
			bool				ret			= bElement && bClass;
			switch ( Condition )
			{
			case EConditionType.And:	{ ret = (bElement && bClass); }	break;
			case EConditionType.Or:		{ ret = (bElement || bClass); }	break;
			}
			return	ret;
		}

		/// <summary>
		/// Adds one condition per row, keyed by ID. An exception stops the loop, and rows added
		/// before it stay in the dictionary.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataLeaderSkillCondition> leaderSkillConditionDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				using ( SqliteDataReader reader = databaseManager.ExecuteQuery(SELECT_ALL) )
				{
					if ( reader.HasRows )
					{
						while ( reader.Read() )
						{
							DRDataLeaderSkillCondition	condition	= CreateInstance( reader );
							leaderSkillConditionDict.Add( condition.ID, condition );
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
		
		/// <summary>
		/// Returns null when no row has this id or the query fails.
		/// </summary>
		public static DRDataLeaderSkillCondition LoadFromDB( long id )
		{
			DRDatabaseManager	databaseManager = DRDatabaseManager.Instance;
			DRDataLeaderSkillCondition	ret		= null;
			try
			{
				StringBuilder 	selectStrBuilder	= new StringBuilder(SELECT_ALL);
				selectStrBuilder.AppendFormat("WHERE id = {0} ", id );
				
				using ( SqliteDataReader reader = databaseManager.ExecuteQuery(selectStrBuilder.ToString()) )
				{
					if ( reader.HasRows )
					{
						reader.Read();
						ret				= CreateInstance( reader );
					}
					else
					{
					}
				}
			}
			catch ( Exception e )
			{
			}
			return	ret;
		}

		/// <summary>
		/// Reads columns in SELECT_ALL order: id, then target_trademark into the element flags,
		/// target_class into the class flags, and and_or as the condition type. The constructor
		/// takes class before element.
		/// </summary>
		private static DRDataLeaderSkillCondition	CreateInstance( SqliteDataReader reader )
		{
			int					reader_index		= 0;
			long				id					= reader.GetInt64(reader_index);
			reader_index += 1;
			bool[] 				targetElement		= reader.IsDBNull(reader_index) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(reader_index));
			reader_index += 1;
			bool[] 				targetClass			= reader.IsDBNull(reader_index) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(reader_index));	
			reader_index += 1;
			EConditionType		type				= (EConditionType)reader.GetInt32(reader_index);
			reader_index += 1;
	
	
			DRDataLeaderSkillCondition	newElement	= new DRDataLeaderSkillCondition(id, targetClass, targetElement, type);
			return	newElement;
		}
	}
}
