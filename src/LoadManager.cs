using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>Sound load manager class</summary>
public static class LoadManager {

	private static Hashtable m_AudioClipTable = new Hashtable();		//!< table for acquiring AudioClip faster
	private static List<LoadInfo>	m_LoadInfoList = new List<LoadInfo>();	//!< table for AudioClip loading
	private static List<List<string>>	m_AssetBundleList = new List<List<string>>();
	private static SoundBank[] m_Banks = null;
	private static int m_BundleBankNum = 0;
	private static int m_AssetBundleBankNum = 0;
	
	/// <summary>
	/// Bank names that contain this prefix are temporary banks made by PrepareLoadAssetBundle, and
	/// they skip the SoundBank table lookup.
	/// </summary>
	private const string TempBankPrefix = "REPLACE_";
	
	/// <summary>
	/// Returns AudioClip for the specified name.
	/// </summary>
	/// <param name="fileName">file name</param>
	/// <returns>AudioClip</returns>
	public static AudioClip GetAudioClip(string fileName)
	{
		// A missing name gives null, because a Hashtable indexer returns null for an absent key.
		return (AudioClip)m_AudioClipTable[fileName];
	}

	/// <summary>
	/// initialize
	/// </summary>
	/// <param name="banks">info of SoundBank</param>
	/// <param name="bundleBankNum">number of Bundle banks</param>
	/// <param name="assetBundleBankNum">number of AssetBundle banks</param>
	public static void Init(SoundBank[] banks, int bundleBankNum, int assetBundleBankNum)
	{
		m_Banks = banks;
		m_BundleBankNum = bundleBankNum;
		m_AssetBundleBankNum = assetBundleBankNum;
		m_AssetBundleList.Clear();
		// Each AssetBundle bank ID is used as an index into m_AssetBundleList, so the AssetBundle
		// bank IDs must run from 0 to count-1.
		for(int i = 0;i < GetBankNum(SoundBank.Type.AssetBundle);i++){
			string[] files = GetBankFiles(i, true);
			List<string> list = new List<string>();
			list.AddRange(files);
			m_AssetBundleList.Add(list);
		}
	}

	/// <summary>
	/// get number of bank
	/// </summary>
	/// <param name="bankType"></param>
	/// <returns></returns>
	public static int GetBankNum( SoundBank.Type bankType)
	{
		// Any other bank type gives -1.
		int BankNum = -1;
		if( bankType == SoundBank.Type.Bundle ){
			BankNum = m_BundleBankNum;
		}else if( bankType == SoundBank.Type.AssetBundle ){
			BankNum = m_AssetBundleBankNum;
		}
		return BankNum;
	}
	
	public static int GetBankFileNum(string bankName)
	{
		
		int bankID = -1;
		bool isAssetBundle = false;
		
		if( GetBankInfo(bankName, ref bankID, ref isAssetBundle) ){
			return GetBankFiles(bankID, isAssetBundle).Length;
		}
		return 0;
	}
	
	public static string GetBankName(int index)
	{
		// Only the upper bound is checked; a negative index throws.
		if(index >= m_Banks.Length)
			return string.Empty;
		
		return m_Banks[index].m_Name;
	}
	
	public static bool GetBankInfo(string bankName, ref int bankID, ref bool isAssetBundle)
	{
		for( int i = 0;i < m_Banks.Length;i++ )
		{
			if( m_Banks[i].m_Name == bankName ){
				bankID = m_Banks[i].m_ID;
				// Any bank type other than Bundle is reported as an AssetBundle.
				isAssetBundle = true;
				if( m_Banks[i].m_Type == SoundBank.Type.Bundle ){
					isAssetBundle = false;
				}
				return true;
			}
		}
		return false;
	}
	
	public static string[] GetBankFiles(int bankID, bool isAssetBundle)
	{
		string[] Files = null;
		// When several banks share an ID and type, the last one wins. With no match the result is
		// null, and callers that use .Length will throw.
		for( int i = 0;i < m_Banks.Length;i++ )
		{
			SoundBank sbnk = m_Banks[i];
			if( sbnk.m_ID == bankID ){
				if( ( isAssetBundle && sbnk.m_Type == SoundBank.Type.AssetBundle ) ||
				    (!isAssetBundle && sbnk.m_Type == SoundBank.Type.Bundle) )
				{
					Files = sbnk.m_Files;
				}
			}
		}
		return Files;
	}
	
