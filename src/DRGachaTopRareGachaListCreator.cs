/*
 * Rebuilds the rare gacha list whenever the scene starts or the RareList footer button is
 * selected. Nodes come from the base class CreateNode, one per paid gacha table, in sorted order.
 * Each node is registered for UI movement, the lowest node position places the winner list, and
 * the number of entries decides whether the scroll bar is shown and dragging is allowed.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// レアガチャリストを作成するコンポーネントです。
/// </summary>
public class DRGachaTopRareGachaListCreator : DRGachaTopListCreatorBase
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region インスペクター参照フィールド

	// UIMove動かすのに必要
	[SerializeField]
	private DRUIMoveSceneStart refMoveSceneStart;

	/// <summary>
	/// ビュースクロールへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private UIScrollView refScrollView;

	/// <summary>
	/// タブマネージャへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private DRGachaTopTabManager refTabManager;

	/// <summary>
	/// 排出ユーザ一覧を表示する場所への参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private Transform refWinnerUserListTransform;

	#endregion
	// インスペクター参照フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region メソッド

	/// <summary>
	/// フッターボタンのタイプ変更時に呼び出されます。
	/// </summary>
	/// <param name="arg"> パラメータ </param>
	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		if(arg.NewType != DRConstant.GachaFutterButtonType.RareList)
		{
			return;
		}
		this.Initialize();
	}

	protected override void Initialize()
	{
		this.Create();
		
		this.VisibilityEmptyListObject(this.IsEmptyList);
	}
	
	protected override bool IsEmptyList
	{
		get { return DRData.DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList.Count == 0; }
	}
	/// <summary>
	/// レアガチャを作成します。
	/// </summary>
	private void Create()
	{
		// 初期化
		this.Clear();
		// The movement list is reset together with Clear, so entries from an earlier build do not
		// remain.
		this.refMoveSceneStart.InitializeMoveUI();          // UIMove情報初期化

        // レアガチャテーブル情報の取得をして、
		List<DRData.DRDataGachaTable> gachaList = new List<DRData.DRDataGachaTable>(DRData.DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList);
		
		// 優先度と、ID順にソートする
		gachaList.Sort((x, y) => 
		{
			// Higher priority comes first.
			if (x.Priority != y.Priority) 
			{
				return y.Priority - x.Priority;
			}
		
			// Among tables with equal priority, higher IDs come first; for example, IDs 3 and 5
			// sort as 5, 3.
			return x.ID <= y.ID ? 1 : -1;
		});

		// This starts above any node position, so the first node always replaces it.
		float Height = 1000f;  // 高さ
		for (int i = 0; i < gachaList.Count; i++)
		{
			// CreateNode runs the callback immediately, so i still holds the current index when
			// gachaList[i] is read.
			CreateNode((node) =>
			{
				node.gameObject.GetComponent<DRGachaTopRareGachaListNodeController>().Initialize(this.refTabManager, gachaList[i]);
				this.refMoveSceneStart.AddMoveUI(node.gameObject, false, node.localPosition, node.localPosition, node);      // UIMove設定
				// Node y is origin minus interval times index, so the last node is lowest; for
				// example, origin 0 and interval 250 with three nodes give y = 0, -250, -500.
				if (Height > node.localPosition.y)
				{
					Height = node.localPosition.y;
				}
			});
		}

		if (gachaList.Count > 0)   // 高さ調整
		{
			// In that example, the winner list is placed 210 below the lowest node, at -710.
			Height = Height - 210f;
			this.refWinnerUserListTransform.localPosition = new Vector3(0, Height, 0);

		}
		else
		{
			this.refWinnerUserListTransform.localPosition = new Vector3(0, 145, 0);// 高さ調整
		}
		// スクロールバー表示切替
		this.refScrollView.verticalScrollBar.gameObject.SetActive(gachaList.Count >= 2);
		// With fewer than two entries the scroll bar is hidden, and dragging is disabled when the
		// content fits.
		this.refScrollView.disableDragIfFits = gachaList.Count < 2 ? true : false;

		//スクロールを一番上に戻す
		if (this.refScrollView != null)
		{
			this.refScrollView.verticalScrollBar.value = 0;
		}
	}
	#endregion
	// メソッド
}
