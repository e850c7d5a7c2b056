/*
 * Keeps a shadow object on the ground below a target bone and shrinks it as the bone rises. Start
 * caches the transforms, builds a uniform size vector from UnitSize and records the starting
 * height. LateUpdate runs after animation has moved the bone, places the shadow at the bone's x
 * and z, and rescales it. SetShadowPosition moves it back to the recorded height.
 */
using UnityEngine;

public class DRShadow : MonoBehaviour
{
    /// <summary>
    /// 繰り返し関数名
    /// </summary>
    private const string REPEAT_FUNCTION = "UpdateTransform";

    /// <summary>
    /// 影の最大の高さ
    /// </summary>
    private const float MAX_HEIGHT = 20.0f;

    /// <summary>
    /// スケールのレート(5%)
    /// </summary>
    private const float SCALE_RATE = 0.05f;

    /// <summary>
    /// ターゲットボーンオブジェクト
    /// </summary>
    public GameObject TargetBone;

    /// <summary>
    /// サイズ
    /// </summary>
    public float UnitSize
    {
        get;
        set;
    }

    /// <summary>
    /// デフォルト位置
    /// </summary>
    public float DefaultPosY
    {
        get;
        private set;
    }

    /// <summary>
    /// 飛行・落下しているかどうか
    /// </summary>
    public bool IsFalling
    {
        get;
        set;
    }

    #region private

    /// <summary>
    /// 自分のTransform
    /// </summary>
    private Transform _transform;

    /// <summary>
    /// ターゲットボーンのTransform
    /// </summary>
    private Transform _tartgetBoneTransform;

    /// <summary>
    /// ユニットのサイズベクトル
    /// </summary>
    private Vector3 _unitSizeVec;

    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        this._transform = this.gameObject.transform;
        // TargetBone is read here without a null check, so it must be assigned before Start.
        this._tartgetBoneTransform = this.TargetBone.transform;
        // UnitSize is read only here, so it must be set before Start; later changes have no effect
        // on the scale.
        this._unitSizeVec = new Vector3(this.UnitSize, this.UnitSize, this.UnitSize);

        this.DefaultPosY = this.transform.position.y;
    }
    
    /// <summary>
    /// 更新
    /// </summary>
    private void LateUpdate()
    {
        if (null == TargetBone)
            return;

        this.UpdatePosition();
        this.UpdateScale();
    }

    /// <summary>
    /// 座標の更新
    /// </summary>
    private void UpdatePosition()
    {
        // ターゲットボーンの真下（高さ0）に置き、ローカルの高さも0にする
        this._transform.position = new Vector3(this._tartgetBoneTransform.position.x, 0.0f, this._tartgetBoneTransform.position.z);
        var localPos = this._transform.localPosition;
        localPos.y = 0.0f;
        // The local assignment runs last, so under a parent that has been moved it is the local
        // height of 0 that remains.
        this._transform.localPosition = localPos;
    }
                
    /// <summary>
    /// スケールの更新
    /// </summary>
    private void UpdateScale()
    {
        // Uses the bone's world height while falling or flying, and its local height otherwise.
        float scaledHeight = SCALE_RATE * (this.IsFalling ? this._tartgetBoneTransform.position.y : this._tartgetBoneTransform.localPosition.y);
        // Subtracts 5% of the height from 0.5, and the clamp keeps the factor from going below 0.
        // Example: height 4 gives 0.2, so the scale is UnitSize × 0.3; any height of 10 or more
        // gives 0. A negative height makes the factor larger than 0.5.
        this._transform.localScale = this._unitSizeVec * (0.5f - (0.5f < scaledHeight ? 0.5f : scaledHeight));
    }

    /// <summary>
    /// 影の位置を再セット
    /// </summary>
    /// <param name="pos">位置</param>
    public void SetShadowPosition(Vector3 pos)
    {
        // Only x and z come from the argument; y is always the height recorded in Start.
        pos.y = this.DefaultPosY;
        this.transform.position = pos;
    }
}
