/*
 * Reward entry in a mission row that loads the item icon, opens an item-name balloon when tapped
 * and claims the treasure set. SettingMissionRewardData starts the icon load and caches the item
 * name, which the balloon and the received pop-up show later. A claim sends the set's ID to the
 * server. On success a received pop-up appears, and closing that pop-up rebuilds the mission list.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;
using DRData;

/// <summary>ミッション報酬</summary>
public class DRMissionReward : MonoBehaviour
{
    /// <summary>アイテムアイコン</summary>
    public UITexture RefItemIcon;
    public UIButton RefRewardButton;

    public GameObject RefRewardPopUpBalloonUp;
    public GameObject RefRewardPopUpBalloonDown;

    DRCommonPopUpMessageBox.Settings ItemRecievePopUpSetting;

    /// <summary>所属するDRMissionDataWindow</summary>
    public DRMissionDataWindow MissionData;

    /// <summary>ミッション報酬データ</summary>
    public DRReward MissionRewardData;

    /// <summary>
    /// Row height, used to move the balloon half a row away from the entry.
    /// </summary>
    float ItemHeight = 100f;
    string ItemName = string.Empty;

    void OnFinishScene()
    {
        // Stops the icon polling when the scene ends, so the repeat does not outlive the scene.
        if (IsInvoking("CheckFinishedItemIconLoad"))
        {
            CancelInvoke("CheckFinishedItemIconLoad");
        }
    }

    /// <summary>ミッション報酬を押した時の処理</summary>
    public void OnPushReward()
    {
        // Adds up the local y of the list parent, the wrap content, the scroll panel, the row and
        // its root to place the row in the pop-up's space.
        float ChangePos = 0;
        ChangePos += MissionData.ListManager.RefListParentTransform.localPosition.y;
        ChangePos += MissionData.ListManager.RefMissionDataScrollListData.WrapContent.transform.localPosition.y;
        ChangePos += MissionData.ListManager.RefMissionDataScrollListData.ListScrollView.panel.transform.localPosition.y + MissionData.gameObject.transform.localPosition.y;
        ChangePos += MissionData.RefRootTransform.localPosition.y;
        
        Vector3 SpawnPos = new Vector3(RefRewardButton.gameObject.transform.localPosition.x, ChangePos , 0);

        GameObject Obj;

        float Height = SpawnPos.y;

        //Posが正の場合、オブジェクトは上向き
        if (Height > 0)
        {
            Obj = DRUtility.Instantiate(RefRewardPopUpBalloonUp, gameObject.transform);
            SpawnPos.y += -(ItemHeight / 2f) - 13;
        }
        else
        {
            Obj = DRUtility.Instantiate(RefRewardPopUpBalloonDown, gameObject.transform);
            SpawnPos.y += (ItemHeight / 2f) - 13;
        }
        
        var PopUpValue = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        //リストを親として実行させたい場合は、Goから探す
        PopUpValue.Panel = Obj.GetComponent<UIPanel>();
        PopUpValue.CenterPanel = false;

        //吹き出し表示位置
        PopUpValue.Location = new Vector2(0, SpawnPos.y);

        PopUpValue.UseDarkFade = true;

        PopUpValue.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        DRMissionPopUpReward Missions = Obj.GetComponent<DRMissionPopUpReward>();
        // The settings are handed to the balloon before Add, so its close call closes this same
        // entry.
        Missions.Settings = PopUpValue;
        // The balloon itself sits at x 0; the button's x plus 10 goes only to the arrow, so the
        // arrow points at the entry.
        Missions.SetBalloonArrowPos(SpawnPos.x + 10);

        Missions.SetItemNameLabel(ItemName);

        DRPopUpUtility.Add(PopUpValue);
    }

    /// <summary>
    /// 受け取るボタンをクリックしたら
    /// </summary>
    public void OnReceiveButtonClick()
    {
        DRPutTreasureGroupCompleteNetworkCtrl NetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTreasureGroupComplete, false, false) as DRPutTreasureGroupCompleteNetworkCtrl;
        DRNetworkEvent<List<DRDataPresent>> evt = new DRNetworkEvent<List<DRDataPresent>>();
        evt.OnSuccess = OnPutTreasureGroupCompleteSuccess;
        // The claim sends the row's TreasureSetData.ID, and only the success result is handled
        // here.
        NetworkCtrl.Init(MissionData.TreasureSetData.ID, evt);
    }

    public void SettingMissionRewardData(DRReward rewardData)
    {
        MissionRewardData = rewardData;

        SettingItemIconAssetBundle();
    }

    void OnPutTreasureGroupCompleteSuccess(List<DRData.DRDataPresent> result)
    {
        CreateItemRecievePopUp();
    }

    public void OnItemRecievePopUpClose()
    {
        //リストを再構築する
        MissionData.ReCreateMissionDataList();
    }

    /// <summary>
    /// アイテムアイコンをImageにAssetBundleから取得して挿入
    /// </summary>
    void SettingItemIconAssetBundle()
    {
        // The load runs asynchronously. The repeating check first runs after 0.2 seconds, then
        // retries the load every 3 seconds until a texture appears. The IsInvoking guard stops a
        // second repeat from being added.
        DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem, MissionRewardData, RefItemIcon,null,false);
        //タイミングによるバグの対処用
        if (!IsInvoking("CheckFinishedItemIconLoad"))
        {
            InvokeRepeating("CheckFinishedItemIconLoad", 0.2f, 3f);
        }
        // The name is cached here for later use by the balloon and the received pop-up.
        ItemName = DRCommonUIUtility.GetRewardDataName(MissionRewardData);
    }

    void CheckFinishedItemIconLoad()
    {
        // Once a texture is loaded, the polling ends for good.
        if (RefItemIcon.mainTexture != null)
        {
            if (IsInvoking("CheckFinishedItemIconLoad"))
            {
                CancelInvoke("CheckFinishedItemIconLoad");
            }

            return;
        }

        if (MissionRewardData == null)
        {
            return;
        }

        //WWWのキャッシュが残っていて、srceenがコールバックが呼ばれなくなったので

        DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem, MissionRewardData, RefItemIcon, null, false);
    }

    /// <summary>
    /// アイテムゲットメッセージポップアップ
    /// </summary>
    void CreateItemRecievePopUp()
    {
        ItemRecievePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        //ボタンの個数
        ItemRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;

        //本文
        ItemRecievePopUpSetting.Message = string.Format(Localization.Get("Mission_ItemRecieve_Message"), ItemName);

        //ボタンのテキスト
        ItemRecievePopUpSetting.Button1Text = Localization.Get("Mission_RecievePopUp_Btn");

        //ボタンのタイプ
        ItemRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;

        //背景ボタンの設定
        ItemRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

        ItemRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        // Closing this pop-up triggers the list rebuild in OnItemRecievePopUpClose.
        ItemRecievePopUpSetting.OnCloseDelegate = OnItemRecievePopUpClose;

        DRPopUpUtility.Add(ItemRecievePopUpSetting);
    }
}
