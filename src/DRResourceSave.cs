/*
 * Writes a downloaded byte payload into the app's content folder, either as a single file or, when
 * the save path ends in .zip, by unpacking every archive entry under a/ plus a folder derived from
 * the archive path. Save stores the three callbacks in fields and picks the route. The archive
 * route queues DecompressArchiveFile through DRMultiThreadUtility.AddAction, and the Decompress
 * coroutine polls each frame before invoking the callbacks itself. A second Save before an earlier
 * unpack finishes replaces the stored callbacks, so the earlier result is reported to the newer
 * ones.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;


//============================================================================================================
/*
 リソースを保存ためのクラス。
*/
//============================================================================================================
public class DRResourceSave : MonoBehaviour
{
	/// <summary>
	/// Carries one save request: the raw bytes, the target path relative to the content folder and,
	/// for archives, the entry paths collected during extraction and handed to the success
	/// callback.
	/// </summary>
	public class SaveResourceData
	{
		public byte[]				TargetFile;
		public List<string>			IncludeFiles = new List<string>();
		public string				SavePath = string.Empty;
	}

	/// <summary>
	/// Receives the failure code and the requested save path; SuccessEvent receives the save path
	/// and the extracted entry list, which stays empty for a direct save.
	/// </summary>
	public delegate	void FailedEvent( DRConstant.EDownloadResultType	failType,
									  string							savePath );
	public delegate void SuccessEvent( string			decompressedPath,
									   List<string>		fileList );
	public delegate void ProgressEvent( float progress );

	private	SuccessEvent				OnSuccess;
	private	FailedEvent					OnFailed;
	private ProgressEvent				OnProgress;

	/// <summary>
	/// Direct saves finish synchronously, so OnSuccess or OnFailed runs before Save returns.
	/// Archive saves return at once and report later from the coroutine. Progress is reported only
	/// while an archive is being unpacked.
	/// </summary>
	public void Save( byte[] target, string savePath, SuccessEvent onSuccess, FailedEvent onFailed, ProgressEvent onProgress )
	{
		OnSuccess	= onSuccess;
		OnFailed	= onFailed;
		OnProgress	= onProgress;

		SaveResourceData resourceData = new SaveResourceData();
		resourceData.TargetFile = target;
		resourceData.SavePath	= savePath;
		resourceData.IncludeFiles.Clear();

		if ( savePath.EndsWith( ".zip" ) )
		{
			StartCoroutine( Decompress( resourceData ) );
		}
		else
		{
			DirectSave( resourceData );
		}
	}

	private IEnumerator Decompress( SaveResourceData saveResourceData )
	{
		DRConstant.EDownloadResultType result = DRConstant.EDownloadResultType.Success;

		// ネットワークとは別Threadなので、処理完了チェック
		bool isDecompressing = true;
		// result and isDecompressing are captured locals that the queued action writes and this
		// coroutine reads. The loop below yields each frame until the action clears the flag, so
		// the callbacks run from the coroutine and never from the action.
		DRMultiThreadUtility.AddAction(
			delegate()
		{
			result = DecompressArchiveFile( saveResourceData );
			isDecompressing = false;
		}, false );

		// 処理完了までループ
		while ( isDecompressing )
		{
			yield return 0;
		}

		if ( result == DRConstant.EDownloadResultType.Success )
		{
			OnSuccess( saveResourceData.SavePath, saveResourceData.IncludeFiles );
		}
		else
		{
			OnFailed( result, saveResourceData.SavePath );
		}
	}

