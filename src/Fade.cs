using UnityEngine;

/// <summary>Sound Fade management class</summary>
public class Fade
{
	public enum State : byte
	{
		Off = 0,
		Working,
		End,
	};	

	/// <summary>
	/// Type packs two fields into one byte: the upper nibble holds the target and the lower nibble
	/// the parameter.
	/// </summary>
	public const byte TargetMask	= 0xF0;
	public const byte ParamMask		= 0x0F;
	
	public const byte TargetCue		= 0x00;
	/// <summary>
	/// TargetBus is 0x10, so a bus pitch fade has Type 0x10 | 0x01 = 0x11, and GetFadeTarget
	/// returns 0x10 while GetFadeParam returns 0x01.
	/// </summary>
	public const byte TargetBus		= (byte)(1 << 4);
	
	public const byte ParamVolume	= 0x00;
	public const byte ParamPitch	= 0x01;
	public const byte ParamPan		= 0x02;

	internal State	m_State;						//!< fade state
	/// <summary>
	/// What this value means depends on the target nibble of m_Type, so it must be read together
	/// with it.
	/// </summary>
	internal int	m_CtrlIDorBusNo;				//!< index (ControlID in case of Cue, BusNumber in case of Bus)
	internal float	m_Time;							//!< fade time
	internal float	m_SourceValue;					//!< initial value
	internal float	m_TargetValue;					//!< target value
	internal bool	m_IsStop;						//!< sound stops when fade it's end
	internal byte	m_Type;							//!< upper 4bit is Cue or Bus
													//!< lower 4bit is Volume,Pitch or Pan
	internal double	m_AudioSettingsDspTime;

	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="CtrlIDorBusNo">Index(ControlID in case of cue, BusNumber in case of bus</param>
	/// <param name="Time">Fade time</param>
	/// <param name="SourceValue">Initial value</param>
	/// <param name="TargetValue">Final value</param>
	/// <param name="IsStop">Whether sound is stop when fade end or not</param>
	/// <param name="Type">Fade target</param>
	public Fade(int CtrlIDorBusNo, float Time, float SourceValue, float TargetValue, bool IsStop, byte Type)
	{
		m_State				= State.Working;
		m_CtrlIDorBusNo		= CtrlIDorBusNo;
		m_Time				= Time;
		m_SourceValue		= SourceValue;
		m_TargetValue		= TargetValue;
		m_IsStop			= IsStop;
		m_Type				= Type;
		// The start time comes from the DSP clock so fade progress can be measured against
		// AudioSettings.dspTime.
		m_AudioSettingsDspTime  = AudioSettings.dspTime;
	}

	/// <summary>
	/// get fade target
	/// </summary>
	/// <param name="Type"></param>
	/// <returns></returns>
	public static byte GetFadeTarget(byte Type)
	{
		return (byte)(Type & TargetMask);
	}
	
	/// <summary>
	/// get fade paramter
	/// </summary>
	/// <param name="Type"></param>
	/// <returns></returns>
	public static byte GetFadeParam(byte Type)
	{
		return (byte)(Type & ParamMask);
	}
};
