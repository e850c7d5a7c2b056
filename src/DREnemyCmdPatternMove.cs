/*
 * Moves one enemy along a wave route: an entry (rise from below, drop from above, or none), then a
 * repeating pattern chosen by Data.MoveType, plus an escape once past EscapePosZ and a timed z
 * slide started by SetDeadlineMove. Update is the hub: it clears the attack and kill flags when
 * their animations stop, runs any deadline slide before the pause checks, then advances MovedTime
 * and runs the entry, the escape, the pattern step or the current move function. Pattern methods
 * only start a move function through InitMoveFunc, and finite moves reset MoveFuncType to None
 * when done, handing control back to the pattern. Data must be set by SetRouteMove before the
 * pattern step runs.
 */
using System;
using UnityEngine;

public class DREnemyCmdPatternMove : DREnemyCmdBase
{
    /// <summary> 出現ポジションのZ座標 </summary>
    public const float InPosZ = 15.0f;
    /// <summary> 敵キャラの外部退場位置のZ座標 </summary>
    public const float EscapePosZ = 15.0f;
    /// <summary> 最上段と最下段のX座標 </summary>
    private const float SideX = 5.0f;

    /// <summary> 移動出現タイプ </summary>
    public enum EnemyAppearType
    {
        None,   // 指定なし
        Magic,  // 浮遊オブジェクト
        Fall,   // 空中から落下
        Skip,   // 移動なし、その場から出現
    }

    /// <summary> 移動タイプ </summary>
    public enum PatternMoveFuncType
    {
        None,           // 即終了
        MoveTo,         // 指定の位置へ移動
        MoveStraight,   // 直進移動
        MoveLeft,       // 水平左進行
        MoveRight,      // 水平右進行
        MoveKamikaze,   // カミカゼ（プレイヤーの真下へ向かってくる）
        MoveAvoid,      // 回避運動
    }

    /// <summary>
    /// Pattern selected by Data.MoveType: Update casts the integer to this enum, and a value
    /// outside Type00 to Type05 falls to the default case, so no move starts.
    /// </summary>
    public enum PatternMoveType
    {
        Type00,
        Type01,
        Type02,
        Type03,
        Type04,
        Type05,
    }

    /// <summary> 移動パターンデータ </summary>
    public DRData.DRDataWaveEnemyPopPoint Data { get; protected set; }
    /// <summary> 現在の状態 </summary>
    public int MoveState { get; protected set; }
    /// <summary> 移動タイプ </summary>
    public PatternMoveFuncType MoveFuncType { get; protected set; }
    /// <summary> 移動時間 </summary>
    public float MoveTime { get; protected set; }
    /// <summary> 移動時間(経過) </summary>
    public float MovedTime { get; protected set; }
    /// <summary> 速度 </summary>
    public float Speed { get; protected set; }
    /// <summary> 攻撃 </summary>
    public bool IsAttack { get; protected set; }
    /// <summary> やられたとき </summary>
    public bool IsPlayerKill { get; protected set; }
    /// <summary> バレットタイムの影響を受けるか（速度変化） </summary>
    public bool IsAffectedByBulletTime { get; protected set; }

    /// <summary> 開始位置 </summary>
    [System.NonSerialized]
    public Vector3 From = Vector3.zero;
    /// <summary> 移動先 </summary>
    [System.NonSerialized]
    public Vector3 To = Vector3.zero;
    // 開始と着地をきちんとさせる為に使う… pointX,pointZと別で指定する事は出来なくしたが…

    /// <summary> 出現時の移動タイプ </summary>
    private EnemyAppearType AppearType = EnemyAppearType.None;
    // 移動パターン開始時のアニメーションタイプ
    private DRConstant.AnimType AnimType = DRConstant.AnimType.Run;
    // 現在のアニメーションタイプ
    private DRConstant.AnimType NowAnimType = DRConstant.AnimType.Run;