	/// <summary>
	/// Returns a code instead of throwing. An empty save path or a throwing unzip gives
	/// FailSaveDecompress, and an archive with no entries gives FailSaveCompressEmpty. The first
	/// entry that resolves outside the content folder, or the first write that fails, stops the
	/// loop with its code.
	/// </summary>
	private DRConstant.EDownloadResultType DecompressArchiveFile( SaveResourceData saveResourceData )
	{
		if ( string.IsNullOrEmpty( saveResourceData.SavePath ) )
		{
			return DRConstant.EDownloadResultType.FailSaveDecompress;
			
		}

		Dictionary<string, byte[]> decompressDict = null;
		try
		{
			decompressDict = ZipDecompressDictionary( saveResourceData.TargetFile );
		}
		catch
		{
			return DRConstant.EDownloadResultType.FailSaveDecompress;
		}

		if ( null == decompressDict
			 || 0 == decompressDict.Count )
		{
			return DRConstant.EDownloadResultType.FailSaveCompressEmpty;
		}

        // For a path such as zip/a/ui/pack.zip this yields ui/, so an entry icon.png is written to
        // a/ui/icon.png and listed as ui/icon.png.
        string tempDirPath = GetCompressDirPath( saveResourceData.SavePath );

		int progCount = 0;
		StringBuilder	sb = new StringBuilder();
		foreach ( KeyValuePair<string, byte[]> data in decompressDict )
		{
			sb.Length = 0;
			sb.Append( "a/" );
			sb.Append( tempDirPath );
			sb.Append( data.Key );

			// 展開先がコンテンツフォルダ外になるエントリは扱わない
			if ( !data.Key.EndsWith( "/" )
				 && !IsUnderFolder( SysGame.File.FileContentPath + "a/", SysGame.File.FileContentPath + sb.ToString() ) )
			{
				// An entry name such as ../x resolves outside FileContentPath + a/ and fails the
				// whole extraction; directory entries skip this check.
				return DRConstant.EDownloadResultType.FailSaveDecompress;
			}

			// Directory entries are recorded here too, and every recorded path is relative to a/,
			// unlike the a/-prefixed path passed to SaveFile.
			saveResourceData.IncludeFiles.Add( tempDirPath + data.Key );

			if ( !data.Key.EndsWith( "/" ) )
			{
				// ディレクトリではない場合はファイルを保存する
				var ret	= SaveFile( sb.ToString(), data.Value);

				if ( ret != DRConstant.EDownloadResultType.Success )
				{
					return ret;
				}

				// プログレス：５０％以降を進行中
				if ( OnProgress != null )
				{
					++progCount;
					// Extraction is mapped onto 0.5 to 1.0. With 4 entries, the second file
					// written reports 2 * 0.5 / 4 + 0.5 = 0.75. Directory entries count in the
					// denominator but never increment progCount.
					float progval1 = ( (float)progCount * 0.5f / decompressDict.Count );
					float progval2 = 0.5f;
					OnProgress( progval1 + progval2 );
				}
			}
		}

		return DRConstant.EDownloadResultType.Success;
	}

	/// <summary>
	/// Writes the payload as one file. On failure, the write's own code is replaced by
	/// FailSaveCapacity when HasFileSpace reports too little room for the payload length; otherwise
	/// it is passed on unchanged.
	/// </summary>
	private void DirectSave( SaveResourceData saveResourceData )
	{
		DRConstant.EDownloadResultType ret = SaveFile( saveResourceData.SavePath, saveResourceData.TargetFile );
		if ( ret == DRConstant.EDownloadResultType.Success )
		{
			OnSuccess( saveResourceData.SavePath, saveResourceData.IncludeFiles );
		}
		else
		{
			// sdcardの空き容量が足りないかチェック
			if ( null != saveResourceData.TargetFile
				 && !HasFileSpace( saveResourceData.TargetFile.Length ) )
			{
				ret = DRConstant.EDownloadResultType.FailSaveCapacity;
			}

			OnFailed( ret, saveResourceData.SavePath );
		}
	}

	/// <summary>
	/// filePath is relative to SysGame.File.FileContentPath, and missing parent folders are created
	/// before the write is attempted.
	/// </summary>
	private DRConstant.EDownloadResultType SaveFile( string filePath, byte[] saveData )
	{
		StringBuilder saveFilePath = new StringBuilder();
		saveFilePath.Append( SysGame.File.FileContentPath );
		saveFilePath.Append( filePath );

		// フォルダあるか確認
		CreateDirectory( saveFilePath.ToString() );

		// The catch order matters. ArgumentNullException derives from ArgumentException, and
		// PathTooLongException and DirectoryNotFoundException derive from IOException, so the
		// narrower handlers must come first or their codes would never be returned. Anything else
		// becomes FailSaveUnknown.
		try
		{
			File.WriteAllBytes( saveFilePath.ToString(), saveData );
		}
		catch( System.ArgumentNullException )
		{
			return DRConstant.EDownloadResultType.FailSaveArgumentNull;
		}
		catch( System.ArgumentException )
		{
			return DRConstant.EDownloadResultType.FailSaveArgument;
		}
		catch( System.IO.PathTooLongException )
		{
			return DRConstant.EDownloadResultType.FailSavePathTooLong;
		}
		catch( System.IO.DirectoryNotFoundException )
		{
			return DRConstant.EDownloadResultType.FailSaveDirectoryNotFound;
		}
		catch( System.IO.IOException )
		{
			return DRConstant.EDownloadResultType.FailSaveIO;
		}
		catch( System.UnauthorizedAccessException )
		{
			return DRConstant.EDownloadResultType.FailSaveUnauthorizedAccess;
		}
		catch( System.NotSupportedException )
		{
			return DRConstant.EDownloadResultType.FailSaveNotSupported;
		}
		catch( System.Security.SecurityException )
		{
			return DRConstant.EDownloadResultType.FailSaveSecurity;
		}
		catch( Exception )
		{
			return DRConstant.EDownloadResultType.FailSaveUnknown;
		}

		return DRConstant.EDownloadResultType.Success;
	}

