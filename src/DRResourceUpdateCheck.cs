/*
 * Decides which downloadable resources the device must fetch. StartCheck prepares folders and
 * requests the resource manifest. Its success callback retries after RetryWaitTime when the result
 * is null; otherwise it waits out any earlier worker pass and queues the manifest processing
 * through DRMultiThreadUtility. That processing keeps only paths under the configured pre-download
 * prefixes, compares them with the stored Manif.dat, and re-adds entries whose files or unpacked
 * archive contents are missing. Afterwards the coroutine counts sound paths, sums download sizes,
 * calls the completion delegate and clears _Run.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class DRResourceUpdateCheck : MonoBehaviour
{
	//================================================================
	// members
	//================================================================
	// constants
	private const float RetryWaitTime = 5f;

	// field
	private bool					_ThreadWait;
	/// <summary>
	/// Set by StopCheck and read only when the manifest reply arrives and during the retry wait;
	/// both places reset it together with _Run.
	/// </summary>
	private bool					_ForceStop;
	/// <summary>
	/// Copy of the prefix-filtered path dictionary from the last processing pass, later scanned by
	/// CheckAddSound.
	/// </summary>
	private Dictionary<string, object>
									_DevicePathDatas;
	/// <summary>
	/// Paths to download, mapped to the value taken from the filtered path dictionary; rebuilt on
	/// every pass.
	/// </summary>
	private Dictionary<string, object>
									_shouldDLPaths;
	/// <summary>
	/// Info-file names of archives judged already unpacked; replaced with a new list at the start
	/// of each OnSuccessCall.
	/// </summary>
	private List<string>			_SavedCompressFileInfoList;
	private bool					_IsInternalDownload;
	/// <summary>
	/// True from StartCheck until the run ends by completion, failed processing or a stop;
	/// CanStartDownload reports its inverse.
	/// </summary>
	private bool					_Run;

	//================================================================
	// accessor
	//================================================================
	public	Dictionary<string, object>
					ShouldDLPaths			{	get { return _shouldDLPaths;		} }
	public	int		ShouldSoundDLCount		{	get; private set;	}	/// <summary>本体で保持しなければらなかったサウンドパスリスト数</summary>
	//================================================================

	//================================================================
	// property
	//================================================================
	private static DRResourceUpdateCheck _instance = null;
	/// <summary>
	/// Adds the component lazily to DRSceneManager.Inst's GameObject. Unity's == null test also
	/// reports a destroyed component as null, so a new one is added after that object is gone.
	/// </summary>
	public static DRResourceUpdateCheck Instance
	{
		get 
		{
			if ( _instance == null ) {

				// シーン変更で自動でDestroyされるようにする
				_instance =  DRSceneManager.Inst.gameObject.AddComponent<DRResourceUpdateCheck>();
			}			
			return _instance; 
		}
	}

	//================================================================
	// delegate
	//================================================================
	public delegate void OnCompleteCheckDel();

	//================================================================
	// variable
	//================================================================
	private OnCompleteCheckDel CompleteAction;

	//================================================================

	//================================================================
	// methos
	//================================================================
	/// <summary>アクセス先の src/tools/data/resource.json 参照</summary>
	public void StartCheck( OnCompleteCheckDel completeAction, bool isInternalDownload = false )
	{
		// WaitRetryManifestCheck also calls this again with the same arguments, which repeats
		// folder creation, the preload-list reset and the request.
		bool	isCommunication	= true;
		_Run			= true;
		_ForceStop		= false;
		CompleteAction	= completeAction;
		_IsInternalDownload = isInternalDownload;

		// まずはファイルを格納するフォルダを作る
		CreateAllDirectory();

		// 会話リソースのPreLoad破棄リスト初期化
		DRPreResourceLoadCtrl.Instance.ClearPreLoadWhenHomePathList();

		bool	isInternal = ( isInternalDownload == true );
        // The controller is cast to the manifest type and initialised with a handler whose
        // OnSuccess goes to the ResultData overload below.
        DRGetResourceManifestNetworkCtrl ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.GetResourceManifest, isInternal, isCommunication ) as DRGetResourceManifestNetworkCtrl;

		DRNetworkEvent<DRGetResourceManifestNetworkCtrl.ResultData> evt = new DRNetworkEvent<DRGetResourceManifestNetworkCtrl.ResultData>();
		evt.OnSuccess = OnSuccess;
        ctrl.Init( evt, _IsInternalDownload );
    }

	/// <summary>チェックの中断を要求する。</summary>
	public void StopCheck()
	{
		// Has no effect once OnSuccessCall has begun, because the flag is checked only in the
		// ResultData callback and in the retry wait.
		_ForceStop = true;
	}

	/// <summary>ダウンロードを開始できるか</summary>
	public bool CanStartDownload()
	{
		return !_Run;
	}

	//================================================================
	private void OnSuccess( DRGetResourceManifestNetworkCtrl.ResultData result )
	{
		// A stop requested while the request was in flight is consumed here, so the next
		// StartCheck begins with the flag cleared.
		if ( _ForceStop )
		{
			_ForceStop	= false;
			_Run		= false;
			return;
		}

		// A null result is treated as a failed fetch and retried after the wait rather than
		// reported as complete.
		if ( null == result )
		{
			StartCoroutine( WaitRetryManifestCheck() );
		}
		else
		{
			StartCoroutine( WaitAndOnSuccess( result ) );
		}
	}

	private IEnumerator WaitRetryManifestCheck()
	{
		float waitTime = 0.0f;
		// Adds Time.deltaTime each frame until RetryWaitTime (5 seconds) has passed, checking for
		// a stop on every frame.
		while ( waitTime < RetryWaitTime )
		{
			if ( _ForceStop )
			{
				break;
			}

			waitTime += Time.deltaTime;
			yield return 0;
		}

		// キャンセルされていた
		if ( _ForceStop )
		{
			_ForceStop	= false;
			_Run		= false;
		}
		else
		{
			StartCheck( CompleteAction, _IsInternalDownload );
		}
	}

	//================================================================
	/// <summary>通信が完了すると通知を受ける</summary>
	private IEnumerator WaitAndOnSuccess( DRGetResourceManifestNetworkCtrl.ResultData result )
	{
		// Waits out a worker pass from an earlier check that is still running, since both would
		// write the same fields.
		while ( _ThreadWait )
		{
			yield return 0;
		}

		StartCoroutine( OnSuccessCall( result ) );
	}

	private IEnumerator OnSuccessCall( DRGetResourceManifestNetworkCtrl.ResultData result )
	{
		_SavedCompressFileInfoList = new List<string>();

		bool isSuccess = false;
		_ThreadWait = true;
		DRMultiThreadUtility.AddAction(
			delegate()
		{
			try
			{
				OnSuccess( result.PathDatas, result.JsonData );
				isSuccess = true;
			}
			finally
			{
				_ThreadWait = false;
			}
		}, false );

		// 処理完了までループ
		while ( _ThreadWait )
		{
			yield return 0;
		}

		// 処理に失敗した時は(例外はログに出る)、中断と同じく完了を通知せずに終える
		if ( !isSuccess )
		{
			_Run = false;
			yield break;
		}

		// CheckDLSoundCount must run first because it replaces AddSoundPathList, which
		// CheckAddSound then fills from the stored path copy.
		CheckDLSoundCount();
		CheckAddSound( _DevicePathDatas );

		// Adds the manifest size field of each path to download into downloadTotalSize.
		foreach ( KeyValuePair<string, object> kvp in _shouldDLPaths )
		{
			// ダウンロードファイル総合数抽出
			Dictionary<string, object> fileInfoDict = DRTemporaryGameData.Resource.ResourcesManifest[ kvp.Key ] as Dictionary<string, object>;
			DRTemporaryGameData.DownloadData.downloadTotalSize += System.Convert.ToInt32( fileInfoDict["size"] );
		}
		
		// ダウンロードファイル総合数抽出
		if ( 0 < DRTemporaryGameData.DownloadData.downloadTotalSize )
		{
			// Bytes are shown as megabytes: 5,242,880 bytes passes 5 to the Loading_Progress_Size
			// format.
			DRTemporaryGameData.DownloadData.downloadTotalSizeText = Localization.Format( "Loading_Progress_Size", DRTemporaryGameData.DownloadData.downloadTotalSize / 1024f / 1024f );
		}
		else
		{
			DRTemporaryGameData.DownloadData.downloadTotalSizeText = string.Empty;
		}
		
		// Manifest取得完了イベント
		if ( null != CompleteAction )
		{
			CompleteAction();
		}
		
		_Run = false;
	}

	/// <summary>
	/// Runs inside the queued action. GetMatchDeviceAndPathDict must come first because it refills
	/// ResourcesManifest, which the stored-manifest loop below uses to fill NowDownloadedManifest.
	/// When communication is disabled, nothing is marked for download and SavedFileDict is left as
	/// it was.
	/// </summary>
	private void OnSuccess( Dictionary<string, object> pathDataDict, string jsonData )
	{
		// ダウンロード対象のみが入ったDictionaryを用意する
		_shouldDLPaths = new Dictionary<string, object>();

		// スマートフォンの方にあるManifest情報を抽出
		string manifestPath = SysGame.File.FileContentPath + "Manif.dat";

		// 端末に存在するパスを絞りながら、
		// 端末にあると見なしたファイルパスをRemoveする。
		// つまり、
		// _DevicePathsには端末に存在していないパスを記録する。
		Dictionary<string, object> devicePathDatas = GetMatchDeviceAndPathDict( pathDataDict );

		// 通信設定
		if ( SysGame.CommunicationEnabled )
		{
			// 2回目以降ならここにデータが存在
			if ( File.Exists( manifestPath ) )
			{
				// 読み込み
				byte[]	readBuf = null;
				// A read or decrypt failure is swallowed and leaves manifestJson empty, which
				// falls back to downloading every filtered path.
				string manifestJson = string.Empty;
				try
				{
					readBuf = File.ReadAllBytes( manifestPath );
					readBuf = Crypto.Decryptor( readBuf, "" );
					manifestJson = System.Text.Encoding.Default.GetString( readBuf );
				}
				catch
				{
				}
				
				if ( !string.IsNullOrEmpty( manifestJson ) )
				{
					// Json変換
					Dictionary<string, object> jsBaseDict = Json.Deserialize( manifestJson ) as Dictionary<string, object>;
					// Takes the data object of the stored JSON. A missing or non-object value
					// becomes an empty dictionary, which also sends every filtered path to
					// download.
					Dictionary<string, object> jsData = ( ( null != jsBaseDict && jsBaseDict.ContainsKey( "data" ) ) ? jsBaseDict["data"] as Dictionary<string, object> : null ) ?? new Dictionary<string, object>();
					
					object hashData	= null;

					// 一旦使用中のManifest内容を抜き出す
					DRTemporaryGameData.Resource.NowDownloadedManifest.Clear();
					// Copies only stored entries whose key still appears in the freshly rebuilt
					// ResourcesManifest.
					foreach( string path in jsData.Keys )
					{
						if( DRTemporaryGameData.Resource.ResourcesManifest.TryGetValue( path, out hashData ) )
						{
							DRTemporaryGameData.Resource.NowDownloadedManifest.Add( path, jsData[ path ] as string );
						}
					}
					
					if ( ( null != jsData )
						 && ( 0 < jsData.Count ) )
					{
						// 比較して、ダウンロードするパスを決めて、
						// ダウンロード用のDictionaryに格納する
						Compare( devicePathDatas, jsData, ref _shouldDLPaths );
					}
					else
					{
						// 比較のしようがない場合は
						_shouldDLPaths = devicePathDatas;
					}
				}
				else
				{
					// 比較のしようがない場合は
					_shouldDLPaths = devicePathDatas;
				}
			}
			else
			{
				// 初回や、Manifestが存在しないときは迷わずDLする
				_shouldDLPaths = devicePathDatas;
			}

			// データの最終存在チェック	
			DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = new Dictionary<string, string>();
			object path2Data = null;
			// Each filtered path not already chosen for download is checked on disk. An archive
			// counts as present only when every file listed in its info file exists. Present paths
			// go into SavedFileDict with their value as text.
			foreach ( string devicePath in devicePathDatas.Keys )
			{
				// 新しくダウンロードするやつは更新する必要がある
				if ( _shouldDLPaths.TryGetValue( devicePath, out path2Data ) )
				{
					// 特になにもしない
					continue;
				}
				else
				{
					// 新規ダウンロードしてないものはファイルが本当にあるかチェックする

					// zipであるかどうか
					if ( devicePath.EndsWith( ".zip" ) )
					{
						// このZipが解凍できてるかどうか
						if ( !ExistCompressFileIncludes( devicePath ) )
						{
							// 解凍できてなければ、また取ってくる
							_shouldDLPaths.Add( devicePath, devicePathDatas[ devicePath ] );
						}
						else
						{
							DRTemporaryGameData.ResourceManifestInfo.SavedFileDict.Add( devicePath, devicePathDatas[ devicePath ].ToString() );
							// Archives kept as they are also have their info-file name recorded.
							_SavedCompressFileInfoList.Add( GetCompressInfoFileName( devicePath) );
						}
					}
					else if ( !File.Exists( SysGame.File.FileContentPath + devicePath ) )
					{
						 // なければ、また取ってくる
						_shouldDLPaths.Add( devicePath, devicePathDatas[ devicePath ] );
					}
					else
					{
						// 存在したら更新データとして保存する
						DRTemporaryGameData.ResourceManifestInfo.SavedFileDict.Add( devicePath, devicePathDatas[ devicePath ].ToString() );
					}
				}
			}

			// 更新データがない場合はnullを入れておく
			if( _shouldDLPaths.Count == 0 )
			{
				// SavedFileDict becomes null when nothing needs downloading. Otherwise each
				// archive to download loses its info file, so ExistCompressFileIncludes reports it
				// as not unpacked until a new info file exists.
				DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = null;
			}
			else
			{
				// 存在チェックすべきは削除したのち、ダウンロードパスから解凍情報ファイルも消しておく
				foreach ( KeyValuePair<string, object> kvp in _shouldDLPaths )
				{
					if ( kvp.Key.EndsWith( ".zip" ) )
					{
						DeleteCompressFileIncludes( kvp.Key );
					}
				}
			}
		}

		// 更新リストに入れないファイルがあるかもしれないので、元データを格納しておく
	    _DevicePathDatas = new Dictionary<string, object>( devicePathDatas );
	}


	/// <summary>
	/// 事前にフォルダを作って置かなければ解凍時にエラーが発生するので、全て作成しておく
	/// </summary>
	private void CreateAllDirectory()
	{
		// 全パス候補をつくる
		List<string> allDevicePaths = new List<string>();
		allDevicePaths.Add( SysGame.File.FileContentPath + "zip/" );
		allDevicePaths.Add( SysGame.File.FileContentPath + "zip_tutorial/" );

		try
		{
			List<string> dirPaths	= null;
			StringBuilder sb		= null;
			StringBuilder dirPath	= null;
	        string[] pathSplitArray			= null;
		    string[] nameSpaceSplitArray	= null;
	
			foreach ( string path in allDevicePaths )
			{
				sb = new StringBuilder();
				pathSplitArray = path.Split( '/' );

				// フォルダ部分のみ抽出する
				for ( int i = 0 ; i < pathSplitArray.Length - 1 ; i++ )
				{
					sb.Append( pathSplitArray[i] );
					sb.Append( "/" );
				}
				
				// 存在確認を行っていくディレクトリパスリストを作成する
				dirPaths			= new List<string>();
				nameSpaceSplitArray = sb.ToString().Split( '/' );
				dirPath				= new StringBuilder();

				// 最初の要素に格納したパスが残りのディレクトリパスの親ディレクトリになる。
				dirPath.Append( pathSplitArray[ 0 ] );
				dirPath.Append( "/" );

				// 親のディレクトリパスへ順次、格納していく。
				for ( int i = 1 ; i < pathSplitArray.Length - 1 ; i++ )
				{
					dirPath.Append( nameSpaceSplitArray[ i ] );
					dirPath.Append( "/" );
					dirPaths.Add( dirPath.ToString() );
				}

				// 一つ一つ存在確認を行っていく
				foreach ( string dir in dirPaths )
				{
                    if( !Directory.Exists( dir ) )
					{
                        Directory.CreateDirectory( dir );
					}
				}
			}
		}
		catch ( Exception )
		{
		}
	}
	
	/// <summary>
	/// 先頭のa/を削除して値を返す
	/// </summary>
	public string CutDevicePath( string path )
	{
		// Drops the first two characters without checking them; a string shorter than two
		// characters makes Substring throw ArgumentOutOfRangeException.
		return path.Substring( "a/".Length );
	}

	/// <summary>
	/// Resource.jsonに書かれたパスと、デバイスのパスで一致した場合のみ
	/// 値を返します。
	/// ダウンロードパスはPRE_LOAD_PATHからのパス
	/// アセットパスはResourceフォルダを起点とした、Resource以下のパス
	/// </summary>
	/// <param name="pathDataDict">キー：ダウンロードパス、値：ハッシュ値が入ったDictionary</param>
	public Dictionary<string, object> GetMatchDeviceAndPathDict( Dictionary<string, object> pathDataDict )
	{
		Dictionary<string, object> retDict = new Dictionary<string, object>();

		// プリロードパス情報リスト
		bool isFinishedTutorial = _IsInternalDownload ? true : DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial; 
		// Internal downloads always use the post-tutorial prefix list.
		string[] loadPathList	= isFinishedTutorial ? SysGame.Config.PREDOWNLOADDIRECTORY : SysGame.Config.TUTORIAL_PREDOWNLOADDIRECTORY;

		// ResourcesManifestの中身をクリアし、必要な値だけを代入する。
		DRTemporaryGameData.Resource.ResourcesManifest.Clear();
		
		foreach ( string devicePath in pathDataDict.Keys )
		{
			// マニフエストパスは参照しておく
			if ( devicePath.StartsWith( DRResourceConstant.Const.PLATFORM_START_STR_CHECK )
				 || devicePath.Contains( DRResourceConstant.Const.PLATFORM_CONTAIN_STR_CHECK ) )
			{
				DRTemporaryGameData.Resource.ResourcesManifest.Add( devicePath, pathDataDict[ devicePath ] as Dictionary<string, object> );
			}
			
			// A key is added once, at its first matching prefix, mapped to its assetPath value
			// rather than to the whole entry; keys that match no prefix are dropped.
			for ( int i = 0 ; i < loadPathList.Length ; ++i )
			{
				// 先頭に、指定したパス文字列がある場合のみを抽出する。
				if ( devicePath.StartsWith( loadPathList[i] ) )
				{
					Dictionary<string, object> devicePathData = pathDataDict[ devicePath ] as Dictionary<string, object>;
					retDict.Add( devicePath, devicePathData[ "assetPath" ] );
					break;
				}
			}
		}

		return retDict;
	}

	// SE追加演出用
	/// <summary>本体で保持しなければらないサウンド数算出</summary>
	public void CheckDLSoundCount()
	{
		DRTemporaryGameData.AddSoundData.AddSoundPathList = new List<string>();
		ShouldSoundDLCount = 0;

		foreach ( string path in _shouldDLPaths.Keys )
		{
			// This is a substring test, so addsound paths are counted as well.
			if ( path.Contains( "sound" ) )
			{
				++ShouldSoundDLCount;
			}
		}
	}

	/// <summary>追加SEリストの格納</summary>
	public void CheckAddSound( Dictionary<string, object> devicePathDatas )
	{
		foreach ( string path in devicePathDatas.Keys )
		{
			// Scans every filtered path, not only the ones chosen for download.
			if ( path.Contains( "addsound" ) )
			{
				DRTemporaryGameData.AddSoundData.AddSoundPathList.Add( path );
			}
		}
	}

	/// <summary>
	/// 先頭a/の部分も含めた指定された圧縮パスを解凍した際のファイルがあるか
	/// </summary>
	public bool ExistCompressFileIncludes( string compressFilePath )
	{
		// A missing info file means the archive is not unpacked. Otherwise the file is decrypted,
		// decoded with Encoding.Default and split on newlines. Each listed file is looked up under
		// FileContentPath + a/, skipping empty lines and lines ending in /.
		string fileName = GetCompressInfoFileName( compressFilePath );

		if ( !File.Exists( fileName ) )
		{
			return false;
		}

		string[] filePaths = null;

		try
		{
			byte[] readBuf = File.ReadAllBytes( fileName );
			readBuf = Crypto.Decryptor( readBuf, "" );
			filePaths = System.Text.Encoding.Default.GetString( readBuf ).Split( '\n' );
		}
		catch
		{
		}

		if ( null != filePaths )
		{
			foreach ( string filePath in filePaths )
			{
				// 空、もしくはディレクトリ
				if ( string.IsNullOrEmpty( filePath ) || filePath.EndsWith( "/" ) )
				{
					continue;
				}

				// 存在パスをチェック
				if ( !File.Exists( SysGame.File.FileContentPath + "a/" + filePath ) )
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 先頭のa/も含めたアーカイブファイルについて、解凍ログがあるか判定する。
	/// ある場合は、該当のログファイルを削除する。
	/// </summary>
	private void DeleteCompressFileIncludes( string compressFilePath )
	{
		string fileName = GetCompressInfoFileName( compressFilePath );

		if ( File.Exists( fileName ) )
		{
			File.Delete( fileName );
		}
	}

	/// <summary>
	/// deviceパス名を解凍情報ファイル名に変換する
	/// </summary>
	public string GetCompressInfoFileName( string compressFilePath )
	{
		// Info files sit in zip_tutorial/ or zip/ under the content folder, chosen by whether the
		// path contains zip_tutorial/. The name is the path after
		// DRUtility.RemoveExtentionFromPath with every / turned into _, which flattens the folder
		// structure into one file name.
		string saveHopPath = SysGame.File.FileContentPath;

		// チュートリアル用途か、本体側かで解凍先を分ける
		if ( compressFilePath.Contains( "zip_tutorial/" ) )
		{
			saveHopPath += "zip_tutorial/";
		}
		else
		{
			saveHopPath += "zip/";
		}

		string tempAssetPath = DRUtility.RemoveExtentionFromPath( compressFilePath ).Replace( '/', '_' );
		return saveHopPath + tempAssetPath;
	}

	/// <summary>
	/// 新しいデータの一つ一つと比較を行い、
	/// バージョンが違うものは戻り値用のDictionaryに
	/// 新規追加する。
	/// </summary>
	/// <param name="newData">比較対象の新しいデータ</param>
	/// <param name="oldData">比較基準の古いデータ</param>
	/// <param name="retData">戻り値用Dictionary</param>
	private void Compare( Dictionary<string, object> newData, Dictionary<string, object> oldData, ref Dictionary<string, object> retData )
	{
		// Adds each newData key whose value differs from the one in oldData, or that oldData
		// lacks, carrying newData's value. A non-string value becomes null through as, and
		// string.Compare treats two nulls as equal. For example, new {p: v2} against old {p: v1}
		// adds p with v2, while identical values add nothing.
		object hash2Data	= null;

		foreach ( string newPath in newData.Keys )
		{
			bool change	= false;

			// MEMO パスがない要素がどの段階で出るかが分からないので、一旦、文字列の型変換のみ行っています。
			string newHash = newData[ newPath ] as string;
				
			if ( oldData.TryGetValue( newPath, out hash2Data ) )
			{
				// MEMO クライアントが配信元を直接見に行くわけではないので、通信エラー等でJSONが正常に取得出来なかった場合の、null参照例外を防ぐ。
				string oldHash = hash2Data as string;
				
				// Json側でのファイルパスがぶつかって、同じの値を拾ってきた場合は
				// 古いデータに差異のHashがあるとみなす
				if ( string.Compare( oldHash, newHash ) != 0 )
				{
					change = true;
				}
			}
			else
			{
				// ペアにするほどの古いデータがないため、
				change = true;
			}
			
			if ( change )
			{
				// retData starts empty at its only call site and keys come from one dictionary, so
				// Add never meets a duplicate.
				retData.Add( newPath, newHash );
			}
		}
	}
}
