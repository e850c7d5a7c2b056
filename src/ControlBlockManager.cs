using UnityEngine;
using System.Collections.Generic;

/// <summary>Sound control block management class</summary>
public static class ControlBlockManager {
	
	/// <summary>
	/// Blocks are matched by m_ID through linear search, and duplicate IDs are not rejected;
	/// lookups return the first match.
	/// </summary>
	private static List<ControlBlock>	m_ControlBlock = new List<ControlBlock>();	//!< ControlBlock table
	
	private const int	MinControlID	 = 0;			//!< smallest ControlID
	private const int	MaxControlID	 = int.MaxValue;//!< biggest ControlID
	private static int	m_ControlIDCounter;				//!< counter for seeking unused ControlID
	
	/// <summary>
	/// initialize
	/// </summary>
	public static void Init(){
		m_ControlIDCounter = 0;
	}
	
	/// <summary>
	/// seek unused ControlID
	/// </summary>
	/// <returns></returns>
	public static int GetControlID(){
		// The counter is pre-incremented, so after Init the first ID is 1. When it reaches
		// int.MaxValue it wraps to 0, and nothing checks whether that ID is still in use.
		if( ++m_ControlIDCounter >= MaxControlID ){
			m_ControlIDCounter = MinControlID;
		}
		return m_ControlIDCounter;
	}
	
	/// <summary>
	/// add ControlBlock
	/// </summary>
	/// <param name="ctrlBlk">ControlBlock</param>
	public static void Add(ControlBlock ctrlBlk){
		m_ControlBlock.Add(ctrlBlk);
	}
	
	/// <summary>
	/// set state
	/// </summary>
	/// <param name="id"></param>
	/// <param name="state"></param>
	/// <param name="playCount">play waiting</param>
	/// <returns></returns>
	public static bool SetControlBlockState(int id, ControlBlock.State state, double playCount = 0){
		bool retflg = false;
		ControlBlock ctrlBlk = m_ControlBlock.Find( delegate(ControlBlock cb){return cb.m_ID == id;} );
		if( null != ctrlBlk ){
			ctrlBlk.m_State		= state;
			// The play count is always overwritten, and is reset to 0 when the caller leaves it
			// out.
			ctrlBlk.m_PlayCount = playCount;
			retflg = true;
		}
		return retflg;
	}
	
	/// <summary>
	/// set play parameter
	/// </summary>
	/// <param name="id">ControlID</param>
	/// <param name="parentObject">parent GameObject</param>
	/// <param name="parameters">play parameter</param>
	/// <param name="currentFileIndex">current file index</param>
	/// <returns></returns>
	public static bool SetPlayParameter(int id, GameObject parentObject, float[] parameters, int currentFileIndex = 0){
		// parameters must hold at least VOLUME, PITCH and PAN; a shorter array throws.
		if( null == parameters ){
			return false;
		}
		
		bool retflg = false;
		ControlBlock ctrlBlk = m_ControlBlock.Find( delegate(ControlBlock cb){return cb.m_ID == id;} );
		if( null != ctrlBlk ){
			ctrlBlk.m_CurrentFileIndex	= currentFileIndex;
			ctrlBlk.m_ParentObject		= parentObject;
			
			ctrlBlk.m_Params[(int)SoundParam.Cue.Param.VOLUME]	= parameters[(int)SoundParam.Cue.Param.VOLUME];
			ctrlBlk.m_Params[(int)SoundParam.Cue.Param.PITCH]	= parameters[(int)SoundParam.Cue.Param.PITCH];
			ctrlBlk.m_Params[(int)SoundParam.Cue.Param.PAN]		= parameters[(int)SoundParam.Cue.Param.PAN];
			
			retflg = true;
		}
		return retflg;
	}

    public static void RemoveAllControlBlock()
    {
        // Only blocks whose parent is null or destroyed are removed. Unity's == null is also true
        // for destroyed objects.
        m_ControlBlock.RemoveAll(delegate(ControlBlock ctrlBlk)
            { return ctrlBlk.m_ParentObject == null; } );
    }

	public static ControlBlock GetControlBlock(int id)
	{
		for( int i = 0;i < m_ControlBlock.Count;i++ )
		{
			if( m_ControlBlock[i].m_ID == id )
			{
				return m_ControlBlock[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// get ControlBlocks to used
	/// </summary>
	/// <param name="cueName">cue name</param>
	/// <param name="objInstID">GameObject instanceID</param>
	/// <returns></returns>
	public static List<ControlBlock> GetControlBlocks(string cueName = "", int objInstID = -1)
	{
		// With no cue name this returns the live internal list and not a copy, so callers must not
		// change it while it is being iterated.
		if( string.IsNullOrEmpty(cueName) ){
			return m_ControlBlock;
		}
		
		List<ControlBlock> list = new List<ControlBlock>();
		for( int i = 0;i < m_ControlBlock.Count;i++ )
		{
			ControlBlock ctrlBlk = m_ControlBlock[i];
			// Every block in the list must have a cue; a block built with a null cue would throw
			// here.
			if( ctrlBlk.m_Cue.m_Label == cueName )
			{
				// A block with no source object matches any instance ID.
				if( objInstID == -1 || null == ctrlBlk.m_SourceObject ){
					list.Add(ctrlBlk);
				}else if( ctrlBlk.m_SourceObject.GetInstanceID() == objInstID ){
					list.Add(ctrlBlk);
				}
			}
		}
		
		// An empty result is returned as null rather than an empty list, so callers must check for
		// null.
		if( 0 == list.Count ){
			list = null;
		}

		return list;
	}
	
	/// <summary>
	/// get ControlBlocks to used
	/// </summary>
	/// <param name="outputBus">output bus number</param>
	/// <returns></returns>
	public static List<ControlBlock> GetControlBlocks(int outputBus)
	{
		// A negative bus number always gives null.
		if( outputBus < 0 )
		{
			return null;
		}
		
		List<ControlBlock> list = new List<ControlBlock>();
		for( int i = 0;i < m_ControlBlock.Count;i++ )
		{
			if( m_ControlBlock[i].m_Cue.m_OutputBus == outputBus )
			{
				list.Add(m_ControlBlock[i]);
			}
		}
		
		if( 0 == list.Count ){
			list = null;
		}
		
		return list;
	}
};
