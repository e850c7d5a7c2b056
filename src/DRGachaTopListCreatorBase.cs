using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャTOP の配下ListCreator系のベースクラスです。
/// </summary>
public abstract class DRGachaTopListCreatorBase : DRUIMonoBehaviour
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region インスペクター参照フィールド

	/// <summary>
	/// 表示に使用するスポーンプールへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private PathologicalGames.SpawnPool refSpawnPool;

	/// <summary>
	/// リストのパネルへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	protected UIPanel refListPanel;

	/// <summary>
	/// 空リスト時に表示するオブジェクトリストへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	protected List<GameObject> refEmptyListVisibleObjectList;

	/// <summary>
	/// 空リスト時に非表示するオブジェクトリストへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private List<GameObject> refEmptyListHiddenObjectList;

	/// <summary>
	/// ノードのプレハブへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private GameObject prefabNode;

	/// <summary>
	/// ノードの開始位置を指定します。
	/// </summary>
	[SerializeField]
	protected float origin;

	/// <summary>
	/// ノードの間隔を指定します。
	/// </summary>
	[SerializeField]
	private float interval;

	#endregion
	// インスペクター参照フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region フィールド

	/// <summary>
	/// 生成したノードのリスト
	/// </summary>
	private List<Transform> createdNodeList = new List<Transform>();

	#endregion
	// フィールド

	#region メソッド

	/// <summary>
	/// このコンポーネントを初期化します。
	/// </summary>
	protected abstract void Initialize();

	/// <summary>
	/// Subclasses decide emptiness from their own data source, not from the number of spawned
	/// nodes.
	/// </summary>
	protected abstract bool IsEmptyList
	{
		get;
	}

	/// <summary>
	/// シーン開始時に呼び出されます。
	/// </summary>
	private void OnStartScene()
	{
		this.Initialize();
	}

	/// <summary>
	/// シーン終了時に呼び出されます。
	/// </summary>
	private void OnFinishScene()
	{
		this.Clear();
	}

	/// <summary>
	/// ノードを生成します。
	/// </summary>
	/// <param name="initializeFunc"> 生成したノードを参照する、初期化処理 </param>
	public void CreateNode(System.Action<Transform> initializeFunc)
	{
		Transform node = this.refSpawnPool.Spawn(this.prefabNode.transform);
		// Each node sits one interval below the previous one, starting at origin; with origin 0
		// and interval 210 the third node (count 2) lands at y = -420.
		node.localPosition = Vector3.down * (-this.origin + this.interval * this.createdNodeList.Count);
		node.gameObject.SetActive(true);

		if (null != initializeFunc)
		{
			initializeFunc(node);
		}

		// The node is recorded only after the callback, so a callback reading the list count still
		// sees this node's own index.
		this.createdNodeList.Add(node);
	}

	/// <summary>
	/// 空リスト時に切り替わるオブジェクトの可視状態を設定します。
	/// </summary>
	/// <param name="isEmptyList"> 空リストか否か </param>
	protected void VisibilityEmptyListObject(bool isEmptyList)
	{
		this.refEmptyListVisibleObjectList.ForEach(v =>
		{
			v.SetActive(isEmptyList);
		});
		this.refEmptyListHiddenObjectList.ForEach(h =>
		{
			h.SetActive(!isEmptyList);
		});
	}

	/// <summary>
	/// 生成されたノードをクリアします。
	/// </summary>
	protected virtual void Clear()
	{
		// Despawn returns every node to the shared pool before the list is emptied, so nothing
		// stays active across a rebuild or scene change.
		int count = this.createdNodeList.Count;
		for (int i = 0; i < count; i++)
		{
			this.refSpawnPool.Despawn(this.createdNodeList[i]);
		}
		this.createdNodeList.Clear();
	}
	#endregion
	// メソッド
}
