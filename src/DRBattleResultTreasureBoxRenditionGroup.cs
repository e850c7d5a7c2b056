/*
 * Runs the treasure box entries of the result queue for the manager that hands them in through
 * Initialize. The two effect entries spawn an effect prefab, record it in the shared EffectData
 * and poll it in WaitTreasureBoxEffect until the object is gone, revealing the skip button after
 * three seconds; skipping stops that coroutine and destroys the effect. Both paths then either
 * open the treasure popup, for GetTreasureInTreasureBox, or finish directly. Mission entries open
 * a mission popup at once. Every popup built here closes through the same delegate, so closing
 * one, like a direct finish, calls the manager's NextRenditionStart.
 */
using UnityEngine;
using System.Collections;
using DRData;

public class DRBattleResultTreasureBoxRenditionGroup : MonoBehaviour {

    //==========================================================//
	// ■ 宝箱の演出効果データ.
	//==========================================================//
    public class TreasureBoxEffectData {
        // 演出エフェクトオブジェクト.
        public GameObject EffectObject;

        // 宝箱を獲得しているか.
        public bool IsGetTreasure;
    }
    
    //=========================================================//
	// ■ 変数・計算 //.
	//=========================================================//
	// リザルト管理クラス.
	private DRBattleResultManager BattleResultManager;

	// 現在のレンディションデータ.
	private DRBattleResultManager.RenditionData RenditionData;

	// 宝箱の演出データ.
	private TreasureBoxEffectData EffectData = new TreasureBoxEffectData();
    
    // ゴールド獲得演出生成ゲームオブジェクト.
    public GameObject RefTreasureBoxPopUpObj;
    
    // ミッション演出生成ゲームオブジェクト.
    public GameObject RefMissionPopUpObj;

    // 宝箱(ゴールド獲得演出)親トランスフォーム.
    public Transform RefGoldInTreasureBoxEffectParentTransform;
    
    // 宝箱(宝箱獲得演出)親トランスフォーム.
    public Transform RefTreasureBoxInTreasureBoxEffectParentTransform;
    
    // 宝箱(ゴールド獲得演出)生成ゲームオブジェクト.
    public GameObject RefGoldInTreasureBoxEffectObj;
    
    // 宝箱(宝箱獲得演出)生成ゲームオブジェクト.
    public GameObject RefTreasureBoxInTreasureBoxEffectObj;
    
    // 生成したエフェクト.
    private GameObject GetGoldEffect;
    /// <summary>
    /// These keep the last spawned effects; only EffectData.EffectObject is used to wait for or
    /// skip the current one.
    /// </summary>
    private GameObject GetTreasureEffect;
    
    // スキップボタン参照.
    public GameObject RefSkipButtonObj;

    // 獲得ゴールドテキスト参照.
    public UILabel RefPopGoldEffectLabel;
    
    // ゴールド演出
    public TweenPosition RefPopGoldEffectTweenPosition;
    /// <summary>
    /// Played together with the position tween for a gold treasure reward.
    /// </summary>
    public TweenAlpha RefPopGoldEffectTweenAlpha;

	//=========================================================//
	// ■ 　ゲーム = 初期化 //.
	//=========================================================//
    public void Initialize(DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData) {
        // インスタンスを覚えておく.
        BattleResultManager = manager;
        // Kept so that OnSkipButtonClick and the popups can tell which entry is running and report
        // back to the same manager.
        RenditionData = renditionData;

        // スキップ設定を隠しておく.
        RefSkipButtonObj.SetActive(false);

        // それぞれの初期化.
        switch (RenditionData.RenditionTypeID) {
        // ゴールド獲得演出.
        case DRBattleResultManager.ResultRenditionTypeID.GetGoldInTreasureBox:
            // Both effect entries play the same treasure box sound; mission entries play none. Any
            // other type matches no case and starts nothing.
            SysGame.Sound.PlaySE("SE_UI_TreasureBox", null, 0.0f);
            this.InitializeGetGoldInTreasureBoxRendition();
            break;

        // 宝箱獲得演出.
        case DRBattleResultManager.ResultRenditionTypeID.GetTreasureInTreasureBox:
            SysGame.Sound.PlaySE("SE_UI_TreasureBox", null, 0.0f);
            this.InitializeGetTreasureInTreasureBoxRendition();
            break;

        // ミッション開始演出.
        case DRBattleResultManager.ResultRenditionTypeID.OpenNewMission:
            // Mission entries skip the effect stage and go straight to a popup.
            this.InitializeOpenNewMissionRendition();
            break;

        // ミッション達成演出.
        case DRBattleResultManager.ResultRenditionTypeID.AchieveMission:
            this.InitializeAchieveMissionRendition();
            break;
        }
    }

