/// <summary>
/// Hands out vertical positions for enemy skill name labels from two fixed four-slot tables, one
/// for labels above and one below. It keeps a reference to each label it places so that slot stays
/// taken. A label takes the first empty slot in its half, and counter labels use the wider-spaced
/// offsets. ClearAllLabel destroys every placed label, and GetCenterPosition claims the last lower
/// slot for a single centred label.
/// </summary>
public class DREnemySkillNameLabelManager : UnityEngine.MonoBehaviour
{
	private const int	LabelMax				= 4;
	private readonly float[]	UpperLabelPosition			= new float[]{ 250.0f,	325.0f,	175.0f,		400.0f	};
	private readonly float[]	LowerLabelPosition			= new float[]{ -50.0f,	25.0f,	-125.0f,	100.0f	};
	private readonly float[]	UpperCounterLabelPosition	= new float[]{ 250.0f,	350.0f,	150.0f,		400.0f	};
	private readonly float[]	LowerCounterLabelPosition	= new float[]{ -50.0f,	50.0f,	-150.0f,	100.0f	};
	private UnityEngine.GameObject[]	UpperLabel		= new UnityEngine.GameObject[ LabelMax ];
	private UnityEngine.GameObject[]	LowerLabel		= new UnityEngine.GameObject[ LabelMax ];


	public static DREnemySkillNameLabelManager	Inst {
		get;
		private set;
	}


	private void Awake()
	{
		Inst		= this;
	}

	/// <summary>
	/// Example: with upper slots 0 and 1 filled, a counter label gets slot 2 and y 150. When all
	/// four slots are full, slot 0 is overwritten and the non-counter value 250 is returned.
	/// </summary>
	public float GetLabelPosY( UnityEngine.GameObject obj, bool isUpper, bool isCounter )
	{
		if( isUpper ) {
			for( int i = 0;i < LabelMax;i++ ) {
				if( UpperLabel[ i ] == null ) {
					UpperLabel[ i ] = obj;
					return isCounter ? UpperCounterLabelPosition[ i ] : UpperLabelPosition[ i ];
				}
			}
			UpperLabel[ 0 ]		= obj;
			return UpperLabelPosition[ 0 ];
		} else {
			for( int i = 0;i < LabelMax;i++ ) {
				if( LowerLabel[ i ] == null ) {
					LowerLabel[ i ] = obj;
					return isCounter ? LowerCounterLabelPosition[ i ] : LowerLabelPosition[ i ];
				}
			}
			LowerLabel[ 0 ]		= obj;
			return LowerLabelPosition[ 0 ];
		}
	}

	/// <summary>
	/// The slots are not set to null here. Unity's equality treats destroyed objects as null, so
	/// the slots free up once destruction completes.
	/// </summary>
	public void ClearAllLabel()
	{
		for( int i = 0;i < UpperLabel.Length;i++ ) {
			if( UpperLabel[ i ] != null ) {
				UnityEngine.Object.Destroy( UpperLabel[ i ] );
			}
		}
		for( int i = 0;i < LowerLabel.Length;i++ ) {
			if( LowerLabel[ i ] != null ) {
				UnityEngine.Object.Destroy( LowerLabel[ i ] );
			}
		}
	}

	public float GetCenterPosition( UnityEngine.GameObject obj )
	{
		LowerLabel[ 3 ] = obj;
		return LowerLabelPosition[ 3 ];
	}
}
