using UnityEngine;

/// <summary>
/// アイテム入手画面のシーンを管理するユーティリティクラス.
/// </summary>
public class DRItemAcquisitionSceneUtility
{
	/// <summary>
	/// アイテム入手画面のシーンに遷移する.
	/// </summary>
	/// <param name="playerUnitBase">入手した武将.</param>
	/// <param name="changeSceneFunc">シーン遷移終了後に呼ばれる関数.</param>
	/// <param name="fadeType">シーン遷移の際のフェードタイプ.</param>
	public static void Change(
		DRData.DRDataPlayerUnitBase playerUnitBase,
		System.Action changeSceneFunc,
		DRFadeManager.FadeType fadeType
	)
	{
		// The data must be stored before PushScene, because the new scene reads it in
		// OnStartScene.
		DRTemporaryGameData.ItemAcquisitionSceneData.Set(playerUnitBase, changeSceneFunc);
		DRSceneTransCtrl.Inst.PushScene("ItemAcquisitionScene", fadeType, /*isReplace*/true, /*isPostponeSceneTrans*/false);
	}

	/// <summary>
	/// アイテム入手画面のシーンに遷移する.
	/// </summary>
	/// <param name="equipment">入手した武器.</param>
	/// <param name="changeSceneFunc">シーン遷移終了後に呼ばれる関数.</param>
	/// <param name="fadeType">シーン遷移の際のフェードタイプ.</param>
	public static void Change(
		DRData.DRDataEquipment equipment,
		System.Action changeSceneFunc,
		DRFadeManager.FadeType fadeType
	)
	{
		DRTemporaryGameData.ItemAcquisitionSceneData.Set(equipment, changeSceneFunc);
		// The same scene name is used for weapons. The scene manager branches on whether a unit
		// was stored.
		DRSceneTransCtrl.Inst.PushScene("ItemAcquisitionScene", fadeType, /*isReplace*/true, /*isPostponeSceneTrans*/false);
	}
}
