/*
 * Scrolls the three depth-stacked backgrounds in z along eased curves and wraps them so they
 * repeat endlessly. StartDeadLineMove starts a single sine ease-out slide forward, while
 * StartWaveClearMove runs a three-phase move backward: accelerate, cruise, decelerate. During that
 * move the enemy parent is shifted by the opposite amount each frame. Each frame the curve's new
 * value minus LastMove becomes the step, so the steps add up to exactly the phase distance. When
 * the move ends the component disables itself, and a wave move reports to DREnemyManager.
 */
using UnityEngine;

/// <summary>
/// デッドラインに存在するBGのスクロールをどうのこうの
/// </summary>
public class DRBackgroundMove : MonoBehaviour
{
    /// <summary>
    /// Curve parameter of the current phase, advanced by MoveSpeed per second.
    /// </summary>
    private float ActTime;
    /// <summary>
    /// Distance already applied in the current phase; each frame's step is the curve value minus
    /// this.
    /// </summary>
    private float LastMove;
    private float MoveSpeed;
    /// <summary>
    /// Distance covered by the current phase.
    /// </summary>
    private float SlideValue = 20f;

    private bool IsMove;
    private bool IsDeadLine;
    /// <summary>
    /// Wave move phase: 0 accelerate, 1 constant speed, 2 decelerate.
    /// </summary>
    private int State;

    /// <summary>
    /// 有効なオブジェクトの参照情報
    /// </summary>
    [SerializeField]
    private GameObject [] RefBgArray = new GameObject[3];

    /// <summary>
    /// 各背景のTransform
    /// </summary>
    private Transform[] BgTrans = new Transform[3];

    /// <summary>
    /// 更新処理
    /// </summary>
    /// <remarks>
    /// 動かなかったら止める
    /// </remarks>
    private void Update()
    {
        // スライド要素が無いので回収
        if (IsMove == false)
        {
            // Update only runs while the component is enabled; neither start method changes
            // enabled.
            return;
        }

        // 所属に応じて変更
        if (IsDeadLine)
        {
            MoveDeadline();
        }
        else
        {
            MoveNextWave();
            CheckMoveEnd();
        }
    }

