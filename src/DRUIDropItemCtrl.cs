/*
 * Base behaviour for drop icons that fly to a target in the battle UI. Init sets the owner, the
 * start position, a 0.5 s wait and the step length. Update runs the subclass's WaitAction until
 * the wait runs out, then MoveAction, and stops once within one step of the target. OnFinish is
 * the arrival hook for subclasses. Child Animations pause whenever the scaled time step is zero.
 */
using UnityEngine;

public abstract class DRUIDropItemCtrl : MonoBehaviour
{

    //デバック用UI値(SpritePathをさしてください)
    public static int DebugDropUnitIconRarity = -1;

    public Transform RefEffectPosition = null;

    protected float Accele = 1.0f;

    //GameObject
    protected GameObject Owner;
    //被ってしまったときのために、ターゲットの座標を保持
    protected Vector3 GetUnitTarget2DPos;
    /// <summary>
    /// ユニット出現時のエフェクトの時間
    /// </summary>
    protected float WaitTime;
    //終わりの制御
    protected bool IsEnd;
    //アニメーションを配列で管理
    protected Animation[] AnimArray;

    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
        if (IsEnd) return;

        //どこかに引っかかるとこのGameObjectは無くなるはずなので、念のための処理
        //ユニットの挙動が終了してなくても、終わりに達したならよしとする
        if (Vector3.Distance(GetUnitTarget2DPos, gameObject.transform.localPosition) <= Accele)
        {
            OnFinish(null);
            IsEnd = true;
            return;
        }

        // The step combines the Other group's time scale, the fixed time step and Unity's time
        // scale; a zero from any of them freezes both the movement and the animations.
        float _deltaTime = DRTime.GetTimeScale(DRTime.Group.Other) * Time.fixedDeltaTime * Time.timeScale;
        if (_deltaTime > 0)
        {
            if (WaitTime > 0)
            {
                WaitTime -= _deltaTime;
                WaitAction();
            }
            else
            {
                MoveAction();
            }
        }
        UpdateAnimSpd(_deltaTime);

    }

    protected abstract void WaitAction();
    protected abstract void MoveAction();

    //トゥイーン終了後にコールバックが付与される
    protected virtual void OnFinish(UITweener t)
    {
    }

    /// <summary>
    /// 初期化をする処理
    /// </summary>
    /// <param name="owner">ownerのゲームオブジェクトのポインタ(コールバックに使用する)</param>
    /// <param name="startPos">初期値</param>
    public void Init(GameObject owner, Vector3 startPos)
    {
        IsEnd = false;
        WaitTime = 0.5f;
        Owner = owner;
        gameObject.transform.localPosition = startPos;
        //子供からAnimationを探す
        AnimArray = gameObject.GetComponentsInChildren<Animation>();
        //ターゲットの座標を獲得
        Transform _Trans = DRBattleUtility.Inst.RefUnitDropTargetObj.transform;
        // The target is the drop target's local position plus its parent's local position.
        GetUnitTarget2DPos = _Trans.localPosition + _Trans.parent.transform.localPosition;//相対座標

        // The step is the start distance divided by 11, so moving takes about 11 updates; e.g. 220
        // units away gives a step of 20.
        Accele = (GetUnitTarget2DPos - gameObject.transform.localPosition).magnitude / 22.0f * 2.0f;

    }

    protected void UpdateAnimSpd(float deltaTime)
    {
        if (AnimArray == null)
        {
            return;
        }

        foreach (Animation animation in AnimArray)
        {
            if (animation == null || animation.clip == null)
            {
                continue;
            }

            string clipName = animation.clip.name;
            if (animation[clipName] != null)
            {
                // Each clip runs at normal speed while time advances and stops at zero.
                animation[clipName].speed = deltaTime > 0 ? 1 : 0;
            }
        }
    }



    /// <summary>
    /// [デバッグ用]ドロップユニットを強制的にドロップさせる
    /// true = ON, false = OFF
    /// </summary>
    public static bool IsForcedDropUnit = false;
    public static bool IsForcedDropEquipItem = false;
    public static bool IsForcedDropDopedUnit = false;
}
