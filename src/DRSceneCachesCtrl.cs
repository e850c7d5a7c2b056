/*
 * Keeps scene root GameObjects keyed by name so that a scene can be shown again without reloading.
 * Cached objects are parented under the scene manager's cache object and deactivated. Use either
 * reattaches and activates a cached object under the current scene's first child and signals
 * DRSceneTransCtrl, or starts a DRSceneLoader when the key is not cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//============================================================================================================
/*
 シーン移動キャッシュ操作クラス。
*/
//============================================================================================================
public class DRSceneCachesCtrl : MonoBehaviour
{
	protected SortedList<string, GameObject>					Caches;
	protected DRSceneLoader										Loader;
	public static bool											IsNoReloadBattleScene;

	/// <summary>
	/// Builds the empty cache list, which every other member relies on.
	/// </summary>
	private DRSceneCachesCtrl()
	{
		OnCreate();
	}
	
	//------------------------------------------------------------------------------------------------------------
	private static DRSceneCachesCtrl			Instance						= null;
	//------------------------------------------------------------------------------------------------------------
	public static DRSceneCachesCtrl				Inst
	{
		get
		{
			if ( Instance == null )
			{
				Instance	= DRSceneManager.SceneRootObj.AddComponent<DRSceneCachesCtrl>();
			}
			
			return Instance;
		}
	}

	private	void	OnCreate()
	{
		Caches	= new SortedList<string, GameObject>();
	}

	public	bool				IsCached( string key )
	{
		return	Caches.ContainsKey( key );
	}

	public	GameObject			At( string key )
	{
		// The SortedList indexer throws KeyNotFoundException for an uncached key; Release behaves
		// the same way.
		return	Caches[ key ];
	}

	public	void				Cache( string key, GameObject value )
	{
		// A duplicate key keeps the first object, yet the passed object is still moved under the
		// cache object and hidden.
		if ( !IsCached( key ) )
		{
			Caches.Add( key, value );
		}
		
		value.transform.parent	= DRSceneManager.Inst.SceneCachesObj.transform;
		NGUITools.SetActive( value, false );
	}

	public void Use( string key, Action<GameObject> onLoadedSceneAction )
	{
		// キャッシュされていない場合はロードする
		if ( !IsCached( key ) )
		{
			// キャッシュをロード自体はしているのだが、
			// そのキャッシュしたのが、Actionが登録される前に処理が行ってしまったので、
			// Actionを登録していの今使われないため、ロード使用バグの原因になっている
			DRSceneTransCtrl.Inst.OnLoadedSceneAction = onLoadedSceneAction;
			
			Loader = DRSceneManager.SceneRootObj.AddComponent<DRSceneLoader>();
			Loader.StartLoad( key, false );
		}
		else
		{
			GameObject changeSceneObj = At( key );
			// GetChild(0) requires the current scene object to have at least one child.
			changeSceneObj.transform.parent = DRSceneManager.Inst.NowSceneObj.transform.GetChild( 0 );

			NGUITools.SetActive( changeSceneObj, true );
			// 画面遷移先のシーンのActionを登録
			DRSceneTransCtrl.Inst.OnLoadedSceneAction	= onLoadedSceneAction;
			DRSceneTransCtrl.Inst.OnLoadedScene( key );
		}
	}

	public	void				UseOnlyCache( string key )
	{
		if ( IsCached( key ) )
		{
			return;
		}

		// Unlike Use, this registers no completion action and passes true instead of false to
		// StartLoad.
		Loader	= DRSceneManager.SceneRootObj.AddComponent<DRSceneLoader>();
		Loader.StartLoad( key, true );
	}

	public	void				Release( string key )
	{
		Destroy( Caches[ key ] );
		Caches.Remove( key );
	}

	public	void				Clear()
	{
		foreach ( KeyValuePair<string, GameObject> pair in Caches )
		{
			Destroy( pair.Value );
		}

		Caches.Clear();
	}
}
