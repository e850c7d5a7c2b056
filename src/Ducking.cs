using UnityEngine;

/// <summary>Sound BGM ducking management class</summary>
public class Ducking
{
	/// <summary>
	/// Ducking moves through Off, VolumeDown, VolumeKeep and VolumeUp in that order.
	/// </summary>
	public enum State : byte
	{
		Off = 0,	//!< off 
		VolumeDown, //!< volume down
		VolumeKeep, //!< volume keep
		VolumeUp,	//!< volume up
	};	

	public Ducking(){
		m_State = State.Off;
		m_TargetVolume = 0.0f;
		m_ReleaseTime  = 0.0f;
	}
	
	internal State m_State;			    //!< ducking state
	internal float m_TargetVolume;		//!< ducking target volume
	internal float m_ReleaseTime;		//!< ducking release time
}
