using UnityEngine;

/// <summary>Sound Bus management class</summary>
public class Bus {
	
	/// <summary>
	/// Muting and FX bypass are off unless the caller sets them.
	/// </summary>
	public Bus( float Volume, float Pitch, SoundParam.FX.Type FXType, int FXID, SoundParam.Bus.Category Category,
		        bool IsMuted = false, bool BypassFX = false ){
		m_Volume	= Volume;
		m_Pitch		= Pitch;
		m_FXType	= FXType;
		m_FXID		= FXID;
		m_Category	= Category;
		m_IsMuted	= IsMuted;
		m_BypassFX	= BypassFX;
	}
	
	internal float m_Volume;						//!< Bus Volume
	internal float m_Pitch;							//!< Bus Pitch

	internal bool	m_IsMuted;						//!< true:Muted, false:NotMuted
	internal int	m_FXID;							//!< index of SoundParam.FX
	internal SoundParam.FX.Type m_FXType;			//!< FX Type
	internal SoundParam.Bus.Category m_Category;	//!< Category
	internal bool	m_BypassFX;						//!< whether SoundParam.FX applys to sound or not
};