	/// <summary>
	/// register asset bundle paths to the last AssetBundle bank
	/// </summary>
	/// <param name="files"></param>
	public static void AddAssetBundleList(string[] files)
	{
		
		// Paths are always added to the last AssetBundle bank, and a path already in that bank is
		// skipped.
		int index = GetBankNum(SoundBank.Type.AssetBundle) - 1;
		if( index >= 0 ){
			foreach(string path in files)
			{
				if(!m_AssetBundleList[index].Contains(path)){
					m_AssetBundleList[index].Add(path);
				}
			}			
		}
	}

	/// <summary>
	/// Unload AssetBundle for the specified bank name.
	/// </summary>
	///	<param name="bankName">bank name</param>
	public static bool UnLoadAssetBundle(string bankName)
	{
		if( string.IsNullOrEmpty(bankName) ){
			return false;
		}
		
		int bankID = -1;
		bool isAssetBundle = false;
		
		if(!isTempBank(bankName)){
			if(!GetBankInfo(bankName, ref bankID, ref isAssetBundle) ){
				return false;
			}
			
			if( !isAssetBundle ){
				return false;
			}
		}
		
		LoadInfo li = m_LoadInfoList.Find( delegate(LoadInfo _li){return _li.m_LoadLabel == bankName;} );
		if( null == li ){
			return false;
		}
		
		li.m_State = LoadManager.State.UnloadAssetBundle;
		return true;
	}
	
	static bool isTempBank(string bankName)
	{
		if(bankName.Contains(TempBankPrefix)){
			return true;
		}
		return false;
	}
	
	public static string PrepareLoadAssetBundle(string[] assetBundlePaths)
	{
		if( null == assetBundlePaths || assetBundlePaths.Length == 0){
			return string.Empty;
		}
		
		string bankName = TempBankPrefix;
		foreach(string filename in assetBundlePaths)
		{
			string baseName = System.IO.Path.GetFileNameWithoutExtension(filename);
			// Each file name adds its last four characters, so "bgm_0012.unity3d" adds "0012". A
			// file name shorter than four characters throws.
			bankName += baseName.Substring(baseName.Length-4, 4);
		}
		// Bank index -1 marks a temporary bank; its files come from m_AssetBundlePath and not from
		// the bank table.
		m_LoadInfoList.Add(new LoadInfo(bankName, true, State.PrepareLoadAssetBundle, -1, 0, assetBundlePaths.Length, assetBundlePaths));
		return bankName;
	}

	/// <summary>
	/// Regist AudioClip for the specified bank name.
	/// </summary>
	///	<param name="bankName">bank name</param>
	public static bool LoadAssetBundle(string bankName)
	{
		if( string.IsNullOrEmpty(bankName) ){
			return false;
		}
		
		// Only a bank still waiting in the prepared state can be started, so calling this twice is
		// rejected.
		LoadInfo li = m_LoadInfoList.Find( delegate(LoadInfo _li){return _li.m_LoadLabel == bankName && _li.m_State == LoadManager.State.PrepareLoadAssetBundle;} );
		if( null == li ){
			return false;
		}
		
		li.m_State = LoadManager.State.LoadFile;
		return true;
	}
	
	/// <summary>
	/// Regist AudioClip for the specified bank name.
	/// </summary>
	///	<param name="bankName">bank name</param>
	public static bool Load( string bankName)
	{
		if( string.IsNullOrEmpty(bankName) ){
			return false;
		}
		
		int bankID = -1;
		bool isAssetBundle = false;
		
		// Check existence of specified bank. and get other parameter.
		if( !GetBankInfo(bankName, ref bankID, ref isAssetBundle) ){
			return false;
		}
		
		// Regist new LoadInfo.
		LoadInfo li = m_LoadInfoList.Find( delegate(LoadInfo _li){return _li.m_LoadLabel == bankName;} );
		// A resource bank that is already registered is not reloaded. An AssetBundle bank is
		// always replaced with a fresh LoadInfo.
		if ( !isAssetBundle && (null != li) && (State.None != li.m_State) ) {
			// Not reloaded.
			return true;
		} else {
			// reloading.
			m_LoadInfoList.Remove(li);
			int FileNum = GetBankFileNum(bankName);
			// In case AssetBundle, overwrite FileNum.
			if(isAssetBundle){
				// An AssetBundle bank counts the runtime list, which includes paths added by
				// AddAssetBundleList.
				FileNum = (int)m_AssetBundleList[bankID].Count;
			}
			
			m_LoadInfoList.Add(new LoadInfo(bankName, isAssetBundle, State.LoadFile, bankID, 0, FileNum));
		}
		
		return true;
	}
	
