/*
 * Moves between the quest scenes from a set of switch buttons. Each tap handler writes a fixed
 * scene name into TargetSceneName and calls OnSwitchTargetScene, which changes scene through the
 * slide-fade UI. An empty name leaves the button without effect. CheckTargetGroupNewIcon picks the
 * button background for TargetQuestGroupType. For Special and Challenge it also reports whether
 * the target list holds a new group.
 */
using UnityEngine;

/// <summary>
/// クエストグループのシーン遷移
/// </summary>
public class DRQuestGroupSwitchManager : MonoBehaviour
{
    public TweenAlpha RefChangeGroupNewIconTweenAlpha;  //!< 遷移先にNew(Challenge)クエストがあることを示すアクション
    public UISprite RefBackgroundSprite;                //!< ボタンの貼り付け用

    public DRUIMoveSceneStart RefSlideFadeUIData;       //!< シーンの切り替え用

    /// <summary>
    /// Chooses both the background sprite and whether CheckTargetGroupNewIcon looks for new groups.
    /// </summary>
    public DRData.EQuestType TargetQuestGroupType = DRData.EQuestType.Main; //!< 切り替え予定のボタンの画面のTypeを設定
    /// <summary>
    /// The tap handlers overwrite this with their own scene name before switching.
    /// </summary>
    public string TargetSceneName = string.Empty;       //!< 切り替え予定のボタンの画面のSceneNameを設定

    /// <summary>
    /// シーン開始処理
    /// </summary>
    void OnStartScene()
    {
    }

    /// <summary>
    /// 指定したシーンに遷移するとき用の処理
    /// </summary>
    public void OnSwitchTargetScene()
    {
        //TargetSceneNameが空の場合、遷移しない(つまりボタンが動かない)
        if (string.IsNullOrEmpty(TargetSceneName))
        {
            // A null or empty name makes the button do nothing.
            return;
        }

        DRCommonUIUtility.ChangeScene(TargetSceneName, RefSlideFadeUIData);
    }

    /// <summary>
    /// メインクエストボタンを押した時の処理
    /// </summary>
    public void OnTapMainQuestButton()
    {
        //TargetSceneNameを自身の画のSceneNameに変更
        TargetSceneName = "MainQuestCategoryScene";

        //画面を遷移する
        OnSwitchTargetScene();
    }
    
    /// <summary>
    /// イベントクエストを押した時の処理
    /// </summary>
    public void OnTapSpecialQuestButton()
    {
        //TargetSceneNameを自身の画のSceneNameに変更
        TargetSceneName = "SpecialQuestGroupScene";

        //画面を遷移する
        OnSwitchTargetScene();
    }

    /// <summary>
    /// チャレンジクエストボタンを押した時の処理
    /// </summary>
    public void OnTapChallengeQuestButton()
    {
        //TargetSceneNameを自身の画のSceneNameに変更
        TargetSceneName = "ChallengeQuestGroupScene";

        //画面を遷移する
        OnSwitchTargetScene();
    }

    /// <summary>
    /// 遷移先のNewアイコンの有無を調べる
    /// </summary>
    /// <returns>あればtrue、なければfalse</returns>
    bool CheckTargetGroupNewIcon()
    {
        //Newアイコンの有無を一時的に格納するbool型の変数
        bool isNew = false; //なしなら[false]、ありなら[true]が格納される

        //クエストグループ内のクエストグループの情報を一時的に格納する
        var questGroupList = new System.Collections.Generic.List<DRData.DRDataQuestGroup>();

        //クエストグループからクエストグループの情報を取得
        switch (TargetQuestGroupType)
        {
            // Main, Gate and any unlisted type only set the background and return false without
            // looking at any list.
            case DRData.EQuestType.Main:
                RefBackgroundSprite.spriteName = "Quest_Change_Main";
                return false; //ここからreturnすればNewアイコンの有無を調べる必要もないので、return falseをして終了

            case DRData.EQuestType.Special:
                RefBackgroundSprite.spriteName = "Quest_Change_Special";
                //スペシャルクエストグループのリストを取得する
                questGroupList = DRData.DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList();
                break;

            case DRData.EQuestType.Gate:
                RefBackgroundSprite.spriteName = "Quest_Change_Friend";
                return false; //ここからreturnすればNewアイコンの有無を調べる必要もないので、return falseをして終了

            case DRData.EQuestType.Challenge:
                // Challenge uses the same background sprite as Special but reads the active
                // challenge list.
                RefBackgroundSprite.spriteName = "Quest_Change_Special";
                //チャレンジクエストグループのリストを取得する
                questGroupList = DRData.DRDataManager.Instance.QuestManager.GetActiveChallengeQuestGroupList();
                break;

            default:
                RefBackgroundSprite.spriteName = "Quest_Change_Main";
                return false; //ここからreturnすればNewアイコンの有無を調べる必要もないので、return falseをして終了
        }

        //リストの中からクエストを1つずつ調べる
        for (int i = 0; i < questGroupList.Count; i++)
        {
            // Returns true at the first group that matches the target type, has New status and has
            // an OrderNumber above SPECIAL_QUEST_REGULARS; groups numbered at or below it never
            // count.
            DRData.DRDataQuestGroup questGroupData = questGroupList[i];

            //クエストグループがNewだった場合はtrue
            if (questGroupData.Type == TargetQuestGroupType &&
                questGroupData.Status == DRData.EQuestStatus.New &&
                questGroupData.OrderNumber > DRData.DRDataQuestGroup.SPECIAL_QUEST_REGULARS)
            {
                isNew = true;
                break;
            }
        }
        return isNew;
    }
}
