/*
 * MonoBehaviour base for pop-up windows. On Start it blackens matching background sprites
 * throughout its hierarchy, and each frame it closes itself when the Escape/back key is released.
 * Closing runs the overridable OnCloseWindow hook first, then asks DRPopUpUtility to close the
 * pop-up described by Settings. Settings must therefore be assigned before the first Update or
 * ClosePopUpWindow call.
 */
using UnityEngine;

/// <summary>
/// ポップアップを作成する際に継承するClass
/// </summary>
public class DRPopUpWindowBase : MonoBehaviour {

    public DRCommonPopUpUIBase.Settings Settings { get; set; }

    /// <summary>
    /// Latch that lets the back key close this window only once; nothing resets it, so later
    /// releases on the same instance are ignored.
    /// </summary>
    private bool IsBackButtonPush;

    #region UnityFunction

    // Use this for initialization
    void Start() {
        BackgroundColorToBlack(transform);
    }

    // Update is called once per frame
    void Update() {
        if (IsPushingAndroidBackButton()) {
            ClosePopUpWindow();
        }
    }
    #endregion


    #region 閉じるを呼んだときの挙動

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public void ClosePopUpWindow() {
        // The subclass hook runs before the manager closes the pop-up, while the window's state is
        // still intact.
        OnCloseWindow();

        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// CloseWindowを読んだときの挙動を継承して作る
    /// </summary>
    protected virtual void OnCloseWindow() { }
    #endregion



    #region AndroidのBackボタンを押した時の挙動

    /// <summary>
    /// AndroidのBackボタンを押したか
    /// </summary>
    /// <returns></returns>
    protected bool IsPushingAndroidBackButton() {
        if (!Input.GetKeyUp(KeyCode.Escape)) {
            return false;
        }
        // Priority layering: a Normal window ignores the back key while a System or Communication
        // pop-up exists, and a System window ignores it while a Communication pop-up exists. Only
        // the highest layer present reacts.
        if (Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Normal) {
            if(DRPopUpUIManager.Inst.IsCreatedSystemPopUp() || DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp()) {
                return false;
            }

        }
        if (Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System) {
            if (DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp()) {
                return false;
            }
        }
        if (IsBackButtonPush) {
            return false;
        }
        IsBackButtonPush = true;
        return true;
    }
    #endregion


    #region ポップアップウィンドウの黒背景色を変更する

    /// <summary>
    /// ポップアップウィンドウの黒背景色を変更する
    /// </summary>
    /// <param name="transform"></param>
    protected void BackgroundColorToBlack(Transform transform) {
        // Depth-first over every descendant. Only sprites on objects named BaseBackground or
        // Background that use the Cmn_PopUpWin_Base sprite are changed, and their alpha is kept.
        foreach (Transform child in transform) {

            if (child.name == "BaseBackground" || child.name == "Background") {
                UISprite sprite = child.GetComponent<UISprite>();

                if (sprite != null) {
                    if (sprite.spriteName == "Cmn_PopUpWin_Base") {
                        Color c = sprite.color;
                        c.r = 0;
                        c.g = 0;
                        c.b = 0;
                        sprite.color = c;

                    }
                }
            }


            BackgroundColorToBlack(child.transform);

        }
    }
    #endregion
}
