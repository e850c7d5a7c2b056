/*
 * Runs the gacha draw animation scene and then moves on to the matching result scene. OnStartScene
 * resets the 3D camera, records the result count and registers the scene's roots and cameras with
 * DRGachaGetDemoUIUtility. It then instantiates the route prefab under the 3D root and starts a
 * coroutine that waits for DRGachaDemoRouteCreator to report every demo finished. For rare gacha
 * types, a charge button is enabled once its fade tween reports back. A press starts the energy
 * charge and a release starts the drop demo. Both the skip path and the coroutine end in
 * ChangeNextScene, which picks the next scene from the stored results.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;
using System.Collections;

public class DRGachaGetDemoUIManager : MonoBehaviour
{
    public GameObject Ref2DDefaultObj;
    public GameObject Ref2DMiddleObj;
    public GameObject Ref3DDefaultObj;
    public GameObject Ref2DDefaultCameraObj;
    public GameObject Ref3DDefaultCameraObj;
    public GameObject GachaDirectionRouteObj;
    public GameObject RefRareGachaChargeButtonObj;
    public TweenAlpha RefRareGachaChargeButtonTweenAlpha;

    /// <summary>
    /// Not read anywhere in this class; WaitSceneChange waits a fixed 1 second instead.
    /// </summary>
    public float WaitNextSceneChangeTime = 1.5f;

    GameObject PlayDemoObj;

    DRGachaDemoRouteCreator DemoRouteCreator;

    /// <summary>
    /// Set only through ActiveEnergyChargeButton. It gates presses so the charge button does
    /// nothing until its fade-in has reported back.
    /// </summary>
    bool IsActiveEnergyChargeButton;
    /// <summary>
    /// Set by a valid press and cleared by the release, so a release without a matching press is
    /// ignored.
    /// </summary>
    bool IsPressEnergyChargeButton;

    private void OnStartScene()
    {
        // Any Animation or DRCameraAnimCtrl already on the 3D camera is removed, so the demo
        // starts from a bare camera.
        if (Ref3DDefaultCameraObj.GetComponent<Animation>() != null)
            Destroy(Ref3DDefaultCameraObj.GetComponent<Animation>());
        if (Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>() != null)
            Destroy(Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>());

        // GachaResultCount comes from whichever result list matches the gacha kind.
        // ChangeNextScene later reads it to choose between the single-result and multi-result
        // paths.
        if (DRTemporaryGameData.GachaResultData.IsUnitGacha)
            DRGachaGetDemoUIUtility.GachaResultCount = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count;
        else
            DRGachaGetDemoUIUtility.GachaResultCount = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count;

        DRGachaGetDemoUIUtility.SetDemo2DCamera(Ref2DDefaultCameraObj);
        DRGachaGetDemoUIUtility.SetDemo3DCamera(Ref3DDefaultCameraObj);
        DRGachaGetDemoUIUtility.SetDemo2DDefault(Ref2DDefaultObj);
        DRGachaGetDemoUIUtility.SetDemo2DMiddle(Ref2DMiddleObj);
        DRGachaGetDemoUIUtility.SetDemo3DDefault(Ref3DDefaultObj);

        // The 3D camera is put back to the origin with no rotation and a 60 degree field of view
        // before the route prefab takes over.
        Ref3DDefaultCameraObj.transform.localPosition = Vector3.zero;
        Ref3DDefaultCameraObj.transform.localEulerAngles = Vector3.zero;
        Ref3DDefaultCameraObj.camera.fieldOfView = 60f;

        IsActiveEnergyChargeButton = false;
        IsPressEnergyChargeButton = false;

        // The route prefab is parented under the 3D root. Its DRGachaDemoRouteCreator drives the
        // rest of the demo and is polled by WaitSceneChange.
        PlayDemoObj = DRUtility.Instantiate(GachaDirectionRouteObj, Ref3DDefaultObj.transform);
        DemoRouteCreator = PlayDemoObj.GetComponent<DRGachaDemoRouteCreator>();

        if (DRTemporaryGameData.GachaResultData.SelectGachaType == DRConstant.SelectGachaTypeID.RareGacha ||
            DRTemporaryGameData.GachaResultData.SelectGachaType == DRConstant.SelectGachaTypeID.RareContinuationGacha)
        {
            RefRareGachaChargeButtonObj.SetActive(true);
            DemoRouteCreator.RareGachaInitialize();
            // The method name string is passed along with this gameObject, which is how
            // ActiveEnergyChargeButton is reached. Until then, presses are ignored.
            DRCommonUIUtility.PlayTweenAlpha(RefRareGachaChargeButtonTweenAlpha, 0.8f, 0f, 1f, gameObject, "ActiveEnergyChargeButton");
        }
        else
        {
            RefRareGachaChargeButtonObj.SetActive(false);
        }

        // Starts the polling coroutine. The scene change happens without player input once the
        // route reports every demo finished.
        StartCoroutine(WaitSceneChange());
    }
    private void OnFinishScene()
    {
        // Cleanup destroys the instantiated route, then any camera controller and Animation
        // attached during the demo.
        if (PlayDemoObj != null)
            Destroy(PlayDemoObj);
        Animation cameraAnim = Ref3DDefaultCameraObj.GetComponent<Animation>();
        DRCameraAnimCtrl cameraCtrl = Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>();
        if (cameraCtrl != null)
            Destroy(cameraCtrl);
        if (cameraAnim != null)
            Destroy(cameraAnim);
    }

    public void OnSceneSkip()
    {
        // Skipping is blocked while the rare gacha charge demo is playing. Otherwise both gacha
        // sound effects are faded out quickly before leaving.
        if (DemoRouteCreator.IsNowRareGachaChargeDemo())
        {
            return;
        }

        SysGame.Sound.StopSE("SE_Cmn_Gacha00", SysSound.FadeTimeType.Short);
        SysGame.Sound.StopSE("SE_Cmn_Gacha01", SysSound.FadeTimeType.Short);

        ChangeNextScene();
    }
    public void OnRareGachaEnergyChargeButtonPress()
    {
        if (!IsActiveEnergyChargeButton) {
            return;
        }

        IsPressEnergyChargeButton = true;
        // The charge button is faded out and no callback name is given, so nothing is reactivated
        // after this fade.
        DRCommonUIUtility.PlayTweenAlpha(RefRareGachaChargeButtonTweenAlpha, 0f, 1f, 0f, gameObject, string.Empty);
        DemoRouteCreator.OnStartEnergyCharge();
    }
    public void OnRareGachaEnergyChargeButtonRelease()
    {
        if (!IsPressEnergyChargeButton)
        {
            return;
        }

        IsPressEnergyChargeButton = false;
        RefRareGachaChargeButtonObj.SetActive(false);

        // The button is hidden before the drop demo starts, so it cannot be pressed again during
        // this draw.
        DemoRouteCreator.OnStartRareGachaDropDemo();
    }

    IEnumerator WaitSceneChange()
    {
        // Yields one frame at a time until the route creator reports that all demos have ended,
        // then adds a 1 second pause.
        while (!DemoRouteCreator.IsAllEndDemo())
            yield return 0;

        yield return new WaitForSeconds(1f);

        ChangeNextScene();
    }

    void ChangeNextScene()
    {
        // For a single unit result, the item acquisition scene shows the first unit. For a single
        // equipment result, it shows GachaResultData.Equipment. Any other case pushes
        // ContinuityGachaResultScene. Example: a 10-draw sets GachaResultCount to 10 and goes to
        // the multi-result scene.
        if (DRGachaGetDemoUIUtility.GachaResultCount <= 1)
        {
            if (DRTemporaryGameData.GachaResultData.IsUnitGacha)
            {
                // Assumes GachaResultUnitList holds at least one entry. With a count of 0 this
                // index would fail.
                DRItemAcquisitionSceneUtility.Change(
                    DRTemporaryGameData.GachaResultData.GachaResultUnitList[0].PlayerUnitBase,
                    ItemAcquisitionSceneChangeSceneFromUnit, DRFadeManager.FadeType.WhiteFadeLong);
            }
            else
            {
                // 装備
                if (DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count <= 1)
                {
                    DRItemAcquisitionSceneUtility.Change(
                        DRTemporaryGameData.GachaResultData.Equipment.MasterEquipMent,
                        ItemAcquisitionSceneChangeSceneFromEquipment, DRFadeManager.FadeType.WhiteFadeLong);
                }
                else
                {
                    DRSceneTransCtrl.Inst.PushScene(
                        "ContinuityGachaResultScene",
                        DRFadeManager.FadeType.WhiteFadeLong,
                        isInitialize: true,
                        canPending: false);
                }
            }
        }
        // 複数結果の場合
        else
        {
            DRSceneTransCtrl.Inst.PushScene(
                "ContinuityGachaResultScene",
                DRFadeManager.FadeType.WhiteFadeLong,
                isInitialize: true,
                canPending: false);
        }
    }

    /// <summary>
    /// Callback run after the single-unit acquisition scene. A unit still listed as not owned is
    /// removed from that list and opens the unit detail screen. Otherwise, the unit-overflow check
    /// runs before the equipment-overflow check. Either one returning true has already changed
    /// scene. Only when both return false does the code fall back to GachaTopScene.
    /// </summary>
    private void ItemAcquisitionSceneChangeSceneFromUnit()
    {
        // DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData;
        //     ContinuityGachaResultManager.GetDetailUnitDataを参照
        var gachaGetDetailUnitDataId = DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.PlayerUnitBase.ID;
        // Uses the ID of GachaGetDetailUnitData, not of GachaResultUnitList[0], to decide whether
        // the unit is new.
        var isNotHaveUnit = DRTemporaryGameData.GachaResultData.ContainsNotHaveUnitIdList(gachaGetDetailUnitDataId);
        if (isNotHaveUnit)
        {
            // 未所持ユニットの場合は、GachaGetDetailUnitDataのユニット情報と共に詳細画面を表示
            //     ContinuityGachaResultManager.ChangeSceneClickButtonから抜粋
            DRTemporaryGameData.GachaResultData.RemoveNotHaveUnitIdList(gachaGetDetailUnitDataId);
            DRCommonUIUtility.ChangeUnitDetailScene(
                "GachaTopScene",
                DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData,
                isFriendUnit: false);
        }
        else
        {
            // ユニットの制限オーバーの場合は所持ユニット数オーバーの報酬確認を表示。
            // おまけの引き直しなどは表示NGのため対象外。
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"))
            {
                // 所持ユニット数オーバーの報酬確認が表示された
                return;
            }
            // 装備の制限オーバーの場合は所持装備数オーバーの報酬確認を表示。
            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
            {
                // 所持装備数オーバーの報酬確認が表示された
                return;
            }
            DRSceneTransCtrl.Inst.PushScene(
                "GachaTopScene",
                DRFadeManager.FadeType.DarkFade,
                isInitialize: true,
                canPending: false);
        }
    }

    /// <summary>
    /// Callback run after the single-equipment acquisition scene. New equipment opens the equipment
    /// detail screen. Otherwise it runs the same unit-then-equipment overflow checks and falls back
    /// to GachaTopScene as the unit path does.
    /// </summary>
    private void ItemAcquisitionSceneChangeSceneFromEquipment()
    {
        // DRTemporaryGameData.GachaResultData.Equipment;
        //     ContinuityGachaResultManager.GetDetailUnitDataを参照
        var isNewEquipment = DRTemporaryGameData.GachaResultData.IsNewEquipment;
        if (isNewEquipment)
        {
            // 新規装備の場合は装備情報と共に詳細画面を表示
            //     ContinuityGachaResultManager.ChangeSceneClickButtonから抜粋
            DRCommonUIUtility.ChangeEquipmentDetailScene(
                "GachaTopScene",
                DRTemporaryGameData.GachaResultData.Equipment);
        }
        else
        {
            // ユニットの制限オーバーの場合は所持ユニット数オーバーの報酬確認を表示。
            // おまけの引き直しなどは表示NGのため対象外。
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"))
            {
                // 所持ユニット数オーバーの報酬確認が表示された
                return;
            }
            // 装備の制限オーバーの場合は所持装備数オーバーの報酬確認を表示。
            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
            {
                // 所持装備数オーバーの報酬確認が表示された
                return;
            }
            DRSceneTransCtrl.Inst.PushScene(
                "GachaTopScene",
                DRFadeManager.FadeType.DarkFade,
                isInitialize: true,
                canPending: false);
        }
    }

    /// <summary>
    /// Not called directly in this class; its name is handed to PlayTweenAlpha in OnStartScene.
    /// </summary>
    private void ActiveEnergyChargeButton()
    {
        IsActiveEnergyChargeButton = true;
    }
}
