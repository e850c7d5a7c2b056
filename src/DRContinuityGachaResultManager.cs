/*
 * Drives the multi-summon result screen from DRTemporaryGameData.GachaResultData. On scene start
 * it shows one icon per result, for either units or equipment but not both, and starts each
 * unopened icon's flip with a staggered delay. Icons whose index is below the stored finished
 * count appear already open, so returning from another screen does not replay them.
 * GachaUnitRotateStop and GachaEquipmentRotateStop freeze all visible icons. The unit stored by
 * GetDetailUnitData is shown on the detail screen by ChangeSceneClickButton. The close button runs
 * possession-limit checks before returning to the gacha top.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// 連続召喚（ユニット・装備）の結果画面。結果のアイコンを順番に回転させて開き、
/// 新規入手があればその時点で回転を止めてアイテム獲得画面へ移る
/// </summary>
public class DRContinuityGachaResultManager : MonoBehaviour
{
    /// <summary>ユニットの結果アイコン（結果の数だけ使う）</summary>
    public List<DRGachaResultUnitData> RefResultUnitDataList = new List<DRGachaResultUnitData>();

    /// <summary>装備の結果アイコン（結果の数だけ使う）</summary>
    public List<DRGachaResultEquipmentData> RefResultEquipmentDataList = new List<DRGachaResultEquipmentData>();

    /// <summary>次のアイコンが回り始めるまでの間隔</summary>
    public float RotateStartInterval = 0.1f;

    private void OnStartScene()
    {
        List<DRDataUserEquipment> resultList = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList;
        List<DRDataPlayerUnitInstance> unitList = DRTemporaryGameData.GachaResultData.GachaResultUnitList;

        // 詳細画面などから戻った時は、開き終わっていたアイコンは開いた状態で表示する
        int finishedCount = DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount;

        for (int i = 0; i < RefResultUnitDataList.Count; i++)
        {
            DRGachaResultUnitData iconData = RefResultUnitDataList[i];
            // Icon slots beyond the result count are hidden: 10 slots and 5 results hides slots
            // 5–9. For an equipment summon, every unit slot is hidden.
            bool isShow = DRTemporaryGameData.GachaResultData.IsUnitGacha && i < unitList.Count;
            iconData.gameObject.SetActive(isShow);
            if (!isShow)
            {
                continue;
            }

            DRDataPlayerUnitInstance unit = unitList[i];
            bool finishRotate = i < finishedCount;
            // 未所持だったユニットは、詳細画面を開くまで新規入手
            bool isNew = !finishRotate && DRTemporaryGameData.GachaResultData.ContainsNotHaveUnitIdList(unit.PlayerUnitBase.ID);
            // isNew is forced false for icons that are already open, so an opened unit is not
            // flagged as new again after returning.
            iconData.SetUpUnitData(this, unit, isNew, finishRotate);
            iconData.SetFinishRotate(finishRotate);

            if (!finishRotate)
            {
                PlayRotate(iconData.IconTweenRotation, i);
            }
        }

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
            // The equipment list uses the same finished count as the unit list,
            // FinishRotateUnitIconCount.
            bool finishRotate = i < finishedCount;
            bool isNew = !finishRotate && DRTemporaryGameData.GachaResultData.ContainsNotHaveEquipmentIdList(equipment.ID);
            iconData.SetUpEquipmentData(this, equipment, isNew, finishRotate);
            iconData.SetFinishRotate(finishRotate);

            if (!finishRotate)
            {
                PlayRotate(iconData.IconTweenRotation, i);
            }
        }

        // 新規入手で止めていた回転を再開する
        DRTemporaryGameData.GachaResultData.StopUnitIconRotate = false;
    }

    /// <summary>
    /// i番目のアイコンとして、順番に回り始める
    /// </summary>
    private void PlayRotate(TweenRotation iconTweenRotation, int i)
    {
        // The delay uses the slot index, not a count of rotating icons. With interval 0.1 and 3
        // icons already open, the first rotating icon (i = 3) still waits 0.3 s.
        iconTweenRotation.delay = RotateStartInterval * i;
        // The tween is reset so it replays from its starting angle each time the scene starts.
        iconTweenRotation.ResetToBeginning();
        iconTweenRotation.PlayForward();
    }

    /// <summary>
    /// 新規入手のユニットが開いた時、他のアイコンの回転を止める
    /// </summary>
    public void GachaUnitRotateStop()
    {
        for (int i = 0; i < RefResultUnitDataList.Count; i++)
        {
            DRGachaResultUnitData iconData = RefResultUnitDataList[i];
            // Hidden slots are skipped, and only visible icons have their rotation stopped.
            if (!iconData.gameObject.activeSelf)
            {
                continue;
            }
            // Disabling the tween component stops it where it is rather than finishing the
            // rotation.
            iconData.IconTweenRotation.enabled = false;
        }
    }

    /// <summary>
    /// 新規入手のユニットを、詳細画面で表示するユニットにする
    /// </summary>
    public void GetDetailUnitData(DRDataPlayerUnitInstance unitData)
    {
        DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData = unitData;
    }

    /// <summary>
    /// アイテム獲得画面の後、未所持だったユニットはその情報と共に詳細画面を表示する
    /// </summary>
    public void ChangeSceneClickButton()
    {
        // GetDetailUnitData must have been called before this, or reading PlayerUnitBase throws.
        long unitId = DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.PlayerUnitBase.ID;
        if (DRTemporaryGameData.GachaResultData.ContainsNotHaveUnitIdList(unitId))
        {
            // 詳細画面から戻った時に、同じユニットを再び新規入手としない
            DRTemporaryGameData.GachaResultData.RemoveNotHaveUnitIdList(unitId);
            DRCommonUIUtility.ChangeUnitDetailScene("ContinuityGachaResultScene", DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData, isFriendUnit: false);
        }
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
        // A true result returns here without pushing GachaTopScene, and the unit check runs before
        // the equipment check, so at most one of the three transitions is started.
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
