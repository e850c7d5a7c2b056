/*
 * Holds the player side's element-counter shield countdown and its pooled on-screen icon. Start or
 * Resume set MaxTime and Time. Update then counts Time down by the PlayerUnit time group's delta,
 * redraws the icon fill as Time / MaxTime and calls Finish at zero. ShowIcon and HideIcon pair
 * each icon with Add and Remove calls on DRPlayerManager's ShieldSkillIconPositionManager.
 */
using UnityEngine;


/// <summary>
/// 属性反転アイコン管理
/// </summary>
public class DRPlayerSkillElementCounterShieldCtrl
{
    /// <summary>
    /// スキル発動時の音
    /// </summary>
    private const string AnimationSound = "SE_Btl_Shot_Hit_Resist";
    /// <summary>
    /// アイコンに使用するスプライトの名前
    /// </summary>
    private const string SpriteName = "Battle_Icon_Shield_Attribute_Counter";

    /// <summary>
    /// UI
    /// </summary>
    private DRRecycleShieldIcon Icon;

    /// <summary>
    /// 属性反転時間
    /// </summary>
    public float MaxTime { get; set; }
    /// <summary>
    /// 属性反転残り時間
    /// </summary>
    public float Time { get; set; }

    /// <summary>
    /// 属性反転アイコンのX座標
    /// </summary>
    public float IconPositionX
    {
        get
        {
            // Returns -10000 when no icon is shown.
            if (Icon == null) { return -10000f; }
            return Icon.MyTransform.localPosition.x;
        }
    }

    /// <summary>
    /// ジンマービート、❝ダメージを受けた時に怯みモーションを他モーションに割り込まず絶対に再生する❞処理の強制終了
    /// </summary>
    public bool IsDisableReact { get { return 0 < Time; } }

    /// <summary>
    /// 属性反転の終了
    /// </summary>
    public void Finish()
    {
        // Time is zeroed first so IsDisableReact turns false even when no icon exists.
        Time = 0;

        if (Icon != null)
        {
            DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);
            Icon.Despawn();
            Icon = null;
        }
    }

    /// <summary>
    /// 属性反転アイコンの表示開始
    /// </summary>
    /// <param name="resume"></param>
    public void ShowIcon(bool resume = false)
    {
        // アイコンを消してから表示する
        HideIcon();

        // 属性反転アイコンの取得
        Icon = DRObjectRecycleManager.Inst.GetElementCounterShieldIconObject();
        // 親
        Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
        // アイコンはゲームだけでなく汎用的に使うためにオブジェクトが持つアニメーションコンポーネントより優先度が高い
        Icon.Anim.IsNextUpdate = true;
        Icon.Anim.IsInPositionEnable = false;
        // 残り時間ゲージ
        Icon.MainSprite.fillAmount = 1.0f;
        // アニメーション開始
        Icon.Start();
        // スプライトの更新
        Icon.SetSpriteName(SpriteName);

        // Draws the fill from the current Time / MaxTime, so a resumed icon shows the remaining
        // fraction instead of the full gauge set above.
        UpdateIcon();
        // On a resume the caller registers the icon at a saved x, so adding here as well would
        // register it twice.
        if (!resume) { DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform); }
    }

    /// <summary>
    /// 属性反転アイコンの表示開始
    /// </summary>
    /// <param name="x"></param>
    public void ShowIcon(float x)
    {
        ShowIcon(true);
        // Registers the icon at an explicit x; this is the resume counterpart of the Add in
        // ShowIcon(bool).
        DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform, x);
    }

    /// <summary>
    /// 属性反転アイコンの表示終了
    /// </summary>
    public void HideIcon()
    {
        if (Icon == null) { return; }

        // Removal passes the icon's current local x to the position manager.
        DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);
        Icon.Despawn();
        Icon = null;
    }

    /// <summary>
    /// 属性反転アイコンのアニメーション開始
    /// </summary>
    public void AnimateIcon()
    {
        if (Icon == null) { return; }

        DRPlayerCtrl Ctrl = DRPlayerManager.Inst.ActivePlayerCtrl;
        // Nothing happens without an icon or an active player controller; the sound is played on
        // that controller's object.
        if (Ctrl == null) { return; }

        SysGame.Sound.PlaySE(AnimationSound, Ctrl.RefPlayerObj);
        Icon.Start();
    }

    /// <summary>
    /// 属性反転の再開
    /// </summary>
    /// <param name="maxTime"></param>
    /// <param name="time"></param>
    /// <param name="x"></param>
    public void Resume(float maxTime, float time, float x)
    {
        MaxTime = maxTime;
        Time = time;

        // With no time left the values are still restored but no icon appears, e.g. Resume(10, 0,
        // x) leaves IsDisableReact false.
        if (0 < time) { ShowIcon(x); }
    }

    /// <summary>
    /// 属性反転の開始
    /// </summary>
    /// <param name="time"></param>
    public void Start(float time)
    {
        MaxTime = time;
        Time = time;
        // Starting again during a running shield replaces the icon, since ShowIcon hides the old
        // one first, and refills the gauge.
        ShowIcon();
    }

    /// <summary>
    /// 属性反転の更新
    /// </summary>
    public void Update()
    {
        if (Time <= 0) { return; }


        // 時間を減らす
        float tick = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        // Clamped at 0, e.g. Time 0.01 with a 0.016 tick becomes 0 rather than negative.
        Time = Mathf.Max(0, Time - tick);

        // Animator等キッチリ更新したい場合があるので
        // 終了時にも必ず呼ぶ
        UpdateIcon();

        if (Time <= 0)
        {
            // Finish runs after UpdateIcon, so the gauge is drawn empty before the icon is
            // despawned.
            Finish();
        }
    }

    /// <summary>
    /// 属性反転アイコンの更新
    /// </summary>
    private void UpdateIcon()
    {
        // For example, MaxTime 10 and Time 2.5 give a fill of 0.25.
        Icon.MainSprite.fillAmount = Time / MaxTime;
    }
}
