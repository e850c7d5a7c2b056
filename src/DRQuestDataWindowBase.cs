/*
 * Drives one quest entry window in a scrolling quest list: it moves itself through a special
 * mover, hands scene changes to a scene changer, and lays the quest name across two labels. A list
 * manager registers itself through SetQuestListParam, which also gives the scene changer the
 * manager's slide-fade data, so OnSelectQuest can first send the list out and then change scene.
 * The quest name is split so its first character sits in a head label and the rest in a second
 * label placed right after it. SetColoredDifficultyLabel then reads both labels back and adds red
 * NGUI-style color tags to a tilde-bounded part or to a configured highlight word.
 */
using UnityEngine;
using System.Linq;

public class DRQuestDataWindowBase : MonoBehaviour
{
    // 持ち運び防止のため、Editor上で代入することを前提とする
    [SerializeField]
    protected TweenPosition RefTweenPos;

    [SerializeField]
    protected DRSceneChange RefSceneChanger;

    [SerializeField]
    protected DRQuestDataSpecialMover RefSpecialMover;

    [SerializeField]
    protected UILabel RefQuestNameLabel;

    [SerializeField]
    protected UILabel RefQuestHeadNameLabel;

    // クエスト選択リストを管理しているスクリプト
    public DRQuestDataListManagerBase RefListManager { get; private set; }

    private void LateUpdate()
    {
        // Position is left alone while the position tween plays, and a window without a special
        // mover is never auto-positioned.
        if (RefTweenPos.enabled || RefSpecialMover == null)
        {
            return;
        }

        // ドラッグ中には座標移動を行わないように制御を行う
        PositionUpdate();
    }

    // クエスト選択処理 = 別シーンへ以降
    // シーン移行時に、演出中の可能性が高い現シーンでの全命令を停止
    public virtual void OnSelectQuest()
    {
        // Null when SetQuestListParam has not run; in that case the scene change still happens
        // without the list out-move.
        if (RefListManager)
        {
            RefListManager.SetQuestDataOutMove();
        }

        RefSceneChanger.OnSceneChange();
    }

    // DRQuestDataListManagerクラスからパラメータの設定を行う
    public void SetQuestListParam(DRQuestDataListManagerBase ListManager)
    {
        // Must run before OnSelectQuest, so that the out-move reaches the list and the scene
        // changer fades the same UI set as the list manager.
        RefListManager = ListManager;
        RefSceneChanger.SlideFadeUIData = ListManager.RefSlideFadeUIData;
    }

    // 座標更新処理
    public virtual void PositionUpdate()
    {
        RefSpecialMover.PositionUpdate();
    }

    // 自動配置設定処理
    public void AutoCalculateSpecialMove(bool enable)
    {
        RefSpecialMover.SetAutoCalcPos(enable);
    }

    // 自動配置処理
    // 指定の場所に移動するために座標を計算する
    public float CalculateSpecialMovePosition()
    {
        // 配置先ウィンドウインデックス情報 初期化
        RefSpecialMover.InitializeIndex();

        // InitializeIndex runs first so that CalcSlidePosX works from a freshly set target index.
        return RefSpecialMover.CalcSlidePosX();
    }

    /// <summary>
    /// Maps an element to an area icon sprite name; Wood uses the Leaf sprite, and None or any
    /// unlisted value gives the None sprite.
    /// </summary>
    protected string GetElementAreaIconName(DRData.EElement type)
    {
        string spr_name = "Quest_AreaIcon_None";

        switch (type)
        {
            case DRData.EElement.Fire:
                spr_name = "Quest_AreaIcon_Fire";
                break;
            case DRData.EElement.Water:
                spr_name = "Quest_AreaIcon_Water";
                break;
            case DRData.EElement.Wood:
                spr_name = "Quest_AreaIcon_Leaf";
                break;
            case DRData.EElement.Light:
                spr_name = "Quest_AreaIcon_Light";
                break;
            case DRData.EElement.Dark:
                spr_name = "Quest_AreaIcon_Dark";
                break;
            case DRData.EElement.None:
                spr_name = "Quest_AreaIcon_None";
                break;
            default:
                break;
        }
        return spr_name;
    }

    /// <summary>
    /// questName must have at least one character; e.g. "Forest" puts "F" in the head label and
    /// "orest" in the name label, which is placed at the head label's local position shifted right
    /// by the head label's width.
    /// </summary>
    protected void SettingQuestNameData(string questName)
    {
        string fullText = questName;
        string headText = questName[0].ToString();
        fullText = fullText.Remove(0, 1);

        RefQuestHeadNameLabel.text = headText;
        RefQuestNameLabel.text = fullText;

        Vector3 oldPos = RefQuestHeadNameLabel.transform.localPosition;
        float newQuestLabelPosX = oldPos.x + RefQuestHeadNameLabel.width;

        RefQuestNameLabel.transform.localPosition = new Vector3(
            newQuestLabelPosX,
            oldPos.y, oldPos.z);
    }