    /// <summary>
    /// サイン波で動かすもの
    /// デッドラインをスライドさせるメソッドでUpdateから呼ばれることを想定
    /// </summary>
    private void MoveDeadline()
    {
        ActTime += (MoveSpeed * Time.deltaTime);
        if (ActTime >= (Mathf.PI / 2.0f))
        {
            // Clamping to π/2 makes the last step land exactly on SlideValue, e.g. with MoveSpeed
            // 3 the slide ends after about 0.52 s.
            ActTime = (Mathf.PI / 2.0f);
            IsMove = false;
        }

        float Move = (Mathf.Sin(ActTime) * SlideValue) - LastMove;
        LastMove += Move;

        BgLoop(Vector3.forward * Move);

        // 途中で停止処理が行われた場合、ここで止める
        if (IsMove == false)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// 次のWaveに向かう際の動き
    /// </summary>
    private void MoveNextWave()
    {
        float Move = 0;

        switch (State)
        {
            case 0:
                Move = MoveAccel();
                break;
            case 1:
                Move = MoveMaxSpeed();
                break;
            case 2:
                Move = MoveDecel();
                break;
        }

        BgLoop(Vector3.back * Move);
        // The enemy parent moves by the opposite sign so enemies stay fixed relative to the
        // scrolling ground.
        DREnemyManager.Inst.EnemyParentMove(-Move);
    }

    /// <summary>
    /// (- cos x + 1) in [0, 1]
    /// </summary>
    private float MoveAccel()
    {
        float Move = 0;

        ActTime += MoveSpeed * Time.deltaTime;

        if (ActTime >= (Mathf.PI / 2.0f))
        {
            ActTime = (Mathf.PI / 2.0f);
            // With SlideValue 7.5 and MoveSpeed 2 this phase covers 7.5 units in about 0.79 s;
            // speed at its end is 7.5·sin(π/2)·2 = 15 units/s.
            Move = (-Mathf.Cos(ActTime) + 1.0f) * SlideValue - LastMove;
            LastMove += Move;

            SlideValue = 11.25f;
            // Cruise phase: 11.25 units at 15 units/s (MoveSpeed 1.333), matching the speed the
            // acceleration ended with.
            MoveSpeed = 15.0f / SlideValue;
            LastMove = 0f;
            ActTime = 0f;
            ++State;
        }
        else
        {
            Move = (-Mathf.Cos(ActTime) + 1.0f) * SlideValue - LastMove;
            LastMove += Move;
        }

        return Move;
    }

    /// <summary>
    /// x
    /// </summary>
    private float MoveMaxSpeed()
    {
        float Move = 0;
        ActTime += (MoveSpeed * Time.deltaTime);
        if (ActTime >= 1.0f)
        {
            ActTime = 1.0f;
            Move = (ActTime * SlideValue) - LastMove;
            LastMove += Move;

            SlideValue = 7.5f;
            // Deceleration starts at 7.5·cos(0)·2 = 15 units/s, so speed stays continuous across
            // all three phases, which total 26.25 units.
            MoveSpeed = (15.0f / SlideValue);
            LastMove = 0f;
            ActTime = 0f;

            ++State;
        }
        else
        {
            // 11.25 equals SlideValue while this phase runs.
            Move = (ActTime * 11.25f) - LastMove;
            LastMove += Move;
        }

        return Move;
    }

    /// <summary>
    /// sin x in [0, 1]
    /// </summary>
    private float MoveDecel()
    {
        float Move = 0;
        ActTime += MoveSpeed * Time.deltaTime;
        if (ActTime >= (Mathf.PI / 2.0f))
        {
            ActTime = (Mathf.PI / 2.0f);
            Move = (Mathf.Sin(ActTime) * SlideValue) - LastMove;
            LastMove += Move;
            LastMove = 0.0f;
            ActTime = 0.0f;
            // Ends the move; CheckMoveEnd sees IsMove false in the same Update and finishes the
            // wave.
            IsMove = false;
        }
        else
        {
            Move = (Mathf.Sin(ActTime) * SlideValue) - LastMove;
            LastMove += Move;
        }
        return Move;
    }

    /// <summary>
    /// 共通のBGのずらし処理
    /// </summary>
    /// <param name="addVec">現在のウェーブに当てはめる</param>
    private void BgLoop(Vector3 addVec)
    {
        // BGの移動処理
        BgTrans[0].localPosition += addVec;
        BgTrans[1].localPosition += addVec;
        BgTrans[2].localPosition += addVec;

        // BGの入れ替え処理
        if (BgTrans[0].localPosition.z < -60f)
        {
            Vector3 ZPos = BgTrans[0].localPosition;
            ZPos.z += 90f;
            BgTrans[0].localPosition = ZPos;
        }
        else if (BgTrans[0].localPosition.z > 60f)
        {
            Vector3 ZPos = BgTrans[0].localPosition;
            ZPos.z -= 90f;
            BgTrans[0].localPosition = ZPos;
        }

        if (BgTrans[1].localPosition.z < -60f)
        {
            Vector3 ZPos = BgTrans[1].localPosition;
            ZPos.z += 90f;
            BgTrans[1].localPosition = ZPos;
        }
        else if (BgTrans[1].localPosition.z > 60f)
        {
            Vector3 ZPos = BgTrans[1].localPosition;
            ZPos.z -= 90f;
            BgTrans[1].localPosition = ZPos;
        }

        if (BgTrans[2].localPosition.z < -60f)
        {
            Vector3 ZPos = BgTrans[2].localPosition;
            ZPos.z += 90f;
            BgTrans[2].localPosition = ZPos;
        }
        else if (BgTrans[2].localPosition.z > 60f)
        {
            Vector3 ZPos = BgTrans[2].localPosition;
            ZPos.z -= 90f;
            BgTrans[2].localPosition = ZPos;
        }
    }

    /// <summary>
    /// Wave移動が終了したかのチェック
    /// </summary>
    private void CheckMoveEnd()
    {
        // ボスチェック
        bool bBossWave = DRPhaseManager.Inst.NowWaveData.IsBossWave();

        if (bBossWave)
        {
            // 一部挙動がおかしいので修正。
            DREnemyManager.Inst.MoveEventWaveEnemies();

            // 背景の移動が終わるのを待ったうえで、描画移動
            if (IsMove == false)
            {
                DREnemyManager.Inst.NewWaveMoveEndBoss();
                this.enabled = false;
            }
        }
        else
        {
            // いつもの処理
            if (IsMove == false)
            {
                DREnemyManager.Inst.NewWaveMoveEnd();
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// 最前面にある背景の設定
    /// </summary>
    /// <param name="bg">背景</param>
    public void SetFrontBg(GameObject bg)
    {
        RefBgArray[0] = bg;
        // The transform is cached as well, since BgLoop and GetBgObjTransform work only on
        // BgTrans.
        BgTrans[0] = bg.transform;
    }

    /// <summary>
    /// デッドライン位置にある背景の設定
    /// </summary>
    /// <param name="bg">背景</param>
    public void SetCenterBg(GameObject bg)
    {
        RefBgArray[1] = bg;
        BgTrans[1] = bg.transform;
    }

    /// <summary>
    /// 最背面にある背景の設定
    /// </summary>
    /// <param name="bg">背景</param>
    public void SetBackBg(GameObject bg)
    {
        RefBgArray[2] = bg;
        BgTrans[2] = bg.transform;
    }

    /// <summary>
    /// Wave移動開始（デッドラインの初期位置へ移動）
    /// </summary>
    /// <param name="slideValue">スライドさせる移動範囲</param>
    public void StartDeadLineMove( float slideValue)
    {
        IsDeadLine = true;
        IsMove = true;
        LastMove = 0f;
        ActTime = 0f;
        SlideValue = slideValue;
        // MoveSpeed 3 with the π/2 clamp ends the slide after about 0.52 s.
        MoveSpeed = 3f;
    }

    /// <summary>
    /// Wave開始（Wave移動→本編開始）
    /// </summary>
    public void StartWaveClearMove()
    {
        IsDeadLine = false;
        IsMove = true;
        LastMove = 0f;
        ActTime = 0f;
        SlideValue = 7.5f;
        MoveSpeed = 15.0f / SlideValue;
        // Same starting values as the acceleration phase expects: 7.5 units at MoveSpeed 2.
        State = 0;
    }

    /// <summary>
    /// デッドライン位置に一番近いBGのTransform参照が欲しければ
    /// </summary>
    public Transform GetBgObjTransform()
    {
        // Returns the layer with the greatest local z; if none exceeds -100, index 0 is returned.
        float Pos = -100;
        int Index = 0;

        for( int i = 0; i < BgTrans.Length; ++i)
        {
            if( Pos < BgTrans[i].localPosition.z)
            {
                Pos = BgTrans[i].localPosition.z;
                Index = i;
            }
        }

        return BgTrans[Index];
    }
}
