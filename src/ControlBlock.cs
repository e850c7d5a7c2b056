using UnityEngine;

/// <summary>Sound control block management class</summary>
public class ControlBlock
{
	/// <summary>
	/// Values are ordered by lifecycle; None is the default of a block built without a cue and is
	/// never set by the cue constructor.
	/// </summary>
	public enum State : byte
	{
		None = 0,

		Reserved,	//!< reserved state
		Preplay,	//!< pre play state
		Playing,	//!< play state
		Prestop,	//!< pre stop state
		Stopping,	//!< stop state
		Stopped,	//!< stop  state
		Pause,		//!< pause state
	};

	internal int					m_ID;					//!< cue ID
	internal SoundParam.Cue			m_Cue;					//!< current CRI parameter setting
	internal GameObject				m_ParentObject;			//!< parent GameObject
	internal GameObject				m_SourceObject;			//!< source GameObject
	internal State					m_State;				//!< internal state
	internal double					m_PlayCount;			//!< play waiting time count
	internal double					m_StopCount;			//!< stop  waiting time count
	internal double					m_CreatedTime;			//!< created DspTime
	internal float					m_StopWaitTime;			//!< stop wait time
	internal int					m_CurrentFileIndex;		//!< current index of playing file 
	internal int					m_PlayPosition;			//!< play position
	internal int					m_LoopCount;			//!< count for SE loops
	internal float[]				m_Params = new float[(int)SoundParam.Cue.Param.NUM]; //!< volume, pitch and pan

	/// <summary>
	/// constructor
	/// </summary>
	public ControlBlock()
	{
		// A block from this constructor has no cue, so ID -1 and file index -1 mark it as not tied
		// to any sound.
		m_ID		= -1;
		m_Cue		= null;
		m_ParentObject = null;
		m_SourceObject = null;
		m_State		= State.None;
		m_StopCount = 0;
		m_PlayCount = 0;
		m_StopWaitTime = 0;
		m_CurrentFileIndex	= -1;
		m_PlayPosition		= 0;
		m_LoopCount		= 0;
		// Volume starts at 1 so an unset block is audible at full level; pitch and pan start at 0
		// as neutral offsets.
		m_Params[(int)SoundParam.Cue.Param.VOLUME]	= 1;
		m_Params[(int)SoundParam.Cue.Param.PITCH]	= 0;
		m_Params[(int)SoundParam.Cue.Param.PAN]		= 0;
	}
	
	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="id"> reserved ID</param>
	/// <param name="parentObject"> parent GameObject </param>
	/// <param name="sourceObject"> source GameObject </param>
	/// <param name="cue"> cue information	</param>
	public ControlBlock(int id, GameObject parentObject, GameObject sourceObject, SoundParam.Cue cue)
	{
		// With a null cue the fields keep their default values (state None, ID 0, no cue), so
		// callers must not treat such a block as reserved.
		if( null == cue )
		{
			return;
		}
		
		m_ID			= id;
		m_ParentObject	= parentObject;
		m_SourceObject	= sourceObject;
		
		//< copy
		m_Cue			= new SoundParam.Cue(
				cue.m_Label,
				cue.m_Files,
				cue.m_FileNum,
				cue.m_PlayMode, 
				cue.m_OutputBus,
				cue.m_Is3DSound, 
				cue.m_BypassFX,
				cue.m_RollOff, 
				cue.m_MinDistance, 
				cue.m_MaxDistance, 
				cue.m_Loop, 
				cue.m_StopMode, 
				cue.m_Delay,
				cue.m_Priority,
				cue.m_Pause,
				cue.m_Limit,
				cue.m_PlayType,
				cue.m_UseObjInstID,
				new SoundParam.Cue.Rand( cue.m_Volume.m_Value, cue.m_Volume.m_Range),
				new SoundParam.Cue.Rand( cue.m_Pitch.m_Value, cue.m_Pitch.m_Range),
				new SoundParam.Cue.Rand( cue.m_Pan.m_Value, cue.m_Pan.m_Range),
				new SoundParam.Cue.Ducking( cue.m_Ducking.m_TargetBus, 
					cue.m_Ducking.m_TargetVolume, cue.m_Ducking.m_FadeInTime,
					cue.m_Ducking.m_FadeOutTime));

		m_State			= State.Reserved;
		m_StopCount		= 0;
		m_PlayCount		= 0;
		// Creation time is taken from the audio DSP clock, not from frame time, so it can be
		// compared with other dspTime values.
		m_CreatedTime	= AudioSettings.dspTime;
		m_StopWaitTime	= 0;

		m_CurrentFileIndex	= 0;
		m_PlayPosition		= 0;
		m_LoopCount			= 0;
		// Only the base values are stored here; any random range is applied elsewhere.
		m_Params[(int)SoundParam.Cue.Param.VOLUME]	= cue.m_Volume.m_Value;
		m_Params[(int)SoundParam.Cue.Param.PITCH]	= cue.m_Pitch.m_Value;
		m_Params[(int)SoundParam.Cue.Param.PAN]		= cue.m_Pan.m_Value;
	}
};
