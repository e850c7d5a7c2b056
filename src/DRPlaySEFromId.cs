/*
 * Plays or stops sound effects by list index. A serialized list of labels maps each id to the
 * label that is passed to SysGame.Sound.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// 遅延読み込みのSEの再生のスクリプト
/// </summary>
[SerializeField]
public
class DRPlaySEFromId : MonoBehaviour
{
    [SerializeField] private List<string> labelList;

    /// <summary>
    /// SE再生
    /// </summary>
    public void Play( int id , GameObject parentObj = null )
    {
		if( Check(id) ) return;

        SysGame.Sound.PlaySE( labelList[id], parentObj );
    }

	/// <summary>
	/// 指定したSEを停止します．
	/// </summary>
	public void Stop( int id, SysSound.FadeTimeType type = SysSound.FadeTimeType.None )
	{
		if( Check(id) ) return;
		
		SysGame.Sound.StopSE( labelList[id], type );
	}
	
	/// <summary>
	/// エラーチェック
	/// </summary>
	private bool Check(int id)
	{
		// Returns true for an invalid id so callers return early. The out-of-range exception is
		// logged against this object rather than thrown.
		if( id < 0 || id >= labelList.Count )
		{
			var e = new System.IndexOutOfRangeException( "配列外参照です." );
			UnityEngine.Debug.LogException( e, gameObject );
			return true;
		}
		
		return false;
	}
}
