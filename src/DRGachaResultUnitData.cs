/*
 * Drives one gacha result icon from its rotation tween. Each frame it plays the open sound once
 * the tween passes 0.2. At 0.5 it shows the face icon and, for a newly obtained unit, shows the
 * new badge and switches to the item acquisition scene. SetUpUnitData must run first, because it
 * stores the result manager and unit instance that Update reads and starts the face texture load.
 * Shared gacha result data in DRTemporaryGameData counts icons that finish rotating and holds a
 * stop flag. Once that flag is set, later icons are no longer counted.
 */
using DRData;
using UnityEngine;

// 通常ガチャで出したユニット情報クラス

public class DRGachaResultUnitData : MonoBehaviour
{
    /// <summary>
    /// Scene-assigned icon objects. The face texture is loaded onto the UITexture of UnitIconObj.
    /// </summary>
    public UnitData GetUnitData;
    public TweenRotation IconTweenRotation;
    DRContinuityGachaResultManager ResultManager;

    DRDataPlayerUnitInstance PlayerUnitData;
    bool IsChangingScene;
    /// <summary>
    /// Tween factor, from 0 to 1, at which the face is shown and a new unit starts the scene
    /// change. OnFinishScene checks the same threshold.
    /// </summary>
    float NewGetSceneChangeTiming = 0.5f;
    /// <summary>
    /// True means the open sound is already done. It starts true so nothing plays before
    /// SetUpUnitData clears it.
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
        // If the scene ends after the reveal point while counting is still open and this icon has
        // not counted itself, the icon counts itself and closes counting. It then snaps to the
        // tween's end rotation.
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate == false && FinishRotate == false &&
             IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount++;
            DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;

            IconTweenRotation.gameObject.transform.localRotation = Quaternion.Euler(IconTweenRotation.to);
        }
    }

    public void SetUpUnitData(DRContinuityGachaResultManager resultManager, DRDataPlayerUnitInstance unitData, bool NewGet = false, bool finishRotate = false)
    {
        ResultManager = resultManager;
        PlayerUnitData = unitData;
        IsNewGetUnit = NewGet;
        // Both icons stay hidden until the tween reaches NewGetSceneChangeTiming, where
        // ChangeNewGetUnitScene shows them.
        GetUnitData.UnitNewGetIconObj.SetActive(false);

        GetUnitData.UnitIconObj.SetActive(false);
        SettingUnitAssetBundle();

        FinishRotate = finishRotate;
        IsChangingScene = false;

        // Arms PlayUnitOpenSE so the sound plays once when the tween factor reaches 0.2.
        IsPlaySE = false;

        DRCommonUIUtility.ChangeUnitSoulIcon(GetUnitData.UnitSoulIconSprite, PlayerUnitData.PlayerUnitBase);
    }

    public void FinishUnitIconRotate()
    {
        // Shared flag: once a new unit stops rotation, later icons are no longer counted.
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

    /// <summary>
    /// For an icon whose rotation is already done, this shows the face at once and resets the
    /// rotation to identity.
    /// </summary>
    public void SetFinishRotate(bool finishRotate)
    {
        FinishRotate = finishRotate;

        if (FinishRotate)
        {
            GetUnitData.UnitIconObj.SetActive(true);
            IconTweenRotation.transform.localRotation = Quaternion.identity;
        }
    }

    protected void SettingUnitAssetBundle()
    {
        UITexture tex = GetUnitData.UnitIconObj.GetComponent<UITexture>();
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace,
            PlayerUnitData.PlayerUnitBase, tex, null, false);
    }

    private void PlayUnitOpenSE()
    {
        if (IsPlaySE == true)
            return;

        if (IconTweenRotation.tweenFactor >= 0.2f)
        {
            // ユニットのオープンSE
            SysGame.Sound.PlaySE("SE_UI_Unit", null, 0f);
            IsPlaySE = true;
        }
    }

    private void ChangeNewGetUnitScene()
    {
        // Only a new unit sets IsChangingScene. For other units the icons are set active again on
        // every frame after the threshold.
        if (IsChangingScene == true)
            return;

        if (IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            GetUnitData.UnitIconObj.SetActive(true);
            GetUnitData.UnitNewGetIconObj.SetActive(IsNewGetUnit);

            if (!IsNewGetUnit)
                return;

            // 詳細画面で必要な情報を渡してから、アイテム獲得画面へ
            ResultManager.GetDetailUnitData(PlayerUnitData);
            DRItemAcquisitionSceneUtility.Change(PlayerUnitData.PlayerUnitBase, ResultManager.ChangeSceneClickButton, DRFadeManager.FadeType.WhiteFade);
            // Setting the flag keeps later frames from starting the scene change a second time.
            IsChangingScene = true;
            ResultManager.GachaUnitRotateStop();
        }
    }

    [System.Serializable]
    public class UnitData
    {
        public GameObject UnitIconObj;
        public UISprite UnitSoulIconSprite;
        public GameObject UnitNewGetIconObj;
    }
}
