using UnityEngine;

/// <summary>
/// 「続ける」系ﾎﾟｯﾌﾟｱｯﾌﾟの基底ｸﾗｽ
/// </summary>
public abstract class DRUIPopUpContinueBase : DRPopUpWindowBase
{
    #region Variables
    /// <summary>
    /// ﾀﾞｲｱﾛｸﾞ
    /// </summary>
    protected DRUIContinuePopUpManager Owner;
    /// <summary>
    /// はいにﾀｯﾁされた時のｽﾃｰﾀｽ
    /// </summary>
    protected DRUIContinuePopUpManager.EState StateYes;
    /// <summary>
    /// いいえにﾀｯﾁされた時のステータス
    /// </summary>
    protected DRUIContinuePopUpManager.EState StateNo;

    /// <summary>
    /// ﾎﾟｯﾌﾟｱｯﾌﾟの設定を作成して返す。
    /// </summary>
    /// <returns></returns>
    protected abstract DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj);

    /// <summary>
    /// 「はい」「いいえ」がｸﾘｯｸされた時に反応するﾌﾗｸﾞ
    /// ﾌｪｲﾄﾞするまでの間 true
    /// </summary>
    protected bool Clickable = true;
    #endregion Variables

    #region Functions
    /// <summary>
    /// 初期化
    /// ｲﾝｽﾀﾝｽ化した直後に行う
    /// </summary>
    /// <param name="owner">ﾀﾞｲｱﾛｸﾞ</param>
    /// <param name="settings">ﾎﾟｯﾌﾟｱｯﾌﾟの設定</param>
    void Init(DRUIContinuePopUpManager owner, DRCommonPopUpUIBase.Settings settings)
    {
        Owner = owner;
        Settings = settings;
    }

    /// <summary>
    /// ﾎﾟｯﾌﾟｱｯﾌﾟがｸﾘｯｸされた時のｲﾍﾞﾝﾄ処理
    /// </summary>
    /// <param name="nextState">次に処理するｽﾃｰﾀｽ</param>
    void OnClick(DRUIContinuePopUpManager.EState nextState)
    {
        // Clickable is cleared on the first valid click so a double tap cannot send two states or
        // close twice. None is ignored, which keeps a popup with a None choice open.
        if (Clickable && nextState != DRUIContinuePopUpManager.EState.None)
        {
            Clickable = false;
            Owner.OnClick(nextState);

            // 終わったから閉じる
            DRPopUpUtility.Close(Settings);
        }
    }

    /// <summary>
    /// ﾎﾟｯﾌﾟｱｯﾌﾟの設定を作成して返す。
    /// </summary>
    /// <param name="ctrl">ﾀﾞｲｱﾛｸﾞ</param>
    /// <param name="prefab">ﾎﾟｯﾌﾟｱｯﾌﾟのﾌﾟﾚﾌｧﾌﾞ</param>
    /// <returns></returns>
    static public DRCommonPopUpUIBase.Settings GetPopUpSettings(DRUIContinuePopUpManager ctrl, GameObject prefab)
    {
        // Returns null when the prefab has no DRUIPopUpContinueBase; the created object is then
        // left behind.
        GameObject popUpObj = DRUtility.Instantiate(prefab, null);

        DRUIPopUpContinueBase popup = popUpObj.GetComponent<DRUIPopUpContinueBase>();
        if (popup == null)
        {
            return null;
        }

        // UI用構造体を作成
        DRCommonPopUpUIBase.Settings s = popup.GetOriginalPopUpSettings(popUpObj);
        popup.Init(ctrl, s);

        // Escで処理を抜けられたときのﾒｿｯﾄﾞを設定
        s.OnCloseDelegate = ctrl.OnCloseDelegate;
        return s;
    }

    /// <summary>
    /// ｺﾝﾃｨﾆｭｰﾎﾟﾌﾟｱｯﾌﾟの「はい」がｸﾘｯｸされた時の処理
    /// </summary>
    public void OnClickButtonYes()
    {
        OnClick(StateYes);
    }

    /// <summary>
    /// ｺﾝﾃｨﾆｭｰﾎﾟﾌﾟｱｯﾌﾟの「いいえ」がｸﾘｯｸされた時の処理
    /// </summary>
    public void OnClickButtonNo()
    {
        OnClick(StateNo);
    }
    #endregion Functions
}
