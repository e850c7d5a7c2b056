/*
 * Switches the unit detail screen between three tabs: personal passive skill, support skill and
 * equipment. Each public entry point first sets the shot scroll clip range on RefUnitDataDetail.
 * It then calls SettingTabButton with exactly one flag true, which runs SwitchTabButton once per
 * tab so the chosen tab is focused and the other two are reset to normal. Scene start selects the
 * personal skill tab. The height, label offset and color fields hold the two looks each tab
 * toggles between.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット詳細のタブ切り替えを管理するクラス
/// </summary>
public class DRUnitDetailTabManager : MonoBehaviour
{
    /// <summary>ユニット詳細</summary>
    public DRUnitDataDetail             RefUnitDataDetail;
    /// <summary>固有パッシブスキルのタブデータ</summary>
    public DetailTabData                RefPersonalSkillData;
    /// <summary>サポートスキルのタブデータ</summary>
    public DetailTabData                RefSupportSkillData;
    /// <summary>装備品のタブデータ</summary>
    public DetailTabData                RefEquipmentData;

    /// <summary>フォーカスされたタブの高さ</summary>
    private float                       FocusTabHeight = 46f;
    /// <summary>通常時のタブの高さ</summary>
    private float                       NormalTabHeight = 35f;
    /// <summary>フォーカスされたタブのラベル座標</summary>
    private float                       FocusTabLabelHeight = 18f;
    /// <summary>通常時のタブのラベル座標</summary>
    private float                       NormalTabLabelHeight = 13f;
    /// <summary>フォーカスされたタブのラベルのエフェクトカラー</summary>
    private Color                       FocusTabLabelColor = new Color( 56f / 255f, 23f / 255f, 8f / 255f, 1f );
    /// <summary>通常時のタブのラベルのエフェクトカラー</summary>
    private Color                       NormalTabLabelColor = new Color( 0f / 255f, 58f / 255f, 12f / 255f, 1f );


    /// <summary>
    /// タブの詳細
    /// </summary>
    [System.Serializable]
    public class DetailTabData
    {
        /// <summary>タブ背景スプライト</summary>
        public UISprite                 TabBackgroundSprite;
        /// <summary>タブ背景トランスフォーム</summary>
        public Transform                TabBackgroundTransform;
        /// <summary>タブのラベル</summary>
        public UILabel                  TabLabel;
        /// <summary>タブのラベルトランスフォーム</summary>
        public Transform                TabLabelTransform;
        /// <summary>詳細</summary>
        public List<GameObject>         DetailObjList = new List<GameObject>();
        /// <summary>タブに表示する変わり種のオブジェクト</summary>
        public List<GameObject>         TabOtherObjectList = new List<GameObject>();
    }


    /// <summary>
    /// シーン初期化
    /// </summary>
    public void OnStartScene()
    {
        // Scene start uses the same clip range and tab as a click on the personal skill tab, so
        // the screen opens on that tab.
        RefUnitDataDetail.SwitchShotScrollClipRange( DRUnitDataDetail.ShotScrollType.Normal, false );
        SettingTabButton( true, false, false );
    }


    /// <summary>
    /// 固有パッシブスキルのタブのボタンを押した時のイベント
    /// </summary>
    public void OnPersonalSkillTabButtonClick()
    {
        RefUnitDataDetail.SwitchShotScrollClipRange( DRUnitDataDetail.ShotScrollType.Normal, false );
        SettingTabButton( true, false, false );
    }


    /// <summary>
    /// サポートスキルのタブのボタンを押した時のイベント
    /// </summary>
    public void OnSupportSkillTabButtonClick()
    {
        // The support and equipment tabs both use the Long clip range and differ only in the
        // second argument passed here.
        RefUnitDataDetail.SwitchShotScrollClipRange( DRUnitDataDetail.ShotScrollType.Long, false );
        SettingTabButton( false, true, false );
    }


    /// <summary>
    /// 装備品のタブのボタンを押した時のイベント
    /// </summary>
    public void OnEquipmentTabButtonClick()
    {
        RefUnitDataDetail.SwitchShotScrollClipRange( DRUnitDataDetail.ShotScrollType.Long, true );

        SettingTabButton( false, false, true );
    }


    /// <summary>
    /// タブのボタンのセッティング
    /// </summary>
    /// <param name="isPersonalSkillTab">固有パッシブスキルのタブに切り替えたか</param>
    /// <param name="isSupportSkillTab">サポートスキルタブに切り替えたか</param>
    /// <param name="isEquipmentTab">装備品のタブに切り替えたか</param>
    private void SettingTabButton( bool isPersonalSkillTab, bool isSupportSkillTab, bool isEquipmentTab )
    {
        // All three tabs are updated on every call, so the tab that was focused before is put back
        // to the normal look and its detail objects are hidden.
        SwitchTabButton( RefPersonalSkillData, isPersonalSkillTab );
        SwitchTabButton( RefSupportSkillData, isSupportSkillTab );
        SwitchTabButton( RefEquipmentData, isEquipmentTab );
    }


    /// <summary>
    /// タブのボタンの切り替え
    /// </summary>
    /// <param name="tabData">切り替えるタブのデータ</param>
    /// <param name="isFocus">フォーカス中か</param>
    private void SwitchTabButton( DetailTabData tabData, bool isFocus )
    {
        // 詳細を表示する
        for ( int i = 0; i < tabData.DetailObjList.Count; i++ )
        {
            // Detail objects are shown only for the focused tab; an empty list just skips this
            // step.
            tabData.DetailObjList[i].SetActive( isFocus );
        }

        // タブの背景を切り替え
        tabData.TabBackgroundSprite.spriteName = isFocus ? "Other_CreditTab02" : "Other_CreditTab01";

        // Heights are kept as floats but the sprite takes an int, so RoundToInt is applied below:
        // 46 when focused, 35 otherwise.
        float tabHeight = isFocus ? FocusTabHeight : NormalTabHeight;

        // タブの高さを切り替え
        tabData.TabBackgroundSprite.height = Mathf.RoundToInt( tabHeight );

        // タブのラベルの名前の見た目を切り替え
        tabData.TabLabel.effectColor = isFocus ? FocusTabLabelColor : NormalTabLabelColor;

        // タブとタブのラベルの座標を変更
        float tabLabelHeight = isFocus ? FocusTabLabelHeight : NormalTabLabelHeight;
        // Only Y changes, while X and Z are copied from the current local position. Focused labels
        // sit at 18 and normal ones at 13, so the label rises 5 units along with the taller
        // background.
        tabData.TabLabelTransform.localPosition = new Vector3( tabData.TabLabelTransform.localPosition.x, tabLabelHeight, tabData.TabLabelTransform.localPosition.z );

        // その他のオブジェクトタブの座標を変更
        for ( int i = 0; i < tabData.TabOtherObjectList.Count; i++ )
        {
            // Extra tab objects get the same Y as the label, which keeps them aligned with it in
            // either state.
            tabData.TabOtherObjectList[i].transform.localPosition = new Vector3( tabData.TabOtherObjectList[i].transform.localPosition.x, tabLabelHeight, tabData.TabOtherObjectList[i].transform.localPosition.z );
        }
    }
}