	/// <summary>
	/// Cuts zip_tutorial/ (when that text appears anywhere in the path) or zip/ by length, then two
	/// more characters for a/, and keeps everything up to the last slash. zip/a/ui/pack.zip gives
	/// ui/, and zip/a/pack.zip gives an empty string. A path too short for the cuts makes Substring
	/// throw, which also returns an empty string.
	/// </summary>
	public string GetCompressDirPath( string compressPath )
	{
		string retPath = compressPath;

		try
		{
			if ( retPath.Contains( "zip_tutorial/" ) )
			{
				retPath = retPath.Substring( "zip_tutorial/".Length );
			}
			else
			{
				retPath = retPath.Substring( "zip/".Length );
			}

			retPath = retPath.Substring( "a/".Length );

			int slashIndex = retPath.LastIndexOf( "/" );
			retPath = ( slashIndex >= 0 ) ? retPath.Substring( 0, slashIndex + 1 ) : string.Empty;
		}
		catch ( Exception )
		{
			return string.Empty;
		}

		return retPath;
	}

	/// <summary>
	/// パスが指定フォルダ配下にあるか
	/// </summary>
	private static bool IsUnderFolder( string baseDir, string path )
	{
		try
		{
			// Path.GetFullPath resolves ../ segments in both paths before the prefix test, and any
			// exception from it counts as outside the folder.
			string fullBase = Path.GetFullPath( baseDir );
			if ( !fullBase.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
			{
				// The trailing separator stops a sibling folder such as a2/ from passing as being
				// under a/. The ordinal test below is case-sensitive.
				fullBase += Path.DirectorySeparatorChar;
			}
			return Path.GetFullPath( path ).StartsWith( fullBase, StringComparison.Ordinal );
		}
		catch ( Exception )
		{
			return false;
		}
	}

	/// <summary>
	/// パスが通るようにフォルダを作成する
	/// </summary>
	private void CreateDirectory( string path )
	{
		// Keeps only the part before the last slash, which is the folder of a file path.
		// Directory.CreateDirectory then creates every missing level of it.
		path = path.Substring( 0, path.LastIndexOf( "/" ) );

		if ( Directory.Exists( path ) )
		{
			return;
		}

		Directory.CreateDirectory( path );
	}

	// 空き容量チェック
	private bool HasFileSpace( int byteLength )
	{
		if ( byteLength < 1000000 )
		{
			return false;
		}

		int retMb;
		// Sizes are compared in whole units of 1,000,000 bytes with the fraction dropped. For
		// example, 2,500,000 bytes gives decMb 2, so the free-space figures must exceed 2.
		int decMb = byteLength / 1000000;
		bool result = false;

		// インターナルストレージ、sdcardのチェックを行う
		int retInternalMb =  cc2FreeSpacePlugin.GetMegaByte( cc2FreeSpacePlugin.ECHECKTYPE.Internal );
		int retSdCardMb =  cc2FreeSpacePlugin.GetMegaByte( cc2FreeSpacePlugin.ECHECKTYPE.SdCard );
		// Internal storage must always have more free space than decMb; a negative SD-card figure
		// leaves the internal check alone deciding.
		result = ( retInternalMb > decMb && ( 0 > retSdCardMb || retSdCardMb > decMb ) );

		return result;
	}

	/// <summary>
	/// データをDictionaryにして開く
	/// </summary>
	/// <param name="data">Data.</param>
	public Dictionary<string, byte[]> ZipDecompressDictionary( byte[] data )
	{
		// Dictionary作成
		Dictionary<string, byte[]> dataDictionary = new Dictionary<string, byte[]>();

		byte[] writeTargetByte = null;


		// Reads the archive entry by entry from memory. Exceptions are not caught here and reach
		// the caller, where DecompressArchiveFile turns them into FailSaveDecompress.
		using ( MemoryStream ms = new MemoryStream( data ) ) // byteArray :可変長byte配列
		{
			// 展開器作成
			using ( ZipInputStream izs = new ZipInputStream( ms ) )
			{
				// Zip内のファイル・フォルダを順に取り出す
				ZipEntry entry;
				
				byte[] readByte = null;

				while ( ( entry = izs.GetNextEntry() ) != null )
				{
					
					// byteArrayに書き出していく
					using ( MemoryStream readBuff = new MemoryStream() )
					{
						int	nReadSize	= 2048;
						readByte		= new byte[ 2048 ];
						while ( true )
						{
							// Read returns 0 at the end of the current entry, so each entry is
							// copied in chunks of up to 2048 bytes until then. A directory entry
							// yields an empty array.
							nReadSize = izs.Read( readByte, 0, readByte.Length );

							if ( nReadSize > 0 )
							{
								readBuff.Write( readByte, 0, nReadSize );
							}
							else
							{
								break;
							}
						}

						writeTargetByte = readBuff.ToArray();
					}
					
					// Keys are entry names as stored in the archive, so a repeated name keeps the
					// data of its last occurrence.
					dataDictionary[entry.Name] = writeTargetByte;

				}
				
				return dataDictionary;
			}
		}
	}
    
    #region Debug
    
    private void DebugLogInfo( string log )
    {
    }
    
    private void DebugLogWarning( string log )
    {
    }
    
    private void DebugPrint()
    {
    }

    #endregion Debug
}
