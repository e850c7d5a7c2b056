/*
 * Shows the equipment-over warning popup as a child of this object and registers it with
 * DRPopUpUtility. The popup's DRPopUpEquipmentOverManager gets the popup settings and a back
 * reference to this component, which it uses later to show the warning again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class DREquipmentOverManager : MonoBehaviour
{
	/// <summary>
	/// 装備オーバー警告PopUpプレファブ
	/// </summary>
	public GameObject RefEquipmentOverPopUpObj;


	private void OnStartScene()
	{
		// ポップアップが開いてしまうのでちょっとだけ遅らせる
		StartCoroutine(WaitPopUpCreate(0.5f));
	}

	/// <summary>
	/// PopUpを再生成する
	/// </summary>
	public void ReCreatePopUp()
	{
		StartCoroutine(WaitPopUpCreate(0f));
	}

	/// <summary>
	/// PopUp作成をする為の待機後、生成を行う
	/// </summary>
	/// <param name="waitTime"></param>
	/// <returns></returns>
	IEnumerator WaitPopUpCreate(float waitTime)
	{		
		// OnStartScene waits 0.5 seconds before this point and ReCreatePopUp waits 0; both then
		// build the popup in the same way.
		yield return new WaitForSeconds(waitTime);

		// アイテムオーバーにいる場合、警告ポップアップ生成
		GameObject PopUpObj = DRUtility.Instantiate(RefEquipmentOverPopUpObj, this.gameObject.transform);

		// ポップップの設定
		DRPopUpOriginalBox.Settings PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		PopupSettings.CenterPanel = false;
		PopupSettings.Location = new Vector2(0.0f, 5.0f);
		
		// PopUp専用の管理クラス
		DRPopUpEquipmentOverManager Manager = PopUpObj.GetComponent<DRPopUpEquipmentOverManager>();
		Manager.Settings			= PopupSettings;
		// When the magic stone purchase popup closes, it calls ReCreatePopUp through this
		// reference, so the warning comes back.
		Manager.EquipmentOverManager = this;
		
		DRPopUpUtility.Add(PopupSettings);
	}
}
