/*
 * Holds battle penalty state for six player slots: a penalty icon per slot taken from a recycle
 * pool, the enemy that used the penalty, the active penalty skill data, per-slot target flags and
 * one venom effect object. Removing an icon happens in two stages. Destroy starts its out
 * animation and the wrapper joins EndPenaltyIconList, which LateUpdate polls each frame until
 * EndCheck reports the animation finished and despawns the icon. AllReset, also run from
 * OnFinishScene, despawns live and queued icons at once, clears the penalty state and destroys the
 * venom object. Awake must run first, since it allocates PenaltyTarget and sets Inst.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

/// <summary>
/// プレイヤーのペナルティ管理クラス
/// </summary>
public class DRPlayerPenaltyManager : MonoBehaviour
{
    #region 定数
    //! パーティゲージ間隔
    private const float PlayerIconSlideValue = 106f;
    #endregion

    #region SerializeField
    // 毒のエフェクトオブジェクト
    [SerializeField]
    private GameObject RefPenaltyVenomPf;
    #endregion

    #region メンバ変数
    /// <summary>
    /// プレイヤーのペナルティアイコン情報配列
    /// </summary>
    private DRPenaltyIconCtrl[] PlayerPenaltyIcon = new DRPenaltyIconCtrl[6];

    /// <summary>
    /// ペナルティーアイコンの終了処理待ちリスト
    /// </summary>
    private List<DRPenaltyIconCtrl> EndPenaltyIconList = new List<DRPenaltyIconCtrl>();
    #endregion

    #region プロパティ
    /// <summary>
    /// Assigned in Awake to the most recently awakened instance and not cleared anywhere in this
    /// class.
    /// </summary>
    public static DRPlayerPenaltyManager Inst { get; private set; }

    /// <summary>
    /// ペナルティ発動キャラクター
    /// </summary>
    public DREnemyCtrlBase PenaltyUser { get; set; }

    /// <summary>
    /// 現在発動しているペナルティー(発動中)
    /// </summary>
    public DRData.DRDataEnemyPenaltySkill ActivePenalty { get; set; }

    /// <summary>
    /// ペナルティーの影響を受けるか
    /// </summary>
    public bool[] PenaltyTarget { get; set; }

    /// <summary>
    /// ペナルティー：毒のオブジェクト参照(発動中)
    /// </summary>
    public GameObject PenaltyVenomObj { get; private set; }
    #endregion

    #region メソッド
    void Awake()
    {
        Inst = this;

        PenaltyUser = null;
        ActivePenalty = null;
        // One flag per player slot, matching the six icon slots; AllReset clears these flags in
        // place and relies on this array already existing.
        PenaltyTarget = new bool[6];

        PenaltyVenomObj = null;
    }

    void Update()
    {

    }

    void LateUpdate()
    {
        // 解放処理待ちペナルティーアイコン
        if (EndPenaltyIconList.Count > 0)
        {
            // Count is read on every pass because entries are removed during the loop.
            for (int i = 0; i < EndPenaltyIconList.Count; ++i)
            {
                // EndCheck despawns the icon itself once its out animation has finished, so only
                // the wrapper is dropped here.
                if (EndPenaltyIconList[i].EndCheck() == true)
                {
                    // The post-decrement stops the element that shifts into index i from being
                    // skipped: with [A, B] and A finished at i = 0, i becomes -1, the loop raises
                    // it to 0, and B is checked in the same frame.
                    EndPenaltyIconList.RemoveAt(i--);
                }
            }
        }
    }

    void OnFinishScene()
    {
        AllReset();
    }

    /// <summary>
    /// プレイヤーのペナルティアイコンを作成
    /// </summary>
    /// <param name="playerIdx">プレイヤーインデックス</param>
    public void CreatePlayerPenaltyIcon(int playerIdx)
    {
        // playerIdx must be 0 to 5 or the array access throws. An icon already in the slot is not
        // despawned at once: it starts its out animation and moves to the end queue, so the old
        // and new icons can briefly show together.
        if (PlayerPenaltyIcon[playerIdx] != null)
        {
            PlayerPenaltyIcon[playerIdx].Destroy();
            EndPenaltyIconList.Add(PlayerPenaltyIcon[playerIdx]);
            PlayerPenaltyIcon[playerIdx] = null;
        }

        PlayerPenaltyIcon[playerIdx] = new DRPenaltyIconCtrl();
        // X advances 106 per slot from -295: slot 0 sits at -295, slot 2 at -83 and slot 5 at 235,
        // while Y and Z stay fixed.
        PlayerPenaltyIcon[playerIdx].Icon.MyTransform.localPosition = new Vector3(-295f + PlayerIconSlideValue * playerIdx, -470.0f, -150f);
    }

    /// <summary>
    /// プレイヤーのペナルティアイコン削除
    /// </summary>
    /// <param name="playerIdx">プレイヤーインデックス</param>
    public void DestroyPenaltyIcon(int playerIdx)
    {
        // Uses the same hand-off to the end queue as CreatePlayerPenaltyIcon; an empty slot is
        // left alone.
        if (PlayerPenaltyIcon[playerIdx] != null)
        {
            PlayerPenaltyIcon[playerIdx].Destroy();
            EndPenaltyIconList.Add(PlayerPenaltyIcon[playerIdx]);
            PlayerPenaltyIcon[playerIdx] = null;
        }
    }

    /// <summary>
    /// 毒のオブジェクトを生成します
    /// </summary>
    /// <param name="penaltySkill">ペナルティスキル</param>
    public void CreateVenomObject(DRData.DRDataEnemyPenaltySkill penaltySkill)
    {
        // Only one venom object is kept, so an existing one is destroyed before the new one is
        // made.
        if(PenaltyVenomObj != null)
        {
            GameObject.Destroy(PenaltyVenomObj);
            PenaltyVenomObj = null;
        }

        PenaltyVenomObj = DRUtility.Instantiate(RefPenaltyVenomPf, DRBattleUtility.Inst.RefSkill3DParentObj.transform);

        // Puts the new effect in the EnemyShot time group through an added DRTimeControlledEffect.
        PenaltyVenomObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;

        // The prefab must carry DREnemySkillPenaltyVenomCtrl, which receives the penalty skill
        // data.
        DREnemySkillPenaltyVenomCtrl penaltyVenom = PenaltyVenomObj.GetComponent<DREnemySkillPenaltyVenomCtrl>();
        penaltyVenom.Initialize(penaltySkill);
    }
    /// <summary>
    /// 毒のオブジェクトを削除します
    /// </summary>
    public void DestroyVenomObject()
    {
        if (PenaltyVenomObj != null)
        {
            GameObject.Destroy(PenaltyVenomObj);
            PenaltyVenomObj = null;
        }
    }

    /// <summary>
    /// このスクリプトの全てのデータをリセットする
    /// </summary>
    public void AllReset()
    {
        for (int i = 0; i < PlayerPenaltyIcon.Length; ++i)
        {
            // Empty slots and wrappers whose Icon was already released are skipped.
            if (PlayerPenaltyIcon[i] == null)
                continue;
            if (PlayerPenaltyIcon[i].Icon == null)
                continue;

            // Despawn is called directly, so a reset skips the out animation that
            // DestroyPenaltyIcon plays.
            PlayerPenaltyIcon[i].Icon.Despawn();
            PlayerPenaltyIcon[i] = null;
        }

        // Queued icons are also despawned immediately instead of waiting for EndCheck, and Clear
        // then drops every entry.
        for (int i = 0; i < EndPenaltyIconList.Count; ++i)
        {
            if (EndPenaltyIconList[i] == null)
                continue;
            if (EndPenaltyIconList[i].Icon == null)
                continue;

            EndPenaltyIconList[i].Icon.Despawn();
            EndPenaltyIconList[i] = null;
        }
        EndPenaltyIconList.Clear();

        //オブジェクト
        PenaltyUser = null;
        ActivePenalty = null;
        for (int i = 0; i < PenaltyTarget.Length; i++)
        {
            PenaltyTarget[i] = false;
        }

        //エフェクト
        DestroyVenomObject();
    }
    #endregion

    #region　クラス定義
    /// <summary>
    /// ペナルティアイコン情報
    /// </summary>
    private class DRPenaltyIconCtrl
    {
        /// <summary>
        /// ペナルティアイコン
        /// </summary>
        public DRRecycleShieldIcon Icon { get; private set; }

        /// <summary>
        /// ペナルティアイコン情報
        /// </summary>
        public DRPenaltyIconCtrl()
        {
            // Takes a shield-icon object from the recycle pool and turns it into a penalty icon
            // under the player 2D skill parent, with a full fill and the Battle_Penalty sprite.
            // DRObjectRecycleManager.Inst and DRPlayerManager.Inst must already exist.
            Icon = DRObjectRecycleManager.Inst.GetShieldIconObject();
            Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
            Icon.Anim.IsNextUpdate = true;
            Icon.Anim.IsInPositionEnable = false;
            Icon.MainSprite.fillAmount = 1f;
            Icon.Start();
            Icon.SetSpriteName("Battle_Penalty");
        }

        /// <summary>
        /// ペナルティアイコン座標セット
        /// </summary>
        /// <param name="iconPos">座標</param>
        public void SetIconPosition(Vector3 iconPos)
        {
            // Does nothing once EndCheck has released the icon.
            if (Icon == null)
                return;

            Icon.MyTransform.localPosition = iconPos;
        }

        /// <summary>
        /// ペナルティアイコン終了チェック
        /// </summary>
        /// <returns>可否</returns>
        public bool EndCheck()
        {
            // Copies the main sprite's alpha onto the sub sprite on every poll, so both fade
            // together during the out animation.
            Color color = Icon.SubSprite.color;
            color.a = Icon.MainSprite.color.a;
            Icon.SubSprite.color = color;

            // When the animation has ended, the icon goes back to the pool and Icon becomes null.
            // Callers must stop polling after a true result, which LateUpdate does by removing the
            // wrapper.
            bool ret = Icon.Anim.IsEnd;
            if (ret == true)
            {
                Icon.Despawn();
                Icon = null;
            }
            return ret;
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void Destroy()
        {
            // Moves the icon to the 2DMiddle layer and starts its Out animation; the despawn
            // happens later in EndCheck. Icon must still be set when this is called.
            Icon.Obj.layer = LayerMask.NameToLayer("2DMiddle");
            Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
        }
    }
    #endregion
}