	/// <summary>
	/// progress rate
	/// </summary>
	/// <param name="bankName"></param>
	/// <returns></returns>
	public static float GetProgress(string bankName)
	{
		float progress = 0.0f;
		
		// Get the number of registered AudioClip.
		int loadFileNum		= GetLoadFileNum(bankName);
		
		// Get number of loaded AudioClip.
		int loadedFileNum	= GetLoadedFileNum(bankName);
		
		// For 3 of 4 files loaded, progress is 0.75. An unknown bank gives 0.
		if( 0 < loadFileNum && 0 <= loadedFileNum){
			progress = (float)loadedFileNum/(float)loadFileNum;
		}
		
		return progress;
	}
	
	/// <summary>
	/// get number of loaded file
	/// </summary>
	/// <param name="bankName"></param>
	/// <returns></returns>
	public static int GetLoadedFileNum(string bankName)
	{
		LoadInfo li = m_LoadInfoList.Find( delegate(LoadInfo _li){return _li.m_LoadLabel == bankName;} );
		if( null != li ){
			return li.m_LoadedFileNum;
		}
		return 0;
	}
	
	/// <summary>
	/// get number of to load file
	/// </summary>
	/// <param name="bankName"></param>
	/// <returns></returns>
	public static int GetLoadFileNum(string bankName)
	{
		if(isTempBank(bankName)){
			LoadInfo li = m_LoadInfoList.Find( delegate(LoadInfo _li){return _li.m_LoadLabel == bankName;} );
			if( null != li ){
				return li.m_LoadFileNum;
			}
			return 0;
		}
		
		int bankID = -1;
		bool isAssetBundle = false;
		GetBankInfo(bankName, ref bankID, ref isAssetBundle);
		
		int LoadFileNum = 0;
		if( isAssetBundle ){
			// An unknown bank name leaves bankID at -1, and indexing the list with it throws.
			LoadFileNum = m_AssetBundleList[bankID].Count;
		}else{
			LoadFileNum = GetBankFileNum(bankName);
		}
		return LoadFileNum;
	}
	