    //=========================================================//
	// ■ 　ゲーム = スキップボタンが押された瞬間の処理 //.
	//=========================================================//
    public void OnSkipButtonClick() {
        // 宝箱演出でなければ無視.
        if (RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetGoldInTreasureBox &&
            RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetTreasureInTreasureBox) {
            // Clicks during mission entries do nothing, since those entries have no effect to cut
            // short.
            return;
        }

        // スキップボタンを隠す.
        RefSkipButtonObj.SetActive(false);

        // 演出待ちを即座に終わるさせる.
        base.StopCoroutine("WaitTreasureBoxEffect");

        // 演出オブジェクトを即座に削除.
        if (EffectData.EffectObject != null) {
            // The coroutine was started by name, so stopping it by name above works. Destroying
            // the effect therefore cannot also trigger the coroutine's own finish step.
            Object.Destroy(EffectData.EffectObject);
        }

        // 演出終了.
        if (EffectData.IsGetTreasure) {
            // Same ending as WaitTreasureBoxEffect: the treasure entry shows its popup, and the
            // gold entry advances the queue immediately.
            this.CreateGetTreasurePopUp();
        }
        else {
            this.FinishedRendition();
        }
    }
    
	//=========================================================//
	// ■ 　ゲーム処理 = ゴールド獲得演出の初期化. //.
	//=========================================================//
    private void InitializeGetGoldInTreasureBoxRendition() {
        
        // エフェクトオブジェクトの生成.
        GetGoldEffect = DRUtility.Instantiate(this.RefGoldInTreasureBoxEffectObj, this.RefGoldInTreasureBoxEffectParentTransform);

        // 獲得ゴールドテキストの表示
        RefPopGoldEffectLabel.text = string.Empty;
        // Only the first treasure reward is inspected. The gold label and tweens run only when
        // that reward is an item of gold type; otherwise the label stays empty while the effect
        // still plays.
        if(BattleResultManager.GetNowQuestResultData().GotTreasureRewards[0].Type == ERewardType.Item){
        	DRRewardItem rewardData = BattleResultManager.GetNowQuestResultData().GotTreasureRewards[0] as DRRewardItem;
            if(rewardData.Item.Type == EItemType.Gold){
                RefPopGoldEffectLabel.text = string.Format(Localization.Get("Result_TreasureBox_Gold_Pop"), rewardData.Amount.ToString());
                // Both tweens are rewound before playing, so the pop replays from its start each
                // time this entry runs.
                RefPopGoldEffectTweenPosition.ResetToBeginning();
                RefPopGoldEffectTweenPosition.Play(true);
                RefPopGoldEffectTweenAlpha.ResetToBeginning();
                RefPopGoldEffectTweenAlpha.Play(true);
            }
        }
        
        // 演出データの設定.
        EffectData.EffectObject = GetGoldEffect;
        // False makes the wait or skip end by advancing the queue rather than by opening the
        // treasure popup.
        EffectData.IsGetTreasure = false;

        // 演出終了の待ち処理.
        base.StartCoroutine("WaitTreasureBoxEffect", EffectData);
    }

	//=========================================================//
	// ■ 　ゲーム処理 = 宝箱獲得演出の初期化. //.
	//=========================================================//
    private void InitializeGetTreasureInTreasureBoxRendition() {
        // エフェクトオブジェクトの生成.
        GetTreasureEffect = DRUtility.Instantiate(this.RefTreasureBoxInTreasureBoxEffectObj, this.RefTreasureBoxInTreasureBoxEffectParentTransform);

        // 演出データの設定.
        EffectData.EffectObject = GetTreasureEffect;
        // True routes the end of the effect, whether it is waited out or skipped, into
        // CreateGetTreasurePopUp.
        EffectData.IsGetTreasure = true;

        // 演出終了の待ち処理.
        base.StartCoroutine("WaitTreasureBoxEffect", EffectData);
    }