    private string GetFullQuestName()
    {
        return RefQuestHeadNameLabel.text + RefQuestNameLabel.text;
    }

    protected void SetColoredDifficultyLabel()
    {
        string txt = GetFullQuestName();
        SetSpaceBeforeLv(ref txt);

        bool is_tild_found = SearchForTilde(ref txt);

        if (!is_tild_found)
        {
            var highlight = GetHighlightWord(txt);
            if (highlight != string.Empty)
            {
                ColorlizeHighlightWord(ref txt, highlight);
            }
        }

        // The first character lives in the head label, so it is dropped here; e.g. title "ABC"
        // with highlight "ABC" gives head "[c][FF0000]A[-][/c]" and name "[c][FF0000]BC[-][/c]".
        RefQuestNameLabel.text = txt.Substring(1, txt.Length - 1);

    }

    private void SetSpaceBeforeLv(ref string txt)
    {
        // Only a Lv number at the very end matches; Replace then puts a space before every
        // occurrence of that text, e.g. "CaveLv3" becomes "Cave Lv3".
        var matched_lv = new System.Text.RegularExpressions.Regex(@"Lv\d+$").Match(txt);

        if (matched_lv.Success)
        {
            var lv = matched_lv.Value;

            txt = txt.Replace(lv, " " + lv);
        }
    }


    private bool SearchForTilde(ref string txt)
    {
        // Matches from a tilde or wave dash to the end when the text ends in one of those or in 編;
        // the whole match is colored red, and highlight words are then skipped.
        var matched_tilde = new System.Text.RegularExpressions.Regex(@"[\~\～\〜].*[\~\～\〜編]$").Match(txt);

        if (matched_tilde.Success)
        {
            SetTextColor(ref txt, matched_tilde.Value, "FF0000");
        }
        return matched_tilde.Success;
    }

    private string GetHighlightWord(string txt)
    {
        var words = DRData.DRDataManager.Instance.ParameterManager.QuestParameters.QuestHightLightWords;
        var bufs = words.Where(x => txt.Contains(x)).ToList();
        // The longest contained word wins; on equal length the first in configured order is kept
        // because the sort is stable. Returns an empty string when no word matches.
        return bufs.Count > 0 ? bufs.OrderByDescending(x => x.Length).First() : string.Empty;
    }

    private void ChangeDotToSpace(ref string txt, string highlight)
    {
        var regex_dot = "[･・]" + System.Text.RegularExpressions.Regex.Escape(highlight);

        var matched_dot = new System.Text.RegularExpressions.Regex(regex_dot).Match(txt);

        if (matched_dot.Success)
        {
            // Turns the middle dot right before the highlight into a space.
            txt = txt.Replace(matched_dot.Value, " " + highlight);
        }
    }

    private void ColorlizeHighlightWord(ref string txt, string highlight)
    {
        var matched_dot = new System.Text.RegularExpressions.Regex(@"[･・]").Match(txt);
        // When the highlight comes after the first middle dot, the dot becomes a space and
        // everything from the highlight to the end of the text is colored.
        if (matched_dot.Index < txt.IndexOf(highlight))
        {
            ChangeDotToSpace(ref txt, highlight);
            SetTextColor(ref txt, highlight, "FF0000", true);
        }

        // タイトル用
        if (txt == highlight)
        {
            // When the whole name is the highlight, its first character is colored in the head
            // label directly, because the later Substring drops that character from txt.
            var single = RefQuestHeadNameLabel.text;
            SetTextColor(ref single, highlight.Substring(0, 1), "FF0000");
            RefQuestHeadNameLabel.text = single;

            SetTextColor(ref txt, highlight.Substring(1, highlight.Length - 1), "FF0000");
        }
    }

    private void  SetTextColor(ref string txt, string target, string colorCode, bool toLast = false)
    {
        if (toLast)
        {
            // toLast opens the tag at each target occurrence and closes it once at the end, so
            // everything after the target is colored; otherwise each occurrence is wrapped on its
            // own.
            txt = txt.Replace(target, "[c][" + colorCode + "]" + target);
            txt = txt + "[-][/c]";
        }
        else
        {
            txt = txt.Replace(target, "[c][" + colorCode + "]" + target + "[-][/c]");
        }
    }
}