    /// <summary>
    /// Phase of the deadline slide in radians, advanced by MoveDeadline from 0 up to
    /// DRConstant.Rad90.
    /// </summary>
    private float ActTime = 0.0f;
    /// <summary>
    /// Z distance of the deadline slide, and also the z offset added to the spawn point in
    /// StartMoveAppear.
    /// </summary>
    private float SlideValue = 0.0f;
    /// <summary>
    /// Part of SlideValue already applied in the current deadline slide, so each frame moves only
    /// the difference.
    /// </summary>
    private float LastMove = 0.0f;

    /// <summary>
    /// True from the start of a Fall entry until landing; LateUpdate syncs the shadow only while it
    /// is set.
    /// </summary>
    private bool IsFalling = false;
    /// <summary>
    /// Set by SetDeadlineMove; while true, Update runs only MoveDeadline and skips all other
    /// movement.
    /// </summary>
    private bool IsDeadline = false;

    /// <summary>
    /// 0 while the wave can move, 1 after CheckAnimation has switched to Natual because movement
    /// halted.
    /// </summary>
    private int AnimState = 0;

    private float NoneActionTime = 0.0f;


    /// <summary>
    /// Reads and writes the local position, so route coordinates, SideX and the z thresholds are
    /// all in the parent's space.
    /// </summary>
    public Vector3 EnemyPosition
    {
        get
        {
            return EnemyTrans.localPosition;
        }
        protected set
        {
            EnemyTrans.localPosition = value;
        }
    }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
    }

    protected override void Update()
    {
        base.Update();

        CheckAnimation();

        // Both flags are polled before any early return, so they clear as soon as no animation is
        // playing, even while the battle is paused.
        if (IsAttack == true)
        {
            if (EnemyCtrl != null &&
                EnemyCtrl.AnimCtrl.IsPlayingAnim() == false)
                IsAttack = false;
        }

        if (IsPlayerKill == true)
        {
            if (EnemyCtrl != null &&
                EnemyCtrl.AnimCtrl.IsPlayingAnim() == false)
                IsPlayerKill = false;
        }

        // The slide runs ahead of the phase and pause checks and uses Time.deltaTime, so it
        // completes even while enemy time is stopped.
        if (IsDeadline == true)
        {
            MoveDeadline();
            return;
        }

        if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ||
            DRPlayerManager.Inst.PauseActiveTime == true ||
            EnemyManager.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None)
        {
            return;
        }

        // MovedTime grows before dispatch; a move started this frame resets it to 0 in
        // InitMoveFunc, so that move takes its first step on the next frame.
        MovedTime += GetMoveDeltaTime();

        // The entry blocks escape and routing until it finishes; a Skip value reaches the default
        // case and is cleared on the first active frame.
        if (AppearType != EnemyAppearType.None)
        {
            switch (AppearType)
            {
                case EnemyAppearType.Magic:
                    AppearTypeMagic();
                    break;

                case EnemyAppearType.Fall:
                    AppearTypeFall();
                    break;

                default:
                    AppearType = EnemyAppearType.None;
                    break;
            }

            return;
        }

        if (true == CheckEscape())
        {
            StartEscape();
        }
        else
        {
            // With no move function running, the pattern method starts the next one, which
            // executes from the following frame; Type00 starts nothing, so that enemy stays in
            // place.
            if (MoveFuncType == PatternMoveFuncType.None)
            {
                switch ((PatternMoveType)Data.MoveType)
                {
                    case PatternMoveType.Type00:
                        MoveType00();
                        break;

                    case PatternMoveType.Type01:
                        MoveType01();
                        break;

                    case PatternMoveType.Type02:
                        MoveType02();
                        break;

                    case PatternMoveType.Type03:
                        MoveType03();
                        break;

                    case PatternMoveType.Type04:
                        MoveType04();
                        break;

                    case PatternMoveType.Type05:
                        MoveType05();
                        break;

                    default:
                        break;
                }
            }
            else
            {
                switch (MoveFuncType)
                {
                    case PatternMoveFuncType.MoveTo:
                        MoveTo();
                        break;

                    case PatternMoveFuncType.MoveStraight:
                        MoveStraight();
                        break;

                    case PatternMoveFuncType.MoveLeft:
                        MoveLeft();
                        break;

                    case PatternMoveFuncType.MoveRight:
                        MoveRight();
                        break;

                    case PatternMoveFuncType.MoveKamikaze:
                        MoveKamikaze();
                        break;

                    case PatternMoveFuncType.MoveAvoid:
                        MoveAvoid();
                        break;

                    // An unknown MoveFuncType, for example one cast from resume data, is reset so
                    // the pattern takes over again.
                    default:
                        MoveFuncType = PatternMoveFuncType.None;
                        break;
                }
            }
        }
    }

    protected override void LateUpdate()
    {
        // 落下中の場合は影を更新する
        if (IsFalling == false)
            return;

        // Runs after Update has moved the enemy, so the shadow follows this frame's final world
        // position.
        EnemyCtrl.ShadowSyncPosition.SetShadowPosition(EnemyTrans.position);
    }

    public void SetRouteMove(DRData.DRDataWaveEnemyPopPoint data, EnemyAppearType appearType, bool isDeadline, float slideValue
                           , DRConstant.AnimType animType = DRConstant.AnimType.Run)
    {
        Data = data;
        // Speed is the length of the (SpeedX, SpeedY) vector, e.g. 3 and 4 give 5; CalcSpeed later
        // trims it per axis.
        Speed = Mathf.Sqrt(Mathf.Pow(data.SpeedX, 2.0f) + Mathf.Pow(data.SpeedY, 2.0f));
        AppearType = appearType;
        AnimType = animType;

        // The enemy shows Natual during the entry; the requested AnimType plays only once the
        // entry ends, or at once for Skip.
        EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
        NowAnimType = DRConstant.AnimType.Natual;

        // Set before StartMoveAppear, which reads SlideValue for the spawn position.
        SlideValue = slideValue;

        // 出現開始
        StartMoveAppear();

        // Resets CheckAnimation's state machine, so a later wave halt switches to Natual again.
        AnimState = 0;
    }

    /// <summary>
    /// 掻い摘んだレジューム用
    /// </summary>
    /// <param name="data"></param>
    public void ResumeRouteMove(DRPopEnemyResumeData.DRPopEnemyUnitResumeData data)
    {
        // Restores the pattern step and the interpolation in progress, so a MoveTo continues from
        // MovedTime/MoveTime instead of restarting.
        MoveState   = data.MoveState;
        MoveFuncType = (DREnemyCmdPatternMove.PatternMoveFuncType)data.MoveFuncType;

        From = new Vector3(data.FromX, data.FromY, data.FromZ);
        To = new Vector3(data.ToX, data.ToY, data.ToZ);

        MoveTime    = data.MoveTime;
        MovedTime   = data.MovedTime;

        // Assumes EnemyCtrl is a DRPopEnemyCtrl; the as cast gives null otherwise and the next
        // line throws. The height is forced to 0.
        DRPopEnemyCtrl popCtrl = EnemyCtrl as DRPopEnemyCtrl;
        EnemyPosition = new Vector3(popCtrl.ResumeData.PosX, 0, popCtrl.ResumeData.PosZ);
    }

    public void SetAttack()
    {
        // Uses the high-priority play; IsAttack stays set until Update sees that no animation is
        // playing.
        EnemyCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillActionAttack, false);
        IsAttack = true;
    }

    public void SetDeadlineMove(float slideValue)
    {
        // Replaced before the slide starts, so the distance moved is this call's value.
        SlideValue = slideValue;

        // Resetting ActTime and LastMove restarts the sine easing from zero, even if an earlier
        // slide was still running.
        ActTime = 0;
        LastMove = 0;
        IsDeadline = true;

        // A kill animation in progress is cut short and replaced by the looping Natual one,
        // keeping NowAnimType in step.
        if (IsPlayerKill == true)
        {
            IsPlayerKill = false;
            EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
            NowAnimType = DRConstant.AnimType.Natual;
        }
    }

    public void SetPlayerKill()
    {
        // Random.Range with int bounds excludes the upper bound, so the value cast to AnimType is
        // 38 or 39.
        int rand = UnityEngine.Random.Range(38, 40);
        EnemyCtrl.AnimCtrl.PlayAnim((DRConstant.AnimType)rand, true);
        NowAnimType = DRConstant.AnimType.Natual; // 終わったら通常に戻る…

        // ランダムでアニメーションスピードをずらす(サボり対策)
        EnemyCtrl.AnimCtrl.StartDelayAnimSpeed(UnityEngine.Random.Range(0.0f, 2.0f));

        // Cleared by Update when the animation stops; CheckAnimation then replays the Natual value
        // stored in NowAnimType.
        IsPlayerKill = true;
    }

    public static Vector3 GetFromPosition(DRData.DRDataWaveEnemyPopPoint PopPoint)
    {
        // The data's PointY becomes the z coordinate, and the height is always 0.
        return new Vector3(PopPoint.PointX, 0, PopPoint.PointY);
    }

    public static EnemyAppearType GetEnemyAppearType(DRData.DRDataEnemyUnit unit)
    {
        // The six listed classes drop in from above; every other class uses the Magic rise.
        switch (unit.Class)
        {
            case DRData.EClass.Knight:
            case DRData.EClass.Samurai:
            case DRData.EClass.Ninja:
            case DRData.EClass.Beast:
            case DRData.EClass.Dragon:
            case DRData.EClass.Angel:
                return EnemyAppearType.Fall;

            default:
                break;
        }

        return EnemyAppearType.Magic;
    }

    private void InitMoveFunc(PatternMoveFuncType funcType)
    {
        // Used by open-ended moves, which read their speed from Data each frame instead of
        // interpolating From and To.
        InitMoveFunc(funcType, Vector3.zero, Vector3.zero, 0.0f);
    }

    private void InitMoveFunc(PatternMoveFuncType funcType, Vector3 from, Vector3 to, float time)
    {
        MoveFuncType = funcType;
        From = from;
        To = to;

        MoveTime = time;
        // MovedTime is shared with the entry timers and MoveTo, so each new move restarts it.
        MovedTime = 0;
    }

    private void StartMoveTo(Vector3 from, Vector3 to)
    {
        // Duration is distance divided by the axis-limited speed for the direction; with SpeedX 3
        // and SpeedY 4, 1 unit straight back (−90°) takes 0.25 s.
        float rate  = CalcSpeed(CalcAngle(from, to));
        float time  = Vector3.Distance(from, to) / rate;

        InitMoveFunc(PatternMoveFuncType.MoveTo, from, to, time);
    }

    private void StartMoveTo(Vector3 from, float radian, float distance)
    {
        Vector3 to = from;

        float x = distance * Mathf.Cos(radian);
        float z = distance * Mathf.Sin(radian);

        to.x += x;
        to.z += z;

        // Past an edge, Lerp shortens the path to the fraction where x reaches ±SideX, keeping the
        // direction. From x 2 at −165° over 30, x ≈ −28.98 and the fraction is (−5−2)/−28.98 ≈
        // 0.24, so the move stops at x −5 with z about 1.9 lower. Vector3.Lerp clamps the fraction
        // to 0..1, so a start already past the edge gives a zero-length move.
        if (SideX < to.x)
        {
            // 画面外の時
            to = Vector3.Lerp(from, to, 1.0f * (SideX - from.x) / x);
        }
        else
            if (to.x < -SideX)
            {
                // 画面外の時
                to = Vector3.Lerp(from, to, 1.0f * (-SideX - from.x) / x);
            }

        float rate  = CalcSpeed(CalcAngle(from, to));
        float time  = Vector3.Distance(from, to) / rate;

        InitMoveFunc(PatternMoveFuncType.MoveTo, from, to, time);
    }

    /// <summary>
    /// 規定速度内に収まるようディグリーで指定された方向への速度を計算して返す
    /// </summary>
    /// <param name="degree"></param>
    /// <returns></returns>
    private float CalcSpeed(float degree)
    {
        // Splits Speed into x and z parts, then scales the vector down wherever a part exceeds
        // that axis limit, checking z after x. With SpeedX 3 and SpeedY 4 (Speed 5): 0° gives 3,
        // 90° gives 4, and 45° gives 3.54 per axis, scaled to (3, 3), so about 4.24.
        float radian = degree * Mathf.Deg2Rad;

        float spX = Speed * Mathf.Cos(radian);
        float spZ = Speed * Mathf.Sin(radian);

        if (spX < -Data.SpeedX)
        {
            // 左に規定以上動き過ぎ
            spZ = spZ * -Data.SpeedX / spX;
            spX = -Data.SpeedX;
        }
        else
            if (Data.SpeedX < spX)
            {
                // 右に規定以上動き過ぎ
                spZ = spZ * Data.SpeedX / spX;
                spX = Data.SpeedX;
            }

        if (spZ < -Data.SpeedY)
        {
            // 下（背面）に規定以上動き過ぎ
            spX = spX * -Data.SpeedY / spZ;
            spZ = -Data.SpeedY;
        }
        else
            if (Data.SpeedY < spZ)
            {
                // 手前に規定以上動き過ぎ
                spX = spX * Data.SpeedY / spZ;
                spZ = Data.SpeedY;
            }

        return Mathf.Sqrt(Mathf.Pow(spX, 2.0f) + Mathf.Pow(spZ, 2.0f));
    }

    private float CalcAngle(Vector3 from, Vector3 to)
    {
        // Atan2 of the z and x differences, so 0° points to +x and 90° to +z, the degree form
        // CalcSpeed expects.
        float radian = Mathf.Atan2(to.z - from.z, to.x - from.x);
        return radian * Mathf.Rad2Deg;
    }

    protected void MoveTo()
    {
        // Linear over MoveTime; reaching t 1 snaps to To and clears the function, so the pattern
        // picks its next step on the next frame.
        float t = MovedTime / MoveTime;

        if (1.0f <= t)
        {
            t = 1.0f;
            MoveFuncType = PatternMoveFuncType.None;
        }

        EnemyPosition = Vector3.Lerp(From, To, t);
    }

    private void StartMoveStraight()
    {
        InitMoveFunc(PatternMoveFuncType.MoveStraight);
    }

    protected void MoveStraight()
    {
        // Moves toward −z at SpeedY units per second; this method never clears MoveFuncType, so
        // the pattern is not called again.
        float deltaTime = Data.SpeedY * GetMoveDeltaTime();

        Vector3 to = EnemyPosition;
        to += Vector3.back * deltaTime;

        EnemyPosition = to;
    }

    private void StartMoveLeft()
    {
        InitMoveFunc(PatternMoveFuncType.MoveLeft);
    }

    protected void MoveLeft()
    {
        float deltaTime = Data.SpeedX * GetMoveDeltaTime();

        Vector3 to = EnemyPosition;
        to += Vector3.left * deltaTime;
        // Runs at SpeedX until the left edge, clamps there and ends, which lets MoveType04 go on
        // to its next step.
        if (to.x <= -SideX)
        {
            to.x = -SideX;
            MoveFuncType = PatternMoveFuncType.None;
        }

        EnemyPosition = to;
    }

    private void StartMoveRight()
    {
        InitMoveFunc(PatternMoveFuncType.MoveRight);
    }

    protected void MoveRight()
    {
        float deltaTime = Data.SpeedX * GetMoveDeltaTime();

        Vector3 to = EnemyPosition;
        to += Vector3.right * deltaTime;
        // Mirror of MoveLeft: it ends once x reaches +SideX.
        if (SideX <= to.x)
        {
            to.x = SideX;
            MoveFuncType = PatternMoveFuncType.None;
        }

        EnemyPosition = to;
    }

    private void StartMoveKamikaze()
    {
        InitMoveFunc(PatternMoveFuncType.MoveKamikaze);
    }

    protected void MoveKamikaze()
    {
        // Always advances toward −z at SpeedY and steers x toward the active player's x at SpeedX,
        // snapping to it rather than overshooting; with no active player it moves only in z. It
        // never ends by itself.
        float deltaTimeX = Data.SpeedX * GetMoveDeltaTime();
        float deltaTimeZ = Data.SpeedY * GetMoveDeltaTime();

        Vector3 to = EnemyPosition;
        to += Vector3.back * deltaTimeZ;

        if (DRPlayerManager.Inst.ActivePlayerCtrl != null)
        {
            float playerPointX = DRPlayerManager.Inst.ActivePlayerCtrl.MyTransform.localPosition.x;

            if (playerPointX < to.x)
            {
                to += Vector3.left * deltaTimeX;
                if (to.x < playerPointX)
                    to.x = playerPointX;
            }
            else
                if (to.x < playerPointX)
                {
                    to += Vector3.right * deltaTimeX;
                    if (playerPointX < to.x)
                        to.x = playerPointX;
                }
        }

        EnemyPosition = to;
    }

    private void StartMoveAvoid()
    {
        InitMoveFunc(PatternMoveFuncType.MoveAvoid);
    }

    protected void MoveAvoid()
    {
        // Moves toward −z while stepping x away from the player's x; when level with the player it
        // steps toward x 0. The x clamp to ±5 applies only when a player exists.
        float deltaTimeX = Data.SpeedX * GetMoveDeltaTime();
        float deltaTimeZ = Data.SpeedY * GetMoveDeltaTime();

        Vector3 to = EnemyPosition;
        to += Vector3.back * deltaTimeZ;

        if (DRPlayerManager.Inst.ActivePlayerCtrl != null)
        {
            float playerPointX = DRPlayerManager.Inst.ActivePlayerCtrl.MyTransform.localPosition.x;

            if (playerPointX < to.x)
            {
                to += Vector3.right * deltaTimeX;
            }
            else
                if (to.x < playerPointX)
                {
                    to += Vector3.left * deltaTimeX;
                }
                else
                    if (to.x < 0)
                    {
                        to += Vector3.right * deltaTimeX;
                    }
                    else
                    {
                        to += Vector3.left * deltaTimeX;
                    }

            if (to.x < -SideX)
                to.x = -5;
            else
                if (SideX < to.x)
                    to.x = 5;
        }

        EnemyPosition = to;
    }

    protected void MoveDeadline()
    {
        // ActTime grows by 3 per second, so the slide lasts π/2 ÷ 3 ≈ 0.52 s; the offset follows
        // sin(ActTime)·SlideValue, so with SlideValue 2 the enemy ends exactly 2 units toward +z.
        ActTime += 3.0f * Time.deltaTime;

        // Rad90 is pi/2. At the end From and To shift as well, so a MoveTo still under way
        // keeps its offset.
        if (DRConstant.Rad90 <= ActTime)
        {
            ActTime = DRConstant.Rad90;
            From.z += SlideValue;
            To.z += SlideValue;

            IsDeadline = false;
        }

        // Only the change since LastMove is applied; after the clamp sin is 1, so the last frame
        // lands exactly on SlideValue.
        float div = Mathf.Sin(ActTime) * SlideValue - LastMove;
        LastMove += div;
        EnemyPosition += Vector3.forward * div;
    }

    protected float GetMoveDeltaTime()
    {
        // Only enemies that have finished their entry are scaled by the bullet-time rate; entry
        // timing uses plain EnemyUnit time.
        if (IsAffectedByBulletTime == true)
        {
            return DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] * DREnemyManager.Inst.SpeedRateByBulletTime;
        }

        return DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
    }

    protected bool CheckEscape()
    {
        // Escape applies only while MoveState is non-negative and the local z has passed
        // EscapePosZ.
        if (MoveState >= 0)
        {
            float posZ = EnemyCtrl.MyTransform.localPosition.z;
            if (EscapePosZ < posZ)
            {
                return true;
            }
        }

        return false;
    }

    protected void StartEscape()
    {
        // Firing and skills stop and the command is popped; then the object is queued as battle
        // trash and removed from the wave's pop list.
        EnemyCtrl.StopFire();
        EnemyCtrl.SkillReset();
        EnemyCtrl.PopCmd();

        DRUtility.AddBattleTrash(EnemyCtrl.gameObject);

        // Wave情報から削除
        DREnemyManager.Inst.WaveInfo.RemovePopEnemy(EnemyCtrl);
    }

    //--------------------------------
    // Pattern Move 00 - 移動なし
    //--------------------------------
    protected void MoveType00()
    {
    }

    //--------------------------------
    // Pattern Move 01 - 直進移動
    //--------------------------------
    protected void MoveType01()
    {
        // Types 01 to 03 each start an open-ended move that never ends by itself, so each runs
        // only once.
        StartMoveStraight();
    }

    //--------------------------------
    // Pattern Move 02 - カミカゼ移動
    //--------------------------------
    protected void MoveType02()
    {
        StartMoveKamikaze();
    }

    //--------------------------------
    // Pattern Move 03 - 回避移動
    //--------------------------------
    protected void MoveType03()
    {
        StartMoveAvoid();
    }

    //--------------------------------
    // Pattern Move 04 - 左右移動
    //--------------------------------
    protected void MoveType04()
    {
        // Cycles through the left edge, 1 unit back, the right edge, then 1 unit back; each step
        // waits for the previous move to end, because Update calls this only while MoveFuncType is
        // None.
        switch (MoveState)
        {
            case 0:
                StartMoveLeft();
                ++MoveState;
                break;

            case 1:
                StartMoveTo(EnemyPosition, EnemyPosition + Vector3.back * 1.0f);
                ++MoveState;
                break;

            case 2:
                StartMoveRight();
                ++MoveState;
                break;

            case 3:
                StartMoveTo(EnemyPosition, EnemyPosition + Vector3.back * 1.0f);
                MoveState = 0;
                break;

            default:
                break;
        }
    }

    //--------------------------------
    // Pattern Move 05 - V字移動
    //--------------------------------
    protected void MoveType05()
    {
        // Alternates 30-unit legs at 15° toward −z, first toward −x and then toward +x;
        // StartMoveTo cuts each leg at the screen edge, giving a zig-zag.
        float degreeWork = 15.0f;
        float distanceWork = 30;

        switch (MoveState)
        {
            case 0:
                StartMoveTo(EnemyPosition, (-180 + degreeWork) * Mathf.Deg2Rad, distanceWork);
                ++MoveState;
                break;

            case 1:
                StartMoveTo(EnemyPosition, -degreeWork * Mathf.Deg2Rad, distanceWork);
                MoveState = 0;
                break;

            default:
                break;
        }
    }

    //--------------------------------
    // 出現処理
    //--------------------------------
    private void StartMoveAppear()
    {
        // Every type except Skip starts away from the spawn point with collision off and bullet
        // time ignored: Magic starts 1 unit below, any other type 10 units above.
        if (AppearType != EnemyAppearType.Skip)
        {
            if (AppearType == EnemyAppearType.Fall)
            {
                EnemyCtrl.ShadowSyncPosition.IsFalling = true;
                IsFalling = true;
            }

            // SetRouteMove sets SlideValue before this call.
            Vector3 pos = GetFromPosition(Data) + Vector3.forward * SlideValue;
            From = pos + ((AppearType == EnemyAppearType.Magic) ? Vector3.down * 1.0f : Vector3.up * 10.0f);
            To = pos;

            EnemyPosition = From;

            // Called after the jump to From, so the collision and last-position data start from
            // the new spot.
            InitializeCollisionPosition();

            EnemyCtrl.IsCollision = false;
            IsAffectedByBulletTime = false;
        }
        else
        {
            // Skip leaves the position unchanged and turns on the route animation, firing and
            // collision at once.
            EnemyCtrl.AnimCtrl.PlayAnim(AnimType, true);
            NowAnimType = AnimType;
            EnemyCtrl.Fire();

            EnemyCtrl.IsCollision = true;
            IsAffectedByBulletTime = true;

            InitializeCollisionPosition();
        }
    }

    protected void AppearTypeMagic()
    {
        // Rises linearly over 1 second of MovedTime; at the end the route animation starts, firing
        // begins, and collision and bullet time apply.
        float t = MovedTime / 1.0f;

        if (1.0f <= t)
        {
            t = 1.0f;
            AppearType = EnemyAppearType.None;

            EnemyCtrl.AnimCtrl.PlayAnim(AnimType, true);
            NowAnimType = AnimType;
            EnemyCtrl.Fire();

            EnemyCtrl.IsCollision = true;
            IsAffectedByBulletTime = true;
        }

        EnemyPosition = Vector3.Lerp(From, To, t);
    }

    protected void AppearTypeFall()
    {
        // Drops over 0.5 s because t is MovedTime × 2; at 0.25 s the enemy is halfway, 5 units
        // above the target.
        float t = MovedTime * 2.0f;

        if (1.0f <= t)
        {
            t = 1.0f;
            AppearType = EnemyAppearType.None;

            EnemyCtrl.AnimCtrl.PlayAnim(AnimType, true);
            NowAnimType = AnimType;

            // On landing, a smoke effect spawns at the enemy under the shot-effect parent, runs on
            // EnemyUnit time, plays the fall sound and is destroyed after 2 seconds.
            GameObject landingSmokeEffect = DRUtility.Instantiate(EnemyManager.EnemyPopManager.ReffLandingSmokeEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
            if (landingSmokeEffect != null)
            {
                landingSmokeEffect.transform.position = EnemyTrans.position;
                var scopedLandingSmokeEffect = landingSmokeEffect.AddComponent<DRTimeControlledEffect>();
                scopedLandingSmokeEffect.TimeGroup = DRTime.Group.EnemyUnit;
                SysGame.Sound.PlaySE("SE_Btl_Servant_Fall", landingSmokeEffect);

                UnityEngine.Object.Destroy(landingSmokeEffect, 2.0f);
            }

            // Clearing both flags stops LateUpdate's shadow sync and the shadow's falling mode.
            EnemyCtrl.ShadowSyncPosition.IsFalling = false;
            IsFalling = false;
            EnemyCtrl.Fire();

            EnemyCtrl.IsCollision = true;
            IsAffectedByBulletTime = true;
        }

        EnemyPosition = Vector3.Lerp(From, To, t);
    }

    protected void CheckAnimation()
    {
        // Two-state switch: it plays Natual once when wave movement halts and replays NowAnimType
        // once it resumes, so each change triggers a single PlayAnim.
        switch (AnimState)
        {
            case 0:
                // コマンドが動作中か
                if (EnemyManager.WaveMoveCtrl.IsCanActiveMove == false)
                {
                    EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, false);
                    AnimState = 1;
                }
                break;

            case 1:
                if (EnemyManager.WaveMoveCtrl.IsCanActiveMove == true)
                {
                    EnemyCtrl.AnimCtrl.PlayAnim(NowAnimType, false);
                    AnimState = 0;
                }
                break;
        }
    }

    protected void InitializeCollisionPosition()
    {
        // Both calls follow a direct move of the enemy, so collision and last-position data match
        // the new spot.
        EnemyCtrl.SetCollisionPosition();
        EnemyCtrl.UpdateLastPosition();
    }
}