	//=========================================================//
	// ■ 　ゲーム処理 = ミッション開始演出の初期化. //.
	//=========================================================//
    private void InitializeOpenNewMissionRendition() {
        // ミッション開始ポップアップ表示.
        this.CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID.OpenNewMission);
    }
    
    
	//=========================================================//
	// ■ 　ゲーム処理 = ミッション達成演出の初期化. //.
	//=========================================================//
    private void InitializeAchieveMissionRendition() {
        // ミッション達成ポップアップ表示.
        this.CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID.AchievedMission);
    }

    
    //=========================================================//
	// ■ 　ゲーム処理 = 演出終了. //.
	//=========================================================//
	private void FinishedRendition() {
		// Hands control back to the manager, which dequeues the next entry or moves on to the next
		// scene.
		BattleResultManager.NextRenditionStart();
	}

    //=========================================================//
	// ■ 　ゲーム処理 = 演出の終了待ち状態. //.
	//=========================================================//
    private IEnumerator WaitTreasureBoxEffect(TreasureBoxEffectData effectData) {
        // TimeCount adds up frame times; at 30 frames per second, for example, the skip button
        // appears about 90 frames in. IsCountOver keeps SetActive(true) to a single call.
        float TimeCount = 0;
        float EnableSkipButtonTime = 3f;
        bool IsCountOver = false;
        // The loop exits only once the effect object is destroyed, because Unity reports a
        // destroyed object as null. Until then, this entry can end only through the skip button.
        while (effectData.EffectObject != null) {
            // 3.0秒経ったらスキップ出来るようにする.
            if (TimeCount >= EnableSkipButtonTime && !IsCountOver) {
                RefSkipButtonObj.SetActive(true);
                IsCountOver = true;
            }

            // 残り時間を進める.
            TimeCount += Time.deltaTime;

            // Waits one frame between checks.
            yield return 0;
        }

        // 演出終了.
        if (effectData.IsGetTreasure) {
            this.CreateGetTreasurePopUp();
        }
        else {
            this.FinishedRendition();
        }
    }

    //=========================================================//
	// ■ 　ゲーム処理 = ポップアップ生成 //.
	//=========================================================//
    private void CreateGetTreasurePopUp() {
        // The popup is parented to this group, shows the treasure from the clear data, and is
        // handed to DRPopUpUtility.Add only after its settings are attached.
        GameObject createdPopUpObj = DRUtility.Instantiate(RefTreasureBoxPopUpObj, this.gameObject.transform);
        DRPopUpOriginalBox.Settings PopUpSettings = CreatePopUpSettingsData(createdPopUpObj);

        DRBattleResultTreasureBoxRewardPopUp popUpData = createdPopUpObj.GetComponent<DRBattleResultTreasureBoxRewardPopUp>();
        popUpData.Settings = PopUpSettings;
        popUpData.SettingTreasureData(BattleResultManager.GetNowQuestResultData().GotTreasure);


        DRPopUpUtility.Add(PopUpSettings);
    }

    /// <summary>
    /// The mission popup always uses the treasure name and the first reward in the set's reward
    /// list.
    /// </summary>
    private void CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID type) {
        GameObject createdPopUpObj = DRUtility.Instantiate(RefMissionPopUpObj, this.gameObject.transform);
        DRPopUpOriginalBox.Settings PopUpSettings = CreatePopUpSettingsData(createdPopUpObj);

        DRBattleResultMissionPopUp popUpData = createdPopUpObj.GetComponent<DRBattleResultMissionPopUp>();
        popUpData.Settings = PopUpSettings;
        popUpData.SettingBattleResultMission(type, 
                                             BattleResultManager.GetNowQuestResultData().GotTreasure.Name,
                                             BattleResultManager.GetNowQuestResultData().GotTreasureSet.RewardSet.RewardList[0]);
        

        DRPopUpUtility.Add(PopUpSettings);
    }
    
    private DRPopUpOriginalBox.Settings CreatePopUpSettingsData(GameObject popUpObj) {
        // 設定の作成.
        DRPopUpOriginalBox.Settings popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        // 閉じた時の処理.
        DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegate = ()=>this.FinishedRendition();
        
        // Every popup from this class gets these settings: its own UIPanel, position (0, 5)
        // without forced centering, and a close delegate that calls FinishedRendition.
        popUpSettings.Panel = popUpObj.GetComponent<UIPanel>(); //ポップアップのUIパネル.
        popUpSettings.CenterPanel = false; // false：デフォルトのままにする（画面中央に表示しない）.
        popUpSettings.Location = new Vector2(0, 5); //表示位置.
        popUpSettings.OnCloseDelegate = OnCloseDelegate; //ポップアップが閉じた時に呼ばれるデリゲート.
        
        return popUpSettings;
    }
}
