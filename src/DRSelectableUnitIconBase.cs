/*
 * Base behaviour for a selectable unit icon card. Subclasses fill in either PlayerUnitData or
 * PlayerUnitBaseData, and IsBaseUnit picks which one drives the face texture load, the long-press
 * jump to a detail scene, the empty check and the limit-break rank. UnitSelectButtonPress starts a
 * hold timer, UnitButtonKeepPress is polled to advance it, and UnitSelectButtonClick stops it. A
 * completed hold sets IsChangingScene, which then blocks ChangeScene. The label setters first
 * build text, colour and size in private fields, then write to the UnitData widgets only where a
 * value changed. The over-max-level icon is placed relative to the unit's limit-break rank.
 */
using System.Collections.Generic;
using UnityEngine;



public class DRSelectableUnitIconBase : MonoBehaviour
{
    /// <summary>
    /// When set, UpdateUnitDataTween returns at once and leaves the label alpha as it is.
    /// </summary>
    [SerializeField] protected bool IsEnableHaveUnitCountLabel;    //所持数ラベルの使用有無

    /// <summary>
    /// Filled by ResetUnitButtonMessage from the UIButtonMessage components on
    /// UnitData.UnitSelectButtonObj; SettingIconButton pairs them with button data by index.
    /// </summary>
    protected List<UIButtonMessage> ButtonMessageList = new List<UIButtonMessage>();
    [SerializeField] protected CardUnitData UnitData;
    #region View Controller Data

    protected DRData.DRDataPlayerUnitInstance PlayerUnitData;            //ユニットデータ
    protected DRData.DRDataPlayerUnitBase PlayerUnitBaseData;            //ユニット図鑑の基礎データ
    protected DRSortButtonManager SortButtonManager;                        //ソートボタン管理クラス

    /// <summary>
    /// SettingButtonMessage appends to this list and nothing in this class removes entries, so
    /// repeated setup calls keep growing it.
    /// </summary>
    protected List<DRCommonUIUtility.IconButtonData> UnitIconButtonDataList = new List<DRCommonUIUtility.IconButtonData>();
    protected DRUIMoveSceneStart SlideFadeUIData;                           //スライドフェードのデータ

    /// <summary>
    /// Press flag and elapsed seconds for the long-press check; both are reset on enable, on press
    /// and on click.
    /// </summary>
    protected bool IsWaitStartButtonPress;                                  //押し続け時間を測定
    protected float WaitCounter;
    protected bool IsChangingScene;                                         //シーン遷移中かどうか
    /// <summary>
    /// Chooses PlayerUnitBaseData over PlayerUnitData for the texture load, the long press,
    /// CheckEmptyUnitData, the limit-break icon and GetOverRank; base units always hide the
    /// over-max-level icon.
    /// </summary>
    protected bool IsBaseUnit;                                              //基となったキャラクターの説明かどうか
    protected bool IsIgnoreRarityEffect;                                    //レアリティの光エフェクトを無視する場合に使用

    /// <summary>
    /// Any negative value means "no sub data". SettingSubDataLabel skips the label for it, and
    /// UpdateUnitDataTween then pins alpha to 1 instead of following the shared tween.
    /// </summary>
    protected int SubDataValue = -1;                                        //選択された項目によって数値を変動させるのに使用

    protected bool IsQuestHelperUnit = false;                               //ヘルパー用ユニットかどうかの判定に使用

    /// <summary>
    /// A stack unit shows its StackCount in place of a level and never shows sub data.
    /// </summary>
    protected bool IsStackUnit;                                             //スタック表示化を判定
    protected int StackCount;                                               //スタック数

    #endregion

    #region Label View

    /// <summary>
    /// Scratch values for the label setters, rebuilt on each call so they can be compared with the
    /// widget before assigning.
    /// </summary>
    private Color UnitDataLabelColor = Color.white;                         //ユニットデータラベルの色
    private string UnitDataLabelText = string.Empty;                        //ユニットデータラベルのテキスト
    private int UnitDataLabelSize = 20;                                     //ユニットデーラベルのテキストサイズ
    private Color UnitSkillDataLabelColor = Color.white;                    //ユニットスキルラベルの色
    private string UnitSkillDataLabelText = string.Empty;                   //ユニットスキルラベルのテキスト

