/*
 * Builds the ticket gacha list: on Initialize it sorts the active ticket gacha tables, creates one
 * node per table through the base class CreateNode, wires each node to the summon receiver and the
 * scene-move helper, and reports whether the list is empty. Every frame it also snaps its own x
 * position back to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// 「ガチャ_トップシーン」のチケットガチャリストを生成する.
/// </summary>
public class DRGachaTopTicketGachaListCreator : DRGachaTopListCreatorBase
{
    #region SerializeField

    /// <summary>
    /// 遷移先のシーンをプリロードするためのクラスへの参照.
    /// </summary>
    [SerializeField]
    private DRUIMoveSceneStart refMoveSceneStart;

    /// <summary>
    /// DRのScrollView制御クラスの参照.
    /// </summary>
    [SerializeField]
    private UIScrollView refScrollView;


    /// <summary>
    /// DR特有のメッセージReceiver.
    /// </summary>
    [SerializeField]
    private DRGachaTopSummonButtonMessageReceiver refReceiver;

    /// <summary>
    /// 自身のTransformの参照.
    /// </summary>
    [SerializeField]
    private Transform refMyTransform;
    #endregion

    #region MonoBehaviourEvent

    /// <summary>
    /// 更新時に呼び出される.
    /// </summary>
    private void Update()
    {
        // Runs every frame; nothing is written while x is already exactly 0, and any other x is
        // reset while y and z are kept.
        if(refMyTransform.localPosition.x == 0.0f)
        {
            return;
        }

		//位置が異常値になる場合があるので上書きする
		refMyTransform.localPosition = new Vector3(0.0f, refMyTransform.localPosition.y, refMyTransform.localPosition.z);
	}

	#endregion

	protected override void Initialize()
    {
        this.Create();
        // Zero active ticket tables means no nodes are created and true is passed for the
        // empty-list object.
        this.VisibilityEmptyListObject(this.IsEmptyList);
    }

    /// <summary>
    /// 空のリストかどうかを返却.
    /// </summary>
    protected override bool IsEmptyList
    {
        get { return DRDataManager.Instance.EconomyManager.ActiveGachaTicketTableDict.Count == 0; }
    }

    /// <summary>
    /// 生成.
    /// </summary>
    private void Create()
    {
        var tableList = new List<DRDataGachaTable>();

        foreach (var table in DRDataManager.Instance.EconomyManager.ActiveGachaTicketTableDict.Values)
        {
            tableList.Add(table);
        }
        // The dictionary's order is not used; Comparer fixes the order of the nodes.
        tableList.Sort(Comparer);

        for(int i = 0, c = tableList.Count; i < c; i++)
        {
            this.CreateNode(node =>
                {
                    node.gameObject.GetComponent<DRGachaTopTicketGachaListNodeController>().Initialize(this.refListPanel, this.origin, this.refReceiver, tableList[i]);
                    this.refMoveSceneStart.AddMoveUI(node.gameObject, false, node.localPosition, node.localPosition, node);
                });
        }
        if (this.refScrollView != null)
        {
            // Resets the vertical scroll bar to 0 after filling the list; skipped when no scroll
            // view is assigned.
            this.refScrollView.verticalScrollBar.value = 0.0f;
        }

    }

    /// <summary>
    /// リストの並び順変更用Load時ソートメソッド.
    /// </summary>
    private int Comparer(DRDataGachaTable table1, DRDataGachaTable table2)
    {
        // Each table's cost must be a DRRewardTicket: otherwise as yields null and the next line
        // throws.
        var data1 = (table1.CostPerDrawAsRewardTicket) as DRRewardTicket;
        var data2 = (table2.CostPerDrawAsRewardTicket) as DRRewardTicket;

        DateTime time1 = data1.Ticket.ExpiryNonNullable;
        DateTime time2 = data2.Ticket.ExpiryNonNullable;
           
        // Order is earlier expiry first, then higher Priority first (table2 is compared against
        // table1), then lower ID; equal expiries with priorities 5 and 3 put the 5 first, and a
        // tie on both puts ID 10 before 12.
        int expiryDateComparison = DateTime.Compare(time1, time2);

        if (expiryDateComparison != 0)
        {
            return expiryDateComparison;
        }

        var priorityComparison = table2.Priority.CompareTo(table1.Priority);

        if (priorityComparison != 0)
        {
            return priorityComparison;
        }

        return table1.ID.CompareTo(table2.ID);
    }
}
