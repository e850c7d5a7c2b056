/*
 * Opens the rank-up bonus pop-up when its button is clicked, choosing between two prefabs. If a
 * level-up table entry exists for the player's next level, the bonus window opens; otherwise the
 * rank-cap window does. Both are instantiated under this object and shown as attachment boxes with
 * one blue close button bound to the back key. They differ only in prefab, size and paddings.
 */
using DRData;
using UnityEngine;

/// <summary>
/// ランクアップボーナス表示ボタン用
/// </summary>
public class DRRankUpBonusPopUpButton : MonoBehaviour {

    /// <summary>
    /// ランクアップポップアップ
    /// </summary>
    public GameObject RefRankUpBonusObj;
    public GameObject RefRankCapObj;
    /// <summary>
    /// ランクアップボーナス付きポップアップのボタンを押した際の処理
    /// </summary>
    public void OnRankUpBonusWindowButtonClick() {

        // チュートリアル　無縁の状態時のセリフを出さないように
        if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false) {
            return;
        }

        // 現在のマイページにいるプレイヤーのレベルを取得 +1しないとボタンを押した段階で１レベル分を読み込んでしまう
        DRDataLevelUp nextLevelUpData = DRDataManager.Instance.TableManager.GetLevelUp(DRDataManager.Instance.UserManager.Player.Level + 1);

        // Both branches assign Setting and PopUpWindow, so both are definitely assigned by the
        // time Add runs.
        DRPopUpAttachmentBox.Settings Setting;
        GameObject PopUpWindow;
        // A null entry for Level + 1 means no further level is defined, which selects the cap
        // prefab. For example, at level 50 with no entry for 51, the 596×340 window opens instead
        // of the 596×710 one.
        if (nextLevelUpData != null) {
             PopUpWindow = DRUtility.Instantiate(RefRankUpBonusObj, this.gameObject.transform);

            Setting = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
            Setting.Panel = PopUpWindow.GetComponent<UIPanel>();
            Setting.CenterPanel = false;
            Setting.CenterX = true;
            Setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            Setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
            Setting.Button1Text = Localization.Get("Common_Close"); 
            Setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            Setting.Location = new Vector2(0, 15);
            Setting.SizeOverride = new Vector2(596, 710);
            Setting.PanelPadding = new Vector4(30, 80, 30, 30);
            Setting.ButtonPadding = new Vector4(30, 0, 30, 30);

        }
        else {
             PopUpWindow = DRUtility.Instantiate(RefRankCapObj, this.gameObject.transform);

            Setting = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
            Setting.Panel = PopUpWindow.GetComponent<UIPanel>();
            Setting.CenterPanel = false;
            Setting.CenterX = true;
            Setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            Setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
            Setting.Button1Text = Localization.Get("Common_Close");
            Setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            Setting.Location = new Vector2(0, 15);
            Setting.SizeOverride = new Vector2(596, 340);
            Setting.PanelPadding = new Vector4(30, 100, 30, 30);
            Setting.ButtonPadding = new Vector4(21, 0, 21, 21);
        }

        DRPopUpUtility.Add(Setting);
    }
}
