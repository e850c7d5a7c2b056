/*
 * Shows one equipment result icon in the multi-result gacha screen and reacts to its rotation
 * tween. SetUpEquipmentData stores the equipment and starts loading its icon texture. It also
 * hides the icons and arms a one-time sound effect. Each frame, Update checks the tween's progress
 * to play that sound at 0.2. At NewGetSceneChangeTiming it reveals the icon. For new equipment it
 * then opens the item acquisition scene and asks DRContinuityGachaResultManager to stop the
 * rotations. Other icons coordinate through the shared StopUnitIconRotate flag and
 * FinishRotateUnitIconCount counter in DRTemporaryGameData.GachaResultData.
 */
using DRData;
using UnityEngine;

// 通常ガチャで出したユニット情報クラス
//     DRGachaResultUnitDataを元に作成。

public class DRGachaResultEquipmentData : MonoBehaviour
{
    public EquipmentData GetEquipmentData;
    public TweenRotation IconTweenRotation;
    DRContinuityGachaResultManager ResultManager;

    DRDataUserEquipment PlayerEquipmentData;
    bool IsChangingScene;
    DRUIMoveSceneStart SlideFadeUIData;
    /// <summary>
    /// The tween progress, between 0 and 1, at which the icon is revealed and a new item triggers
    /// the scene change. SetNewGetSceneChangeTiming can change it.
    /// </summary>
    float NewGetSceneChangeTiming = 0.5f;
    /// <summary>
    /// Starts true, so no sound plays until SetUpEquipmentData arms it by setting it to false.
    /// </summary>
    bool IsPlaySE = true;
    bool IsNewGetUnit = false;
    bool FinishRotate = false;

    private void Update()
    {
        PlayUnitOpenSE();
        ChangeNewGetUnitScene();
    }

    private void OnFinishScene()
    {
        // If the scene ends while this icon is past its reveal point but not yet counted, it is
        // counted once and the shared stop flag is set. The icon is then snapped to the tween's
        // end rotation so it does not stop partway.
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate == false && FinishRotate == false &&
             IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount++;
            DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;

            IconTweenRotation.gameObject.transform.localRotation = Quaternion.Euler(IconTweenRotation.to);
        }
    }

    public void SetUpEquipmentData(DRContinuityGachaResultManager resultManager, DRDataUserEquipment equipmentData, bool NewGet = false, bool finishRotate = false)
    {
        ResultManager = resultManager;
        PlayerEquipmentData = equipmentData;
        IsNewGetUnit = NewGet;
        // Both icons are hidden here. They stay hidden until ChangeNewGetUnitScene or
        // SetFinishRotate shows them.
        GetEquipmentData.EquipmentNewGetIconObj.SetActive(false);

        GetEquipmentData.EquipmentIconObj.SetActive(false);
        SettingEquipmentAssetBundle();

        FinishRotate = finishRotate;
        IsChangingScene = false;

        IsPlaySE = false;

        // The chest sprite is chosen from the equipment's rarity, independent of the icon texture
        // that is loaded asynchronously.
        GetEquipmentData.EquipmentSoulIconSprite.spriteName =
            DRCommonUIUtility.GetTreasureChestIconName(PlayerEquipmentData.MasterEquipMent.Rarity);
    }
    public void ClearUnitData()
    {
        PlayerEquipmentData = null;
        GetEquipmentData.EquipmentIconObj.SetActive(false);
        SettingEquipmentAssetBundle();

        FinishRotate = false;

        IsPlaySE = false;
    }
    public DRDataUserEquipment GetPlayerEquipmentData()
    {
        return PlayerEquipmentData;
    }

    /// <summary>
    /// Counts this icon toward FinishRotateUnitIconCount only while the shared stop flag is clear.
    /// Only a new item sets that flag, which stops later icons from being counted here.
    /// </summary>
    public void FinishEquipmentIconRotate()
    {
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate == false)
        {
            FinishRotate = true;
            DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount++;

            if (IsNewGetUnit)
            {
                DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;
            }
        }
    }

    public void EnabeledNewGetIcon(bool NewGet)
    {
        IsNewGetUnit = NewGet;
        GetEquipmentData.EquipmentNewGetIconObj.SetActive(NewGet);
    }

    public void SetNewGetSceneChangeTiming(float Timing)
    {
        NewGetSceneChangeTiming = Timing;
    }

    /// <summary>
    /// Passing true shows the icon right away with its rotation reset. Passing false only records
    /// the flag.
    /// </summary>
    public void SetFinishRotate(bool finishRotate)
    {
        FinishRotate = finishRotate;

        if (FinishRotate)
        {
            GetEquipmentData.EquipmentIconObj.SetActive(true);
            IconTweenRotation.transform.localRotation = Quaternion.identity;
        }
    }

    public bool getChangingScene()
    {
        return IsChangingScene;
    }

    protected void SettingEquipmentAssetBundle()
    {
        // The texture is fetched before the null check. For a cleared slot the method returns
        // without starting a load, so the previous texture is left in place.
        UITexture tex = GetEquipmentData.EquipmentIconObj.GetComponent<UITexture>();
        if (PlayerEquipmentData == null)
            return;
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon,
            PlayerEquipmentData.MasterEquipMent, tex, null, false);
    }

    protected void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData)
    {
        // IsChangingScene makes this a one-shot. Later calls do nothing until SetUpEquipmentData
        // clears the flag.
        if (IsChangingScene == true)
            return;

        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);

        DRSceneTransCtrl.Inst.PushScene(
            nextSceneName,
            DRFadeManager.FadeType.SlideFade,
            isInitialize: true,
            canPending: false);

        IsChangingScene = true;
    }

    private void PlayUnitOpenSE()
    {
        if (IsPlaySE == true)
            return;

        if (IconTweenRotation.tweenFactor >= 0.2f)
        {
            // 装備のオープンSE
            SysGame.Sound.PlaySE("SE_UI_Unit", null, 0f);
            IsPlaySE = true;
        }
    }

    private void ChangeNewGetUnitScene()
    {
        if (IsChangingScene == true)
            return;

        // Once the tween passes the reveal point, the icons are re-shown every frame for an item
        // that isn't new, because only the new-item path sets IsChangingScene.
        if (IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            GetEquipmentData.EquipmentIconObj.SetActive(true);
            GetEquipmentData.EquipmentNewGetIconObj.SetActive(IsNewGetUnit);

            if (!IsNewGetUnit)
                return;

            // IsChangingScene is set right after the scene request, so later frames do not request
            // it again.
            DRItemAcquisitionSceneUtility.Change(PlayerEquipmentData.MasterEquipMent, ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);
            IsChangingScene = true;
            ResultManager.GachaEquipmentRotateStop();
        }
    }

    /// <summary>
    /// Callback from the item acquisition scene. It opens the equipment detail screen for this
    /// icon's own equipment and returns to ContinuityGachaResultScene.
    /// </summary>
    private void ItemAcquisitionSceneChangeScene()
    {
        // DRTemporaryGameData.GachaResultData.Equipment により情報取得
        // さらに ContinuityGachaResultManager.GetDetailUnitData で詳細画面で必要な情報取得
        // ContinuityGachaResultManager.ChangeSceneClickButtonから抜粋
        DRCommonUIUtility.ChangeEquipmentDetailScene("ContinuityGachaResultScene", this.PlayerEquipmentData);
    }

    [System.Serializable]
    public class EquipmentData
    {
        public GameObject EquipmentIconObj;
        public UISprite EquipmentSoulIconSprite;
        public GameObject EquipmentNewGetIconObj;
    }
}