	/// <summary>
	/// update load sound file
	/// </summary>
	public static void UpdateLoad()
	{
		int loadCount = m_LoadInfoList.Count;
		// The loop runs in reverse because the UnloadAssetBundle case removes entries from the
		// list during iteration.
		for( int i = loadCount-1;i >= 0;i-- )
		{
			LoadInfo li = m_LoadInfoList[i];
			
			string[] Files;
			if(null == li.m_AssetBundlePath){
				Files = li.m_IsAssetBundle ? m_AssetBundleList[li.m_BankIndex].ToArray() : GetBankFiles(li.m_BankIndex, li.m_IsAssetBundle);
			}else{
				Files = li.m_AssetBundlePath;
			}
			
			if( li.m_IsAssetBundle )
			{
				switch( li.m_State )
				{
					case State.LoadFile:
						// The load starts only once SysGame.File exists; until then the entry
						// stays in LoadFile and is retried on the next frame.
						if( null != SysGame.File ){
						SysGame.Bundle.LoadSound(Files[li.m_LoadedFileNum], (FileSound)li.m_FileSnd[li.m_LoadedFileNum], false);
						li.m_State = State.WaitLoadFile;
						}
						break;
					
					case State.WaitLoadFile:
						// A file that fails ends the whole bank as Loaded, and any remaining files
						// are skipped.
						if( ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).isError ){
							li.m_State = State.Loaded;
						}else if( null != ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).SE || null != ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).BGM ){
							// Both SE and BGM are read once either one is non-null, so both arrays
							// must be set.
							for( int j = 0;j < ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).SE.Length;j++ ){
								AudioClip ac = ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).SE[j];
								if( null != ac ){
									RegistSound(ac);
								}
							}
							for( int j = 0;j < ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).BGM.Length;j++ ){
								AudioClip ac = ((FileSound)li.m_FileSnd[li.m_LoadedFileNum]).BGM[j];
								if( null != ac ){
									RegistSound(ac);
								}
							}
							
							li.m_LoadedFileNum++;
							if(li.m_LoadedFileNum < Files.Length){
								li.m_State = State.LoadFile;
							}else{
								li.m_State = State.Loaded;
							}
						}
						break;
				
					case State.UnloadAssetBundle:
						if( li.m_LoadedFileNum > 0 ){
							int loadedNum = li.m_LoadedFileNum;
							for(int j = 0;j < loadedNum;j++){
								string filename = Files[j];
								// Each loaded file is released in load order, once per loaded file.
								int tmpNum = j;
								
								// unregist Audioclip
								for( int ac = 0;ac < ((FileSound)li.m_FileSnd[tmpNum]).SE.Length;ac++ ){
									UnregistSound(((FileSound)li.m_FileSnd[tmpNum]).SE[ac]);
								}
								for( int ac = 0;ac < ((FileSound)li.m_FileSnd[tmpNum]).BGM.Length;ac++ ){
									UnregistSound(((FileSound)li.m_FileSnd[tmpNum]).BGM[ac]);
								}
								
								li.m_FileSnd[tmpNum] = null;
								// Unload Bundle that has loaded by BundleManager in the FileProgram.
								if( SysGame.Bundle.Contains(filename) ){
									SysGame.Bundle.Dispose(filename);
									Resources.UnloadUnusedAssets();
								}
								
								li.m_LoadedFileNum--;
							}
							m_LoadInfoList.Remove(li);
						}
						break;
				}
			} else {
				switch( li.m_State )
				{
					case State.LoadFile:
						// Resource files load one per frame: LoadFile registers a clip, then
						// WaitLoadFile decides whether another file follows.
						RegistSound((AudioClip)Resources.Load(Files[li.m_LoadedFileNum], typeof(AudioClip)));
						li.m_LoadedFileNum++;
						li.m_State = State.WaitLoadFile;
						break;
					case State.WaitLoadFile:
						// Check whether loading is end for "Files".
						if(li.m_LoadedFileNum < Files.Length){
							li.m_State = State.LoadFile;
						}else{
							li.m_State = State.Loaded;
						}
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// registration of AudioClip
	/// </summary>
	/// <param name="audioClip"></param>
	/// <returns></returns>
	private static bool RegistSound( AudioClip audioClip )
	{
		if( null == audioClip ){
			return false;
		}
		
		// The first clip registered under a name is kept; later clips with the same name are
		// ignored.
		if( null == m_AudioClipTable[audioClip.name] ){
			m_AudioClipTable.Add(audioClip.name, audioClip);
		}

		return true;
	}
	
	/// <summary>
	/// unregistration of AudioClip
	/// </summary>
	/// <param name="audioClip"></param>
	/// <returns></returns>
	private static bool UnregistSound( AudioClip audioClip )
	{
		if( null == audioClip ){
			return false;
		}
		
		// Removal goes by name, so it also drops a clip with the same name that came from another
		// bank.
		m_AudioClipTable.Remove(audioClip.name);
		return true;
	}

	/// <summary>
	/// state of loading
	/// </summary>
	public enum State : sbyte
	{
		/// <summary>
		/// Loaded is -1 so that None stays 0.
		/// </summary>
		Loaded	= -1,		//!< Loaded
		None	= 0,		//!< NO sound data
		LoadFile,			//!< sound data is loading
		WaitLoadFile,		//!< sound data is not loading and wait for loading
		UnloadAssetBundle,
		PrepareLoadAssetBundle,
		NUM

	};
	
	/// <summary>
	/// sound load info
	/// </summary>
	public class LoadInfo
	{
		internal string		m_LoadLabel;			//!< bank name
		internal State		m_State;				//!< state of loading
		internal bool		m_IsAssetBundle;		//!< use AssetBundle
		internal int		m_BankIndex;			//!< index of sound bank
		internal int		m_LoadedFileNum;		//!< number of loaded file
		internal int		m_LoadFileNum;			//!< file number for loading
		internal System.Collections.ArrayList m_FileSnd;	//!< sound file manager
		internal string[]	m_AssetBundlePath;

		public LoadInfo(string loadLabel, bool isAssetBundle, State state, int bankIndex, int loadedFileNum, int loadFileNum, string[] assetBundlePath = null)
		{
			m_LoadLabel = loadLabel;
			m_IsAssetBundle = isAssetBundle;
			m_State = state;
			m_BankIndex = bankIndex;
			m_LoadedFileNum = loadedFileNum;
			m_LoadFileNum = loadFileNum;
			m_FileSnd = new System.Collections.ArrayList();
			// One FileSound slot is made per file, indexed by the file's position in the load
			// order.
			for (int i = 0; i < loadFileNum; i++) {
				m_FileSnd.Add(new FileSound());
			}
			
			m_AssetBundlePath = assetBundlePath;
		}
	};
};
