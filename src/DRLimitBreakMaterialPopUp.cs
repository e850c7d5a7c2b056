/*
 * Popup listing units used as limit-break material. SettingMaterialUnit copies the list, picks the
 * spawn pool, sets the row count and scroll collider, then calls Initialize. Start spawns the rows
 * 0.17 seconds later, so SettingMaterialUnit must be called before that.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 限界突破素材の何を使ってるか一覧を見るポップアップ
/// </summary>
public class DRLimitBreakMaterialPopUp : DRVariablePopUpList
{
	/// <summary>
	/// スクロールのスクロール判定
	/// </summary>
	public GameObject RefScrollCollisionObj;

	/// <summary>
	/// 限界突破素材のユニットリスト
	/// </summary>
	private List<DRData.DRDataUnit> LimitBreakMaterialUnitList = new List<DRData.DRDataUnit>();

	private void Start()
	{
		BackgroundColorToBlack(transform);

		// Delayed so the rows are spawned after SettingMaterialUnit has set the pool and the
		// count.
		Invoke("CreateMaterialUnit", 0.17f);
	}

	private void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 素材一覧情報設定
	/// </summary>
	/// <param name="unitDataList">ユニットリスト</param>
	public void SettingMaterialUnit(List<DRData.DRDataUnit> unitDataList)
	{
		// Copies the list so later changes by the caller do not affect the rows; null becomes an
		// empty list.
		LimitBreakMaterialUnitList = null != unitDataList ? new List<DRData.DRDataUnit>(unitDataList) : new List<DRData.DRDataUnit>();

		ListItemPoolData = PoolManager.Pools[SpawnPoolName];
		// リストの数
		ListItemNum = LimitBreakMaterialUnitList.Count;

		// The scroll collider is enabled only when there are more rows than HeightLimitCount.
		RefScrollCollisionObj.SetActive(ListItemNum > HeightLimitCount);

		Initialize();
	}

	/// <summary>
	/// 閉じるボタンをタップした際の処理
	/// </summary>
	public override void OnPushCloseButton()
	{
		base.OnPushCloseButton();
	}

	/// <summary>
	/// 限界突破素材アイテムを生成する
	/// </summary>
	private void CreateMaterialUnit()
	{
		// 各行を生成する
		float disply_y = GetStartHeight();
		Transform data_obj;
		for (int i = 0; i < ListItemNum; i++)
		{
			data_obj = ListItemPoolData.Spawn(RefListItemTransform);
			data_obj.localPosition = new Vector3(0, disply_y, 0);
			data_obj.localScale = Vector3.one;

			// リスト1行分の初期化
			DRLimitBreakMaterialUnitData materialUnit = data_obj.gameObject.GetComponent<DRLimitBreakMaterialUnitData>();
			materialUnit.Initialize(LimitBreakMaterialUnitList[i]);

			// Each row sits one DataHeight below the previous one.
			disply_y -= DataHeight;
		}
	}
}
