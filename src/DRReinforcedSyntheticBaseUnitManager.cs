/*
 * Fills the base-unit panel of the reinforce synthesis screen with the unit's icon, level, HP,
 * attack, recovery, experience, trust and skill widgets. The values come from the shared
 * DRTemporaryGameData.ReinforcedSyntheticData record. InitializeReinforcedSyntheticBaseUnit or
 * SettingSelectLevelBaseUnitData caches the base unit in SelectBaseUnitData, and
 * AfterSynthesisUnitLevel reads that cache, so one of them must run before AfterSynthesisUnitData.
 * AfterSynthesisUnitData and AddExpData forecast what the selected materials will give, and
 * ExeSynthesisAfterUnitData shows values already stored on the unit. Each frame, Update advances
 * the long-press timer that opens the unit detail scene and syncs the equipment icon alpha. The
 * long press and ChangeScene both set IsChangingScene, which makes ChangeScene return early until
 * OnEnable clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DRData;

/// <summary>
/// 強化合成　ベースユニット制御クラス
/// </summary>
public class DRReinforcedSyntheticBaseUnitManager : MonoBehaviour {

    /// <summary>
    /// Groups the icon widgets assigned in the Inspector; the class is Serializable so Unity shows
    /// its fields inside this component.
    /// </summary>
    [Serializable]
    public class BaseUnitIconData
    {
        /// <summary>
        /// Must carry a UITexture component, because InitializeReinforcedSyntheticBaseUnit fetches
        /// it with GetComponent and passes it to the face-texture loader.
        /// </summary>
        public GameObject UnitIconObj;
        public UISprite UnitEquipmentSprite;		    // 装備アイコン用のspriteオブジェクト(null参照済み)
        public UISprite UnitLimitBreakSprite;			// リミットブレイク状態を示すバーのオブジェクト
        public UISprite UnitOverMaxLevelSprite;			// オーバーリミット状態を示すバーのオブジェクト
    }

    /// <summary>
    /// Level widgets. The forecast methods toggle the Next object, and whether the level has
    /// reached LevelMax decides the Max object and the yellow tint.
    /// </summary>
    [Serializable]
    public class BaseUnitLevelData
    {
        public UILabel LevelLabel; 		 	    // 現在の強化パラメータレベルを表示するlabel値(wait)
        public GameObject NextLevelObj;				// 素材合成後のレベルを表示するlabel(強化成功後、表記)
        public UILabel NextLevelLabel;		    // 素材合成後のレベルを表示するlabel値(真っ白)
        public UILabel MaxLevelLabel;	 	    // LevelのMax値を表示するlabel(label)
        public GameObject LevelMaxLabelObj;         // Maxの表示物
    }

    /// <summary>
    /// HP widgets, switched together with the level widgets by every method that changes the level
    /// display.
    /// </summary>
    [Serializable]
    public class BaseUnitHpData
    {
        public UILabel HpLabel; 		 	        // 現在の強化パラメータHPを表示するlabel値(wait)
        public GameObject NextHpObj;				// 素材合成後のレベルを表示するlabel(強化成功後、表記)
        public UILabel NextHpLabel;		        // 素材合成後のHPを表示するlabel値(真っ白)
        public GameObject HpMaxLabelObj;            // Maxの表示物
    }

    [Serializable]
    public class BaseUnitAttackPowerData
    {
        public UILabel AttackPowerLabel;		    // 現在の強化パラメータ攻撃力を表示するlabel値(wait)
        public GameObject NextAttackPowerObj;		// 素材合成後のレベルを表示するlabel(強化成功後、表記)
        public UILabel NextAttackPowerLabel;	    // 素材合成後の攻撃力を表示するlabel値(真っ白)
        public GameObject AttackMaxLabelObj;        // Maxの表示物
    }

    [Serializable]
    public class BaseUnitRecoveryData
    {
        public UILabel RecoveryLabel;			// 現在の強化パラメータ回復量を表示するlabel値(wait)
        public GameObject NextRecoveryObj;	// 素材合成後のレベルを表示するlabel(強化成功後、表記)
        public UILabel NextRecoveryLabel;	    // 素材合成後の回復を表示するlabel値(真っ白)
        public GameObject RecoveryMaxLabelObj;      // Maxの表示物
    }

    /// <summary>
    /// TrustyRankLabel gets the rank name and turns green when the rank changes. SetTrustyLabels
    /// never leaves NextTrustyLabel and AddTrustyLabel visible at the same time.
    /// </summary>
    [Serializable]
    public class BaseUnitTrustyRankData
    {
        public GameObject TrustyRankObj;        // 表示全体
        public UILabel TrustyRankLabel;	        // 現在の信頼レベルとMax値を表示するlabel値(wait)
        public UILabel NextTrustyLabel;	        // 次のランクまで必要なパラメータ表示label値(wait)
        public UILabel AddTrustyLabel;		    // 素材キャラの信頼のゲージ値label値
        public GameObject TrustyMaxLabelObj;        // Maxの表示物
    }

    [Serializable]
    public class BaseUnitExpData
    {
	    public GameObject ExpGaugeObj;			// 経験値ゲージ
	    public UILabel NextExpLabel;			// 素材キャラ経験値gain値
        /// <summary>
        /// Must also have a UILabel on the same GameObject, because AddExpData writes "+N" through
        /// GetComponent&lt;UILabel&gt;.
        /// </summary>
        public GameObject AddExpLabelObj;           // 加算経験値表記
        public GameObject LevelMaxGaugeLabelObj;    // 経験値MaxのGauge表示Label
    }

    [Serializable]
    public class BaseUnitSkillData
    {
        public UILabel SkillLevelLabel;			// 現在の強化パラメータスキルレベルを表示するlabel値(wait)
        public UILabel SkillLevelNameLabel;		// スキルレベル表記(変更なし、Maxの場合は非表示)
        public GameObject NextSkillLevelObj;	    // 素材合成後のレベルを表示するlabel(強化成功後、表記)
        public UILabel NextSkillLevelLabel;	    // 素材合成後のスキルレベルを表示するlabel値(Maxの場合は非表示)
        public UILabel SkillNameLabel;			// スキル名(白く)
        /// <summary>
        /// The tween's method, timing, from/to values and finish callback are overwritten whenever
        /// a scroll starts, so its Inspector values are replaced at runtime.
        /// </summary>
        public TweenPosition SkillNameScrollTweenPosition; // スキルラベルスクロール用TWEENコンポーネント
    }
	/// <summary>
	/// Passed to DRFadeUtility as the slide-fade target just before ChangeScene pushes the next
	/// scene.
	/// </summary>
	public DRUIMoveSceneStart      SlideFadeUIData;
    public BaseUnitIconData ReinforcedSyntheticBaseUnitIconData = new BaseUnitIconData();
    public BaseUnitLevelData ReinforcedSyntheticBaseUnitLevelData = new BaseUnitLevelData();
    public BaseUnitHpData ReinforcedSyntheticBaseUnitHpData = new BaseUnitHpData();
    public BaseUnitAttackPowerData ReinforcedSyntheticBaseUnitAttackPowerData = new BaseUnitAttackPowerData();
    public BaseUnitRecoveryData ReinforcedSyntheticBaseUnitRecoveryData = new BaseUnitRecoveryData();
    public BaseUnitTrustyRankData ReinforcedSyntheticBaseUnitTrustyRankData = new BaseUnitTrustyRankData();
    public BaseUnitExpData ReinforcedSyntheticBaseUnitExpData = new BaseUnitExpData();
    public BaseUnitSkillData ReinforcedSyntheticBaseUnitSkillData = new BaseUnitSkillData();

    public bool IsTapUnitDetail { get; set; }

    //============================================================//
    //! MonoBehaviour                                              //
    //============================================================//

    //============================================================//
    //! クラス固有                                                 //
    //============================================================//

    private bool IsWaitStartButtonPress;        // タップ開始したかどうか
    /// <summary>
    /// Seconds the select button has been held, built up from Time.deltaTime and reset to zero on
    /// every frame the press flag is off.
    /// </summary>
    private float WaitCounter;      // タップ中のカウンター変数
    /// <summary>
    /// Once set, ChangeScene returns without pushing a scene; only OnEnable clears it.
    /// </summary>
    private bool IsChangingScene;           // シーンチェンジ動作中かどうか
    /// <summary>
    /// Cached from the shared synthesis record by InitializeReinforcedSyntheticBaseUnit and
    /// SettingSelectLevelBaseUnitData. AfterSynthesisUnitLevel and GetSelectUnitData read this
    /// cache, so it stays null until one of them has run with a unit present.
    /// </summary>
    private DRData.DRDataPlayerUnitInstance SelectBaseUnitData;      // 選択中のベースキャラクターインスタンスデータ
    
    /// <summary>
    /// Runs the long-press check first and then the equipment alpha sync, on every frame the
    /// component is enabled.
    /// </summary>
    void Update()
	{
		UnitButtonKeepPress();
        UpdateEquipmentIconTween();
	}

    /// <summary>
    /// Clears the press, timer and scene-change flags each time the panel is enabled, so a new
    /// transition can start after re-enabling.
    /// </summary>
    void OnEnable()
    {
        IsWaitStartButtonPress = false;
        WaitCounter = 0.0f;
        IsChangingScene = false;
    }

    void OnDisable()
    {

    }

    void OnStartScene()
    {

    }
    
    /// <summary>
    /// 素材キャラクター群消費による信頼度増加量算出
    /// </summary>
    /// <param name="MaterialUnitList"></param>
    /// <returns></returns>
    public static int CalcReinforcedTrusty(List<DRDataPlayerUnitInstance> MaterialUnitList)
    {
        // Sums each material's trust contribution. An empty list gives 0, and null entries add 0
        // through the single-unit overload.
        int trusty = 0;
        foreach (DRDataPlayerUnitInstance unit in MaterialUnitList)
        {
            trusty += CalcReinforcedTrusty(unit);
        }

        return trusty;
    }

    /// <summary>
	/// 素材キャラクター消費による信頼度増加量算出
    /// </summary>
    /// <param name="MaterialUnit"></param>
    /// <returns></returns>
    public static int CalcReinforcedTrusty(DRDataPlayerUnitInstance MaterialUnit)
    {
        // The contribution is the material's base-data Trusty value as is, with no scaling by
        // level or element.
        if (MaterialUnit == null) return 0;

        // 素材キャラクターの信頼度取得
		return MaterialUnit.PlayerUnitBase.Trusty;
    }

    /// <summary>
    /// When isSyntheticExecuted is true, the "+exp" forecast is not redrawn and the trust labels
    /// rank the current value instead of the forecast value.
    /// </summary>
    public void InitializeReinforcedSyntheticBaseUnit( bool isSyntheticExecuted = false )
    {
        // 現在選択中のベースキャラクターインスタンスデータ
        SelectBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

        // With no base unit nothing is redrawn, so every label keeps whatever it showed before.
        if (SelectBaseUnitData == null) return;

        // ユニットアイコンを切り替え
        UITexture unitTex = ReinforcedSyntheticBaseUnitIconData.UnitIconObj.GetComponent<UITexture>();
        DRUtility.AsyncLoadAssetBundle(	DRConstant.DetailedAssetBundleType.TexUnitFace,
                                        SelectBaseUnitData.PlayerUnitBase,
                                        unitTex);
        
        // 装備品アイコンの有無で表示切替
        ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.gameObject.SetActive(SelectBaseUnitData.UserEquipment != null);

        // リミットブレイクレア度を示すバーの表記
        var isDispLimitBreak = false;
        var limitBreakCount = 0;
        if (SelectBaseUnitData != null)
        {
            isDispLimitBreak = SelectBaseUnitData.PlayerUnitBase.OverRank > 0;
            limitBreakCount = SelectBaseUnitData.PlayerUnitBase.OverRank;
        }
        // The limit-break bar appears only when OverRank is above 0, and OverRank is also its
        // count.
        DRCommonUIUtility.LimitBreakIcon(ReinforcedSyntheticBaseUnitIconData.UnitLimitBreakSprite, null, isDispLimitBreak, limitBreakCount, 10);
        
        // オーバーリミットを示すバーの表記
        var overMaxLevelCount = SelectBaseUnitData != null
            ? SelectBaseUnitData.OverMaxLevelCount
            : 0;
        // The over-max bar needs both a non-null GrowthUpLimitId and a positive OverMaxLevelCount;
        // a count without a GrowthUpLimitId stays hidden.
        var isDispOverMaxLevel = SelectBaseUnitData != null
            && SelectBaseUnitData.GrowthUpLimitId != null
            && overMaxLevelCount > 0;
        DRCommonUIUtility.LimitBreakIcon(ReinforcedSyntheticBaseUnitIconData.UnitOverMaxLevelSprite, null, isDispOverMaxLevel, overMaxLevelCount, 10);

        // オーバーリミット時はリミットブレイク表記を避けて表記する
        var diff = ReinforcedSyntheticBaseUnitIconData.UnitLimitBreakSprite.transform.localPosition.y;
        // Moves the over-max bar below the limit-break bar by 10 units per OverRank step. With the
        // limit-break sprite at y 40 and OverRank 3, the bar sits at y 10; with OverRank 0 it
        // shares the limit-break y. Only y changes; x and z keep the over-max sprite's own values.
        var newY = diff - (limitBreakCount * 10);
        var newPos = ReinforcedSyntheticBaseUnitIconData.UnitOverMaxLevelSprite.transform.localPosition;
        newPos.y = newY;
        ReinforcedSyntheticBaseUnitIconData.UnitOverMaxLevelSprite.transform.localPosition = newPos;

        // LVラベルを切り替え
        ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = SelectBaseUnitData.Level.ToString();
        // 最大値 ラベル切り替え ※電卓から取得
        ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax.ToString() );

        // HPラベルを切り替え※電卓から取得
        ReinforcedSyntheticBaseUnitHpData.HpLabel.text = SelectBaseUnitData.HP.ToString();

        // 攻撃力ラベルを切り替え※電卓から取得
        ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = SelectBaseUnitData.Attack.ToString();

        // 回復力ラベルを切り替え※電卓から取得
        ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = SelectBaseUnitData.Recovery.ToString();

        // 信頼ランク ※電卓から取得
        UpdateTrustyUIs( isSyntheticExecuted );
        // 現在のベースキャラクター経験値から次のレベルまでの必要経験値を取得
        if (SelectBaseUnitData.Level < SelectBaseUnitData.LevelMax)
        {
            // The code treats each table value as the total experience at which that level is
            // reached, so table[Level+1] minus Experience is what remains. At level 5 with
            // table[6] 1200 and Experience 1000, the label shows 200.
            SetExpNextLevelLabel( SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(SelectBaseUnitData.Level + 1, true) - SelectBaseUnitData.Experience );

            // 経験値ラベルを切り替え ※電卓から取得
            if (!isSyntheticExecuted)
            {
				// The "+exp" material forecast is drawn only while no synthesis has been executed.
				AddExpData();
            }

            // 表記切替え
            ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(false);
            // Below the cap, every Max marker is hidden and the four value labels return to white,
            // undoing the look a capped unit leaves behind.
            ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(false);
            // カラー変更
            ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            // 経験値ラベルを切り替え
            ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
            // At LevelMax there is no next level, so the remaining experience is fixed at "0", the
            // "+exp" label is hidden, and the Max markers and yellow tint are shown instead.
            ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(true);
            // 切り替え
            ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(true);
            // カラー変更
            ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
            ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
            ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
            ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
        }



        // ベースキャラクターのスキルレベルラベルを切り替え
        if (SelectBaseUnitData.SkillLevel < SelectBaseUnitData.SkillLevelMax)
        {
            // A unit without an ActiveSkill gets empty skill labels in both branches.
            ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = SelectBaseUnitData.ActiveSkill != null ? Localization.Get("Formation_UnitData_SkillLv") : string.Empty;
            ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = SelectBaseUnitData.ActiveSkill != null ? SelectBaseUnitData.SkillLevel.ToString() : string.Empty;
        }
        else
        {
            // At SkillLevelMax the name label switches to the max text and the number label is
            // cleared.
            ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = SelectBaseUnitData.ActiveSkill != null ? Localization.Get("Formation_UnitData_SkillLvMax") : string.Empty;
            ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = string.Empty;
        }

        // ベースキャラクターのスキル名ラベルを切り替え
        ReinforcedSyntheticBaseUnitSkillData.SkillNameLabel.text = SelectBaseUnitData.ActiveSkill != null ? SelectBaseUnitData.ActiveSkill.Name : string.Empty;

        // スキル名ラベルの長さが規定値を超えたらスクロールさせる
        if (ReinforcedSyntheticBaseUnitSkillData.SkillNameLabel.width >= 282)
        {
            // 282 is also the x the fast tween starts from. A name this wide scrolls, and the slow
            // and fast tweens then start each other in turn for as long as the width stays at 282
            // or more.
            SlowTweenMoveSkillNameLable();
        }
        else
        {
            // A short name stays still; disabling the tween stops any scroll left over from a
            // previous long name.
            ShowSkillNameLabel();
        }
    }

    /// <summary>
    /// Previews the base unit at selectLevel without changing the unit. HP, attack and recovery
    /// come from the tables for that level plus the equipped item's flat bonus.
    /// </summary>
    public void SettingSelectLevelBaseUnitData( int selectLevel )
    {
        SelectBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
        if ( SelectBaseUnitData == null) return;

        // 装備による増減補正
        int equipHp = (SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.Hp : 0);
        int equipAtt = (SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.Attack : 0);
        int equipRec = (SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.RecoveryCapacity : 0);

        // For example, table HP 800 at selectLevel plus an equipment Hp of 50 shows 850. With no
        // UserEquipment, all three bonuses are 0.
        int needHp = DRDataManager.Instance.TableManager.GetAllocatedHp(SelectBaseUnitData, selectLevel) + equipHp;
        int needAtt = DRDataManager.Instance.TableManager.GetAllocatedAttack(SelectBaseUnitData, selectLevel) + equipAtt;
        int needRec = DRDataManager.Instance.TableManager.GetAllocatedRecovery(SelectBaseUnitData, selectLevel) + equipRec;

        // A level at or above LevelMax takes the capped branch with Max markers and the yellow
        // tint. Below it, the experience label shows the whole span of the selected level,
        // table[selectLevel+1] minus table[selectLevel], not the remainder from the unit's actual
        // experience.
        if ( selectLevel < SelectBaseUnitData.LevelMax )
        {
        // 確定したレベル値にして更新する
        ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = selectLevel.ToString();
        // 最大値 ラベル切り替え ※電卓から取得
        ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax.ToString() );

        // HPラベルを切り替え※電卓から取得
		ReinforcedSyntheticBaseUnitHpData.HpLabel.text = needHp.ToString();

        // 攻撃力ラベルを切り替え※電卓から取得
		ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = needAtt.ToString();

        // 回復力ラベルを切り替え※電卓から取得
		ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = needRec.ToString();

        // 必要経験値を指し示す
        SetExpNextLevelLabel( SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(selectLevel + 1, true) - SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(selectLevel, true) );

        // カラー変更
        ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(false);
        ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(false);
        ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(false);
        ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(false);
        ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(false);
        }
        else
        {
			// 確定したレベル値にして更新する
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = selectLevel.ToString();
			// 最大値 ラベル切り替え ※電卓から取得
			ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax.ToString() );
			
			// HPラベルを切り替え※電卓から取得
			ReinforcedSyntheticBaseUnitHpData.HpLabel.text = needHp.ToString();
			
			// 攻撃力ラベルを切り替え※電卓から取得
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = needAtt.ToString();
			
			// 回復力ラベルを切り替え※電卓から取得
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = needRec.ToString();
			
			// 経験値ラベルを切り替え
			ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
            // 切り替え
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
            // Unlike InitializeReinforcedSyntheticBaseUnit, the capped preview also hides the Next
            // value objects, so any forecast left by AfterSynthesisUnitData disappears.
            ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);
            // 表記切り替え
            ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(true);
			// カラー変更
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
			ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(255f / 255f, 236f / 255f, 68f / 255f, 1.0f);
        }
    }

    /// <summary>
    /// 指定された値を次のレベルまでの必要経験値ラベルに代入する
    /// </summary>
    /// <param name="exp"></param>
    public void SetExpNextLevelLabel( int exp )
    {
        // Negative input, as when the experience is already past the next threshold, is clamped:
        // -50 shows "0".
        ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = Mathf.Max(0, exp).ToString();
    }

    /// <summary>
    /// Thin wrapper over UpdateTrustyUIs. The default of true draws the current trust rank without
    /// the forecast.
    /// </summary>
    public void SettingTrustyLabel( bool isAfterSynthetic = true )
    {
        UpdateTrustyUIs( isAfterSynthetic );
    }

    #region 画面 -> voidⅡ(ユニット一覧)

    /// <summary>
    /// ベースキャラクター決定ボタン押下で素材一覧シーンへ遷移
    /// </summary>
    public void OnUnitSelectButtonPress()
    {
		// Starts the long-press timer that UnitButtonKeepPress advances in Update. A click clears
		// the flag, so only a hold longer than DRConstant.KeepPressing opens the detail scene.
		IsWaitStartButtonPress = true;
    }

    /// <summary>
    /// A short tap sets up the shared unit list UI for choosing a base unit and then leaves for
    /// UnitSelectScene.
    /// </summary>
    public void OnUnitSelectButtonClick()
    {
        // 項目ボタン
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");

        // ベースユニット選択へ遷移
        DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit,
			DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
			DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase,
			"ReinforcedSyntheticScene",
			"Formation_UnitSelect_Base");

		// ChangeScene does nothing if a transition has already begun, for example after a long
		// press; the flags and the scroll-data reset below still run.
		ChangeScene("UnitSelectScene");

		// Clearing the press flag stops the long-press timer from also opening the detail scene on
		// later frames.
		IsWaitStartButtonPress = false;
		IsChangingScene = true;
		
        // unitDetail情報を取る
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
    }
    #endregion

    #region papalam

    /// <summary>
    /// Sums the forecast experience of the selected materials and shows it as "+N". Each material
    /// gives its CombineExperience, times ReinforceSameElementFactor when its Element matches the
    /// base, times the correction entry for the base unit's base data when one exists, truncated to
    /// int. For example, 100 with a factor of 1.5 and a correction of 2.0 gives 300.
    /// </summary>
    public void AddExpData()
    {
        int exp = 0;
        // Reads the base unit straight from the shared record rather than from SelectBaseUnitData.
        for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++)
        {
			float value = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element) {
				value *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
			}
			
			DRData.DRDataGrowthUpExpCorrectionUnit correctionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
			DRData.DRDataDictionary<DRData.DRDataPlayerUnitBase, float> correctionDict = correctionUnit != null ? correctionUnit.UnitCorrectionDict : null;
			if (null != correctionDict && correctionDict.ContainsKey (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase)) {
				value *= correctionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
			}
			
			// Truncation happens per material, so two materials worth 150.6 each add 300, not 301.
			exp += (int)value;
        }

        //+ xxxの加算
        if (exp > 0 && DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            // A zero total, including one from an empty material list, hides the label, and so
            // does a base already at LevelMax.
            ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(true);
            ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + exp;
        }
        else
        {
            ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
        }

    }

    /// <summary>
    /// 素材キャラ合成を考慮したベースキャラレベルパネル処理
    /// </summary>
    public void AfterSynthesisUnitData()
    {
        // The Next objects show only when materials exist and the forecast level is higher than
        // the current one. Otherwise they are hidden, though their texts are still written.
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            bool isLevelUp = false;
            // AfterSynthesisUnitLevel reads SelectBaseUnitData, so one of the two caching methods
            // must have run first.
            int level = AfterSynthesisUnitLevel();
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count > 0 && level > DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level)
            {
                isLevelUp = true;
            }

            // 装備による増減補正
            DRDataPlayerUnitInstance targetUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
            int equipHp = ( targetUnit.UserEquipment != null ? targetUnit.UserEquipment.MasterEquipMent.Hp : 0 );
            int equipAtt = ( targetUnit.UserEquipment != null ? targetUnit.UserEquipment.MasterEquipMent.Attack : 0 );
            int equipRec = ( targetUnit.UserEquipment != null ? targetUnit.UserEquipment.MasterEquipMent.RecoveryCapacity : 0 );

            // Uses the same formula as SettingSelectLevelBaseUnitData: table stats at the forecast
            // level plus the equipment bonus.
            int needHp = DRDataManager.Instance.TableManager.GetAllocatedHp(targetUnit, level) + equipHp;
            int needAtt = DRDataManager.Instance.TableManager.GetAllocatedAttack(targetUnit, level) + equipAtt;
            int needRec = DRDataManager.Instance.TableManager.GetAllocatedRecovery(targetUnit, level) + equipRec;

            // Labels are written even when isLevelUp is false; only the objects' visibility
            // reflects the forecast.
            ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitLevelData.NextLevelLabel.text = level.ToString();
            ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitHpData.NextHpLabel.text = needHp.ToString();
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerLabel.text = needAtt.ToString();
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryLabel.text = needRec.ToString();
        }
        else
        {
            // A base already at LevelMax can gain no level, so every forecast object is hidden.
            ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);
        }
    }

    /// <summary>
    /// 現在のベースキャラクターパラメータに合成後ベースユニットパラメータを表示させる
    /// </summary>
    public void ExeSynthesisAfterUnitData()
    {
        // The branch is chosen by the stored ReinforcedSyntheticBaseUnitLevel, not the present
        // Level, so a unit that reaches LevelMax through this synthesis still shows its new
        // values. The Next labels copy the unit's stored Level, HP, Attack and Recovery directly,
        // without the table lookups the forecast uses.
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            bool isLevelUp = false;
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level > DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel)
            {
                isLevelUp = true;
            }

            ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitLevelData.NextLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level.ToString();
            ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitHpData.NextHpLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.HP.ToString();
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Attack.ToString();
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(isLevelUp);
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Recovery.ToString();

        }
        else
        {
            ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
            ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
            ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
            ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the cached unit, which is null until one of the caching methods has run with a unit
    /// present.
    /// </summary>
    public DRData.DRDataPlayerUnitInstance GetSelectUnitData()
    {
        return SelectBaseUnitData;
    }
    #endregion

    #region private plums

    /// <summary>
    /// Predicts the level after all listed materials are consumed, using the same per-material
    /// experience formula as AddExpData.
    /// </summary>
    private int AfterSynthesisUnitLevel()
    {
        int level = SelectBaseUnitData.Level;
        int selectexp = 0;

        for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++)
        {
			float value = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element) {
				value *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
			}

			DRData.DRDataGrowthUpExpCorrectionUnit correctionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
			DRData.DRDataDictionary<DRData.DRDataPlayerUnitBase, float> correctionDict = correctionUnit != null ? correctionUnit.UnitCorrectionDict : null;
			if (null != correctionDict && correctionDict.ContainsKey (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase)) {
				value *= correctionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
			}

			selectexp += (int)value;
        }

        // For example, an Experience of 1000 plus 600 from materials gives 1600.
        int exp = SelectBaseUnitData.Experience + selectexp;

        // Walks up from the current level and keeps the last level whose threshold is within the
        // total, stopping at the first threshold above it. With table[6] 1200 and table[7] 1700, a
        // total of 1600 gives level 6. The scan ends at LevelMax, so the result never exceeds it,
        // and if even the starting threshold is too high the current level is kept.
        for (int i = SelectBaseUnitData.Level; i <= SelectBaseUnitData.LevelMax; i++)
        {
            if (SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(i, true) <= exp)
            {
                level = i;
            }
            else
            {
                break;
            }
        }

        return level;
    }

	/// <summary>
	/// ベースキャラクターボタンの長押し動作
	/// </summary>
	private void UnitButtonKeepPress(){
		// 長押し判定がアクティブか  
		if (IsWaitStartButtonPress) {
            // Adds frame time, so the hold is measured in seconds regardless of frame rate.
            WaitCounter += Time.deltaTime;

			// 長押し入力判定経過時間チェック  
			if (WaitCounter > DRConstant.KeepPressing) {
				// The comparison is strictly greater, so a hold exactly equal to KeepPressing does
				// not trigger yet. It passes the scene name and the base unit from the shared
				// record.
				DRCommonUIUtility.ChangeUnitDetailScene("ReinforcedSyntheticScene", DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData, false);

				IsWaitStartButtonPress = false;
				IsChangingScene = true;
			}            
        }else{
            // Any frame without the press flag restarts the hold from zero.
            WaitCounter = 0.0f;
        }
	}

    /// <summary>
    /// ベースキャラクター情報を設定する
    /// </summary>
    private void SetUpBaseUnitData()
    {
    }

    /// <summary>
    /// 右側の補正強化パラメータを設定する<para></para>
    /// ・選択したキャラクターレベルの最大値を設定<para></para>
    /// ・選択したキャラクターレベル
    /// </summary>
    private void SetUpReinforcedBaseUnitLabel()
    {
    }
    #endregion
    #region シーン切り替え
    /// <summary>
    /// シーン切り替えをする-SceneStartからどの画面に遷移するか設定する
    /// </summary>
    /// <param name="nextSceneName"></param>
    private void ChangeScene(string nextSceneName)
    {
		// Once a transition has begun, further requests are dropped until OnEnable resets the
		// flag.
		if ( IsChangingScene == true ){
			return;
		}
		
		// Sets the slide-fade target before the scene is pushed with the SlideFade type.
		DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
		DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade, true);

		// シーン切り替え中フラグON
		IsChangingScene = true;
	}
    #endregion

    #region スキル名ラベルのアニメーションを繰り返し行う場合に使用
    /// <summary>
    /// ラベルのスライドを[from = 282 -> to = 0]の間で実行する
    /// </summary>
    private void FastTweenMoveSkillNameLabel()
    {
        //アクティブにする
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.enabled = true;

        // Tween再生
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.style = UITweener.Style.Once;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.delay = 0.5f;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.duration = 0.8f;
        // Slides the label in from x 282 back to 0 over 0.8 seconds with ease in-out, after a
        // 0.5-second delay; z stays at -50.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.from = new Vector3(282f, 0f, -50f);
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.to = new Vector3(0f, 0f, -50f);
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.eventReceiver = gameObject;
        // The callback is called by method name on this GameObject, so renaming the target method
        // breaks the scroll loop without a compile error.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.callWhenFinished = ReinforcedSyntheticBaseUnitSkillData.SkillNameLabel.width >= 282f ? "SlowTweenMoveSkillNameLable" : string.Empty;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.ResetToBeginning();
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.Play(true);
    }
    
    /// <summary>
    /// ラベルをゆっくりスライドさせる処理
    /// </summary>
    private void SlowTweenMoveSkillNameLable()
    {
        // Width is read once, so the duration, the end point and the chain decision all use the
        // same value.
        float labelWidth = ReinforcedSyntheticBaseUnitSkillData.SkillNameLabel.width;

        //アクティブにする
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.enabled = true;

        // Tween再生
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.method = UITweener.Method.Linear;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.style = UITweener.Style.Once;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.delay = 3.0f;
        // Longer names scroll for longer: a width of 400 gives 9 + 400 / 80 = 14 seconds, after a
        // 3-second pause.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.duration = 9.0f + (labelWidth / 80.0f);
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.from = new Vector3(0f, 0f, -50f);
        // The end x is the negative width minus 20, for example -420 for a width of 400, which
        // moves the label left by its full width plus 20.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.to = new Vector3(-labelWidth - 20f, 0f, -50f);
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.eventReceiver = gameObject;
        // Hands back to the fast tween only while the label is still 282 or more wide, otherwise
        // the scroll stops after this pass.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.callWhenFinished = labelWidth >= 282f ? "FastTweenMoveSkillNameLabel" : string.Empty; ;
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.ResetToBeginning();
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.Play(true);
    }
    #endregion

    #region ラベルを固定表示させる場合に使用
    /// <summary>
    /// 指定ラベルを固定表示する
    /// </summary>
    private void ShowSkillNameLabel()
    {
        //インアクティブにする
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.enabled = false;
        // Rewinds the disabled tween so the label returns to the tween's starting position.
        ReinforcedSyntheticBaseUnitSkillData.SkillNameScrollTweenPosition.ResetToBeginning();
    }
    #endregion

    #region ゲームステータス 装備中装備項目 UnitDataSyncTween取得
    /// <summary>
    /// 装備中装備品目のTweenAlpha値を同期化する
    /// </summary>
    private void UpdateEquipmentIconTween() {
        // A missing sprite reference skips the sync entirely.
        if (ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite == null) return;

        // 装備アイコンが有効化されている場合のみ同期する
        if (ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.gameObject.activeSelf) {
            // Copies the shared alpha each frame so this icon fades in step with the global tween;
            // hidden icons are skipped.
            ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
        }
    }
    #endregion

    /// <summary>
    /// ベースキャラクター・素材キャラクター群の信頼値を加算して取得する
    /// </summary>
    /// <returns></returns>
    private int GetReinforcedTrusty()
    {
        // Adds the base Trusty to the material contributions and caps the sum at
        // DRDataTrusty.MAX_POINT: with a cap of 100, 90 plus 30 returns 100.
        int trustyBase = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Trusty;
        int trustyMaterial = CalcReinforcedTrusty(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);
        return Mathf.Min(trustyBase + trustyMaterial, DRDataTrusty.MAX_POINT);
    }
	
	/// <summary>
	/// 信頼を上昇させる素材を選択しているかどうかを返します。
	/// </summary>
	/// <returns></returns>
	private bool IsTrustyUpMaterialsSet()
    {
        // True when any selected material has base Trusty above 0; an empty list gives false.
        return DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Any(x => x.PlayerUnitBase.Trusty > 0);
	}

    private void UpdateTrustyUIs( bool isAfterSynthetic )
    {
		// The three trust values come from the shared record; this method only decides whether to
		// forecast.
		int current = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum;
		int before = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum;
		int after = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum;
		// Forecast mode is the inverse of isAfterSynthetic.
		SetTrustyLabels(current, before, after, (isAfterSynthetic ? false : true) );
    }

    private void SetTrustyLabels(int current, int before, int after, bool forecast)
    {
        // isMax depends only on current, so a base at the cap hides both number labels even while
        // trust materials are selected.
        bool isMax = DRDataTrusty.MAX_POINT <= current;
        ETrustyRank rankBefore = DRDataManager.Instance.TableManager.GetTrustyRank(before);
        // Forecast mode ranks the after value, otherwise the current value; either rank is
        // compared with the rank of before.
        ETrustyRank rankForecast = DRDataManager.Instance.TableManager.GetTrustyRank(forecast ? after : current);
        // A changed rank tints the rank label green in the last step; an unchanged rank leaves it
        // white.
        bool isRanked = rankBefore != rankForecast;

        if (isMax){
            ReinforcedSyntheticBaseUnitTrustyRankData.TrustyRankLabel.text = rankForecast.jpName();
            ReinforcedSyntheticBaseUnitTrustyRankData.NextTrustyLabel.gameObject.SetActive(false);
            ReinforcedSyntheticBaseUnitTrustyRankData.AddTrustyLabel.gameObject.SetActive(false);
            ReinforcedSyntheticBaseUnitTrustyRankData.TrustyMaxLabelObj.SetActive(true);
        }else{
            ReinforcedSyntheticBaseUnitTrustyRankData.TrustyRankLabel.text = rankForecast.jpName();
            // For example, current 30 and after 50 show "+20". The difference is taken the same
            // way in both modes.
            int diff = after - current;
            if (0 == diff){
                // With no gain, the label shows the points left to the next rank: a next entry at
                // Point 60 and a current of 30 show 30 through the localized format.
                DRDataTrusty nextTrusty = DRDataManager.Instance.TableManager.GetNextTrusty(current);
                ReinforcedSyntheticBaseUnitTrustyRankData.NextTrustyLabel.text = string.Format(Localization.Get("Formation_Reinforced_Trusty_Next"), nextTrusty.Point - current);
                ReinforcedSyntheticBaseUnitTrustyRankData.NextTrustyLabel.gameObject.SetActive(true);
                ReinforcedSyntheticBaseUnitTrustyRankData.AddTrustyLabel.gameObject.SetActive(false);
            }else{
                ReinforcedSyntheticBaseUnitTrustyRankData.NextTrustyLabel.gameObject.SetActive(false);
                ReinforcedSyntheticBaseUnitTrustyRankData.AddTrustyLabel.text = "+" + diff;
                ReinforcedSyntheticBaseUnitTrustyRankData.AddTrustyLabel.gameObject.SetActive(true);
            }
            ReinforcedSyntheticBaseUnitTrustyRankData.TrustyMaxLabelObj.SetActive(false);
        }
        // Green marks a rank change; white is also applied explicitly, so a tint from an earlier
        // call does not linger.
        ReinforcedSyntheticBaseUnitTrustyRankData.TrustyRankLabel.color = isRanked ? new Color(120f / 255f, 254f / 255f, 45f / 255f, 1.0f) : Color.white;
    }
}
