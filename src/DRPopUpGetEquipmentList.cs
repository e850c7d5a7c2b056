/*
 * Popup that lists a set of equipment rows, using either user equipment or master equipment data,
 * then closes on its button. Both Initialize overloads first call ResetListParameter, which
 * fetches the GetEquipmentDataPool pool, returns earlier rows and resets the layout. They then
 * spawn one row per item, moving down by HeightInterval each time. Calling Initialize again
 * replaces the rows instead of adding to them.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class DRPopUpGetEquipmentList : DRPopUpWindowBase
{
	/// <summary>
	/// データ表示用のオブジェクト
	/// </summary>
	public GameObject RefEquipmentDataObj = null;

	/// <summary>
	/// オブジェクトプール
	/// </summary>
	private SpawnPool SaleEquipmentDataPool = null;

	/// <summary>
	/// 装備リストメンバ
	/// </summary>
	private List<GameObject> EquipmentDataList = new List<GameObject>();

	/// <summary>
	/// 装備データリストの開始の高さ
	/// </summary>
	private float StartHeight = 248.0f;

	/// <summary>
	/// 装備データリストの今の高さ
	/// </summary>
	private float NowHeight;

	/// <summary>
	/// 装備データリストの間隔
	/// </summary>
	private float HeightInterval = 72.0f;

	/// <summary>
	/// 装備選択マネージャー
	/// </summary>
	public DREquipmentSelectManager EquipmentSelectManager { get; set; }


	private void Start()
	{
		Invoke("Initialize", 0.16f);
	}

	/// <summary>
	/// Initialize
	/// </summary>
	public void Initialize(List<DRData.DRDataUserEquipment> equipmentDataList)
	{
		// 装備リストの初期化
		ResetListParameter();

		// 装備の数だけ繰り返す
		Transform equipmentRow;
		// Rows go from y = 248 downward in steps of 72. Row i sits at 248 - 72 * i, and an empty
		// list spawns nothing.
		for (int i = 0; i < equipmentDataList.Count; i++)
		{
			// プールマネージャーから表示するオブジェクトを生成して設定
			equipmentRow = SaleEquipmentDataPool.Spawn(RefEquipmentDataObj.transform);
			equipmentRow.localPosition = new Vector3(0, NowHeight, 0);

			equipmentRow.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(equipmentDataList[i]);

			// 装備リスト配列に格納
			EquipmentDataList.Add(equipmentRow.gameObject);

			// 次の計算と設定をする為に、装備一覧の高さを変える
			NowHeight -= HeightInterval;
		}
	}

	/// <summary>
	/// Initialize
	/// </summary>
	public void Initialize(List<DRData.DRDataEquipment> equipmentDataList)
	{
		// 装備リストの初期化
		ResetListParameter();

		// 装備の数だけ繰り返す
		Transform equipmentRow;
		// Same layout as the user equipment overload. Only the type of data handed to
		// DREquipmentData differs.
		for (int i = 0; i < equipmentDataList.Count; i++)
		{
			// プールマネージャーから表示するオブジェクトを生成して設定
			equipmentRow = SaleEquipmentDataPool.Spawn(RefEquipmentDataObj.transform);
			equipmentRow.localPosition = new Vector3(0, NowHeight, 0);

			equipmentRow.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(equipmentDataList[i]);

			// 装備リスト配列に格納
			EquipmentDataList.Add(equipmentRow.gameObject);

			// 次の計算と設定をする為に、装備一覧の高さを変える
			NowHeight -= HeightInterval;
		}
	}

	/// <summary>
	/// 閉じるボタン押下
	/// </summary>
	public void OnCloseButtonClick()
	{
		// closeする
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 装備リストの初期化
	/// </summary>
	private void ResetListParameter()
	{
		// プールマネージャーを初期化する
		SaleEquipmentDataPool = PoolManager.Pools["GetEquipmentDataPool"];

		// プールマネージャーを解放
		for (int i = 0; i < EquipmentDataList.Count; i++)
		{
			// The pool is fetched just above, and Spawn in both Initialize overloads relies on
			// this method having set it first.
			SaleEquipmentDataPool.Despawn(EquipmentDataList[i].transform);
		}
		// Clearing after despawning stops later resets from returning the same rows twice.
		EquipmentDataList.Clear();

		// 装備一覧を表示するパラメータを設定
		StartHeight = 248.0f;
		HeightInterval = 72.0f;
		NowHeight = StartHeight;
	}
}
