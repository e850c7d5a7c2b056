using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// 連続召喚（装備）の結果画面。結果のアイコンを順番に回転させて開き、
/// 新規入手があればその時点で回転を止めてアイテム獲得画面へ移る
/// </summary>
public class DRContinuityGachaResultManager : MonoBehaviour
{
    /// <summary>結果アイコン（結果の数だけ使う）</summary>
    public List<DRGachaResultEquipmentData> RefResultEquipmentDataList = new List<DRGachaResultEquipmentData>();

    /// <summary>次のアイコンが回り始めるまでの間隔</summary>
    public float RotateStartInterval = 0.1f;

    private void OnStartScene()
    {
        List<DRDataUserEquipment> resultList = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList;

        // 詳細画面などから戻った時は、開き終わっていたアイコンは開いた状態で表示する
        int finishedCount = DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount;

        for (int i = 0; i < RefResultEquipmentDataList.Count; i++)
        {
            DRGachaResultEquipmentData iconData = RefResultEquipmentDataList[i];
            bool isShow = !DRTemporaryGameData.GachaResultData.IsUnitGacha && i < resultList.Count;
            iconData.gameObject.SetActive(isShow);
            if (!isShow)
            {
                continue;
            }

            DRDataUserEquipment equipment = resultList[i];
            bool finishRotate = i < finishedCount;
            bool isNew = !finishRotate && DRTemporaryGameData.GachaResultData.ContainsNotHaveEquipmentIdList(equipment.ID);
            iconData.SetUpEquipmentData(this, equipment, isNew, finishRotate);
            iconData.SetFinishRotate(finishRotate);

            if (!finishRotate)
            {
                // 順番に回り始める
                iconData.IconTweenRotation.delay = RotateStartInterval * i;
                iconData.IconTweenRotation.ResetToBeginning();
                iconData.IconTweenRotation.PlayForward();
            }
        }

        // 新規入手で止めていた回転を再開する
        DRTemporaryGameData.GachaResultData.StopUnitIconRotate = false;
    }

    /// <summary>
    /// 新規入手のアイコンが開いた時、他のアイコンの回転を止める
    /// </summary>
    public void GachaEquipmentRotateStop()
    {
        for (int i = 0; i < RefResultEquipmentDataList.Count; i++)
        {
            DRGachaResultEquipmentData iconData = RefResultEquipmentDataList[i];
            if (!iconData.gameObject.activeSelf)
            {
                continue;
            }
            iconData.IconTweenRotation.enabled = false;
        }
    }

    /// <summary>
    /// 閉じるボタン。所持数オーバーの確認が必要ならそちらへ、そうでなければガチャトップへ戻る
    /// </summary>
    public void OnCloseButtonClick()
    {
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"))
        {
            return;
        }
        if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
        {
            return;
        }
        DRSceneTransCtrl.Inst.PushScene("GachaTopScene", DRFadeManager.FadeType.DarkFade);
    }
}