    #endregion

    #region Unity Method

    /// <summary>
    /// Clears the press state so a hold begun before the object was disabled cannot finish after it
    /// is re-enabled.
    /// </summary>
    protected void OnEnableObject()
    {
        //ゲーム開始時に初期化
        IsWaitStartButtonPress = false;
        WaitCounter = 0.0f;
        IsChangingScene = false;
    }



    protected void OnDisableObject()
    {
    }

    #endregion


    #region View Controll Method


    //ユニットアセットバンドル関係
    protected virtual void SettingUnitAssetBundle(System.Action callbackMethod = null)
    {
        //アセットバンドルを初期化
        //ユニット情報はすでにあるから必然的にイコンも持っている。もしないならアセットの作成ミスor更新のしすぎで削除された可能性あり

        if (!IsBaseUnit)
        {
            // The non-base branch loads from PlayerUnitData.PlayerUnitBase, so PlayerUnitData must
            // be non-null on this path; both branches load the face into the same texture widget.
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, PlayerUnitData.PlayerUnitBase, UnitData.UnitIconTexture, callbackMethod);
        }
        else
        {
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, PlayerUnitBaseData, UnitData.UnitIconTexture, callbackMethod);
        }

    }



    //ボタン系のインターフェース
    //OnButtonPress
    protected void UnitSelectButtonPress()
    {
        //カウンターを開始する
        IsWaitStartButtonPress = true;
        // The counter restarts at zero so each press is timed from its own start.
        WaitCounter = 0.0f;

    }



    //OnButtonClick
    protected void UnitSelectButtonClick()
    {
        //カウンターを停止する
        IsWaitStartButtonPress = false;
        // A click ends the press timer and leaves the scene-change flag clear, so ChangeScene can
        // run afterwards.
        IsChangingScene = false;
    }



    //Buttonが押された場合に起動
    protected bool UnitButtonKeepPress(string backSceneName = "UnitSelectScene")
    {
        //一定時間待つ処理
        if (!IsWaitStartButtonPress || CheckEmptyUnitData())
        {
            // Zeroing here means time from an earlier press, or from a card with no data, never
            // counts toward the threshold.
            WaitCounter = 0.0f;
            return false;
        }


        // Time.deltaTime is added once per call, so this must be called every frame for the
        // elapsed time to be right, e.g. about 0.0167 s per call at 60 fps.
        WaitCounter += Time.deltaTime;

        // The test is strict: the hold must pass DRConstant.KeepPressing, and merely reaching it
        // is not enough.
        if (WaitCounter <= DRConstant.KeepPressing) return false;

        //シーン遷移
        if (IsBaseUnit)
        {
            DRCommonUIUtility.ChangePictorialBookScene(backSceneName, PlayerUnitBaseData);
        }
        else
        {
            DRCommonUIUtility.ChangeUnitDetailScene(backSceneName, PlayerUnitData, IsQuestHelperUnit);
        }

        // Clearing the press flag stops further calls from pushing the detail scene again, and
        // IsChangingScene makes a later ChangeScene do nothing.
        IsWaitStartButtonPress = false;
        IsChangingScene = true;

        return true;

    }




    //各データに対応したイベントを登録する
    protected void SettingIconButton(List<DRCommonUIUtility.IconButtonData> buttonData)
    {
        // Each message component gets this object as its target. Function name and trigger come
        // from buttonData at the same index. The loop stops at the first index buttonData lacks:
        // with 3 components and 2 entries, the third gets its target but keeps its old function.
        for (int i = 0; i < ButtonMessageList.Count; ++i)
        {
            ButtonMessageList[i].target = gameObject;

            if (buttonData.Count <= i) break;

            ButtonMessageList[i].functionName = buttonData[i].FunctionName;
            ButtonMessageList[i].trigger = buttonData[i].ButtonTrigger;
        }
    }



    //スライドフェードで画面を遷移させる
    protected void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData)
    {
        // Stops a second push while a transition is already under way.
        if (IsChangingScene) return;

        //スライドフェードのターゲットとなるデータを設定
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);
        // The slide-fade target has to be set before the push, so the fade has its target data
        // when the new scene is pushed.
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade);
        IsChangingScene = true;
    }


    //中身にUIButtonMessageをもつObjectの 押された際の処理を登録する
    protected void SettingButtonMessage(string functionName, UIButtonMessage.Trigger trigger)
    {
        UnitIconButtonDataList.Add(DRCommonUIUtility.SettingButtonMessageData(functionName, trigger));
    }



    #region Label Controll
    //レベル表示の制御
    protected virtual void SettingLevelLabel()
    {
        // Cards without a data label skip all level display.
        if (UnitData.UnitDataLabel == null) return;

        // Start from white at the label's current alpha, so the tween-driven fade is kept, with
        // empty text and size 20.
        UnitDataLabelColor = new Color(1.0f, 1.0f, 1.0f, UnitData.UnitDataLabel.alpha);
        UnitDataLabelText = string.Empty;
        UnitDataLabelSize = 20;

        // In the picture-book list on the unit select scene, the label shows the catalogue number
        // at size 17. When the base data is null, the label is cleared.
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.PictorialBook
            && DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
        {
            if (PlayerUnitBaseData != null)
            {
                UnitDataLabelText = Localization.Format("Formation_Pictorial_No", PlayerUnitBaseData.SortOrder.ToString());
                UnitDataLabelSize = 17;
            }
        }
        else if (PlayerUnitData != null)
        {
            //スタック判定が最も強い
            if (IsStackUnit)
            {
                // Priority for owned units: the stack count first, then the max-level text, then
                // the current level.
                UnitDataLabelText = Localization.Format("Common_Stack_Count", StackCount.ToString());
            }
            else
            {
                if (PlayerUnitData.Level >= PlayerUnitData.LevelMax)
                {
                    UnitDataLabelText = Localization.Get("Common_Max_Level");
                    // At max level the text becomes the max-level string with a pale yellow tint,
                    // e.g. Level 50 with LevelMax 50 matches the >= test.
                    UnitDataLabelColor = new Color(1.0f, 1.0f, 0.6f, UnitData.UnitDataLabel.alpha);
                }
                else
                {
                    UnitDataLabelText = Localization.Format("Common_Now_Level", PlayerUnitData.Level.ToString());
                }
            }

        }

        //バトル結果画面の場合の補正
        if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "BattleResultScene")
        {
            // Applied after every branch, so on the battle result scene even the picture-book size
            // is replaced by 15.
            UnitDataLabelSize = 15;
        }


        // Each property is written only when it differs from the widget's current value.
        if (UnitData.UnitDataLabel.text != UnitDataLabelText)
        {
            UnitData.UnitDataLabel.text = UnitDataLabelText;
        }

        if (UnitData.UnitDataLabel.color != UnitDataLabelColor)
        {
            UnitData.UnitDataLabel.color = UnitDataLabelColor;
        }

        if (UnitData.UnitDataLabel.fontSize != UnitDataLabelSize)
        {
            UnitData.UnitDataLabel.fontSize = UnitDataLabelSize;
        }
    }



    //データ表示方法の変更に対応する場合に使用
    protected virtual void SettingSubDataLabel()
    {
        // Without a sort manager there is no sort type to pick a display from, so the label stays
        // as SettingLevelLabel left it.
        if (SortButtonManager == null) return;

        //ユニット図鑑で、かつユニットセレクト画面に表示している場合の切り替え処理
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.PictorialBook
            && DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
        {
            // Missing data forces SubDataValue to -1, so a card that has been emptied stops
            // showing an old value.
            if (PlayerUnitBaseData == null)
            {
                SubDataValue = -1;
            }
        }
        //通常通り
        else
        {
            if (PlayerUnitData == null) SubDataValue = -1;
        }

        // Negative values and stack units keep the level label that SettingLevelLabel produced.
        if (SubDataValue < 0 || IsStackUnit) return;

        //レアリティソートの場合の処理
        if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
        {
            if (UnitData.UnitDataLabel.gameObject.activeSelf)
            {
                UnitData.UnitDataLabel.gameObject.SetActive(false);
            }
            UnitData.UnitDataLabel.text = string.Empty;

            return;
        }

        // For other sorts the label is reactivated and shows the raw value in green at size 20, at
        // its current alpha.
        if (!UnitData.UnitDataLabel.gameObject.activeSelf)
        {
            UnitData.UnitDataLabel.gameObject.SetActive(true);
        }
        UnitData.UnitDataLabel.text = SubDataValue.ToString();
        UnitData.UnitDataLabel.color = new Color(0.255f, 1.0f, 0.0f, UnitData.UnitDataLabel.alpha);
        UnitData.UnitDataLabel.fontSize = 20;





        //trusty値が最大値の場合はMaxと表示する
        if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Trusty
            && SubDataValue == DRData.DRDataTrusty.MAX_POINT)
        {
            UnitData.UnitDataLabel.text = Localization.Get("Common_Max_Trusty");
        }

    }


    #endregion

    #region Tween Control

    //Update内で使用して、TweenController側の値で常時更新を行う

    protected virtual void UpdateUnitDataTween()
    {

        if (IsEnableHaveUnitCountLabel) return;


        // Without the global calculate manager there is no tween value to copy, so alpha is left
        // alone.
        if (DRGlobalCalculateManager.Inst == null) return;

        if (SortButtonManager == null) return;

        // Sub-data labels follow the shared synced alpha tween, and every other label is held
        // fully opaque.
        if (SubDataValue >= 0 && !IsStackUnit)
        {
            UnitData.UnitDataLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
        }
        else
        {
            UnitData.UnitDataLabel.alpha = 1.0f;
        }



    }
    protected virtual void UpdateUnitOptionDataTween()
    {
        //装備とHPバーの装飾
    }

    #endregion


    #endregion



    #region Exclusive Specification Method

    //押された時に使用するメソッド

    #region Method Called By Selected

    //空データかどうか調べる
    protected bool CheckEmptyUnitData()
    {
        // Empty means the data field that IsBaseUnit selects is null. UnitButtonKeepPress uses
        // this to ignore holds on blank cards.
        bool isEmpty = false;

        //基となったユニットの場合
        if (IsBaseUnit)
        {
            isEmpty = PlayerUnitBaseData == null;
        }
        else
        {
            isEmpty = PlayerUnitData == null;
        }

        return isEmpty;
    }

    //ボタンメッセージを初期化
    protected void ResetUnitButtonMessage()
    {
        // Clearing first keeps repeated calls from piling up duplicate components.
        ButtonMessageList.Clear();

        // With no select button object, the list stays empty and SettingIconButton assigns
        // nothing.
        var messages = UnitData.UnitSelectButtonObj != null ? UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() : null;
        if (messages != null)
        {
            ButtonMessageList.AddRange(messages);
        }
    }

    #endregion

    #region Method Called By Can be Selected

    //スキルLvラベル
    protected void SettingSkillLevelLabel()
    {
        if (UnitData.UnitSkillLevelLabel == null) return;

        // Units with no data or no active skill get the label cleared, and it is only written when
        // it has text.
        UnitSkillDataLabelText = string.Empty;

        //現在スキルが存在しない場合は非表示
        if (PlayerUnitData == null || PlayerUnitData.ActiveSkill == null)
        {
            if (!string.IsNullOrEmpty(UnitData.UnitSkillLevelLabel.text)) UnitData.UnitSkillLevelLabel.text = string.Empty;
            return;
        }

        UnitSkillDataLabelText = Localization.Format("Common_Now_Skill_Level", PlayerUnitData.SkillLevel.ToString());

        //最大に達した場合のみ色を変える
        if (PlayerUnitData.SkillLevel >= PlayerUnitData.SkillLevelMax)
        {
            UnitSkillDataLabelColor = new Color(1.0f, 1.0f, 0.6f, UnitData.UnitSkillLevelLabel.alpha);
        }
        else
        {
            UnitSkillDataLabelColor = new Color(1.0f, 1.0f, 1.0f, UnitData.UnitSkillLevelLabel.alpha);
        }

        if (UnitData.UnitSkillLevelLabel.text != UnitSkillDataLabelText)
        {
            UnitData.UnitSkillLevelLabel.text = UnitSkillDataLabelText;
        }

        if (UnitData.UnitSkillLevelLabel.color != UnitSkillDataLabelColor)
        {
            UnitData.UnitSkillLevelLabel.color = UnitSkillDataLabelColor;
        }




    }



    //装備アイコン表示用
    protected void SettingEquipmentIcon()
    {
        if (UnitData.EquipSprite == null) return;

        // The equipment icon shows only outside the picture-book UI and for an owned unit that has
        // equipment.
        UnitData.EquipSprite.gameObject.SetActive(DRFormationDataListUIUtility.UIType != DRFormationDataListUIUtility.UITypeID.PictorialBook
            && PlayerUnitData != null && PlayerUnitData.UserEquipment != null);
    }



    protected void SettingMyHeroIcon()
    {
        if (UnitData.MyHeroIcon == null) return;

        // The hero badge shows when this unit's ID matches the one DRMyHero reports, outside the
        // picture-book UI; SetActive is called only when the state changes.
        bool isEnable = DRFormationDataListUIUtility.UIType != DRFormationDataListUIUtility.UITypeID.PictorialBook && PlayerUnitData != null && PlayerUnitData.ID == DRMyHero.Instance.GetUserUnitId();
        if (UnitData.MyHeroIcon.activeSelf != isEnable)
        {
            UnitData.MyHeroIcon.SetActive(isEnable);
        }
    }


    /// <summary>
    /// 限界突破アイコンの設定
    /// </summary>
    protected void SettingLimitBreakIcon(bool isForceDisable = false)
    {
        if (UnitData.LimitBreakIconSprite == null) return;
        bool isEnable = false;
        // The rank comes from base data for base units and from the instance's base record
        // otherwise. A null source gives rank 0 with the icon hidden.
        int overRank = 0;

        if (IsBaseUnit)
        {
            isEnable = PlayerUnitBaseData != null && PlayerUnitBaseData.OverRank > 0;
            overRank = PlayerUnitBaseData != null ? PlayerUnitBaseData.OverRank : 0;
        }
        else
        {
            isEnable = PlayerUnitData != null && PlayerUnitData.PlayerUnitBase.OverRank > 0;
            overRank = PlayerUnitData != null ? PlayerUnitData.PlayerUnitBase.OverRank : 0;
        }

        // isForceDisable hides the icon but still passes the real rank to LimitBreakIcon.
        if (isEnable && isForceDisable) isEnable = false;

        DRCommonUIUtility.LimitBreakIcon(UnitData.LimitBreakIconSprite, UnitData.LimitBreakBackgroundSprite, isEnable, overRank, 10);
    }



    /// <summary>
    /// 超絶進化アイコンの設定
    /// ランク(☆)は超絶進化アイコンの上に描かれるので、ここで高さを調整する
    /// </summary>
    protected void SettingOverMaxLevelIcon()
    {
        if (UnitData.OverMaxLevelIconSprite == null) return;

        bool isEnable = false;
        int count = 0;

        if (IsBaseUnit)
        {
            // Base units always have the over-max-level icon turned off, with count 0.
            DRCommonUIUtility.LimitBreakIcon(UnitData.OverMaxLevelIconSprite, UnitData.OverMaxLevelBackgroundSprite, false, count, 10);
            return;
        }

        if (PlayerUnitData != null)
        {
            count = PlayerUnitData.OverMaxLevelCount;
            // The icon needs both a GrowthUpLimitId and a positive OverMaxLevelCount.
            isEnable = PlayerUnitData.GrowthUpLimitId != null && count > 0;
        }

        if (isEnable)
        {
            // The icon is moved only when shown, so a hidden icon keeps its last position.
            AdjustOverMaxLevelIconPosition(GetOverRank());
        }

        DRCommonUIUtility.LimitBreakIcon(UnitData.OverMaxLevelIconSprite, UnitData.OverMaxLevelBackgroundSprite, isEnable, count, 10);
    }

    /// <summary>
    /// Same display as SettingOverMaxLevelIcon, but with the count and rank supplied by the caller
    /// instead of read from unit data.
    /// </summary>
    protected void SetOverMaxLevelIcon(int overMaxLevelCount, int overRank)
    {
        var isEnable = overMaxLevelCount > 0;
        if (isEnable)
        {
            AdjustOverMaxLevelIconPosition(overRank);
        }

        DRCommonUIUtility.LimitBreakIcon(UnitData.OverMaxLevelIconSprite, UnitData.OverMaxLevelBackgroundSprite, isEnable, overMaxLevelCount, 10);
    }

    /// <summary>
    /// Returns the limit-break rank from whichever data IsBaseUnit selects, or 0 when that data is
    /// null.
    /// </summary>
    int GetOverRank()
    {
        int overRank = 0;

        if (IsBaseUnit)
        {
            overRank = PlayerUnitBaseData != null ? PlayerUnitBaseData.OverRank : 0;
        }
        else
        {
            overRank = PlayerUnitData != null ? PlayerUnitData.PlayerUnitBase.OverRank : 0;
        }

        return overRank;
    }

    void AdjustOverMaxLevelIconPosition(int overRank)
    {
        if (UnitData.OverMaxLevelBackgroundSprite != null)
        {
            // With a background sprite, rank 0 puts it at -49, otherwise at -33 plus 10 per rank
            // above 1 (rank 1 gives -33, rank 3 gives -13). The icon sits 3 units higher.
            float bgY = overRank == 0 ? -49 : ((-33) + ((overRank - 1) * 10));
            float y = bgY + 3;
            Vector3 bgPos = UnitData.OverMaxLevelBackgroundSprite.transform.localPosition;
            bgPos.y = bgY;
            UnitData.OverMaxLevelBackgroundSprite.transform.localPosition = bgPos;

            Vector3 pos = UnitData.OverMaxLevelIconSprite.transform.localPosition;
            pos.y = y;
            UnitData.OverMaxLevelIconSprite.transform.localPosition = pos;
        }
        else
        {
            // Without a background, the icon is placed 10 units per rank below the limit-break
            // icon, e.g. a limit-break icon at y 40 with rank 2 gives 20.
            var iconY = UnitData.LimitBreakIconSprite.transform.localPosition.y;
            var y = iconY - (overRank * 10);

            Vector3 pos = UnitData.OverMaxLevelIconSprite.transform.localPosition;
            pos.y = y;
            UnitData.OverMaxLevelIconSprite.transform.localPosition = pos;
        }
    }


    #endregion
    #endregion

    /// <summary>
    /// ユニット表示に関連の深いオブジェクトをクラスにまとめて管理
    /// 変更が必要な場合はクラス内で修正を行う
    /// </summary>
    [System.Serializable]
    public struct CardUnitData
    {
        public GameObject NoCardDataObj; //カードレイアウトに適したオブジェクト
        public UITexture UnitIconTexture; //ユニットのアイコン部分
        public UILabel UnitDataLabel; //ユニットの第二情報を表示する部分
        public UILabel UnitSkillLevelLabel; //ユニットのスキルレベル
        public GameObject UnitSelectButtonObj; //押された場合の情報を割り当てるボタン
        public GameObject UnitSelectFrameObj;  //クエスト補助などで画像を選択した際に枠が光るなどのフレーム
        public GameObject QuestionIconObj; //ブランク化された場合に表示する「?」のオブジェクト
        public UISprite EquipSprite; // 装備した武器のアイコン
        public GameObject MyHeroIcon; //マイヒーローアイコン
        public UISprite LimitBreakIconSprite; //限界突破アイコン
        public UISprite LimitBreakBackgroundSprite; //LimitBreakIconSpriteの背景部分
        public UISprite OverMaxLevelIconSprite; //超絶進化アイコン
        public UISprite OverMaxLevelBackgroundSprite; //OverMaxLevelIconSpriteの背景部分

    }

}
