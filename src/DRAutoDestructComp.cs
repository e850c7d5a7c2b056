using UnityEngine;

/// <summary>
/// 自身のオブジェクトを自動的に破壊する
/// </summary>
public class DRAutoDestructComp : MonoBehaviour
{
    /// <summary>
    /// 残り時間
    /// </summary>
    public float InstpectorLifeTime;

    /// <summary>
    /// タイムスケールを無視して時間を取る
    /// </summary>
    public bool IgnoreTimeScale;

    /// <summary>
    /// DRTime.Group から timescale を取得して消去時間を計算する
    /// 入力をしないなら null
    /// </summary>
    public DRTime.Group? TimeGroup;

    /// <summary>
    /// 有効かどうか
    /// </summary>
    public bool CanDestruct
    {
        get;
        protected set;
    }

    /// <summary>
    /// 破壊までの時間
    /// </summary>
    public float LifeTime
    {
        get
        {
            return this.InstpectorLifeTime;
        }
        set
        {
            this.InstpectorLifeTime = value;
            if (!this.CanDestruct)
                this.CanDestruct = 0.0f < this.InstpectorLifeTime;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected void Start()
    {
        this.CanDestruct = 0.0f < this.LifeTime;
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected void Update()
    {
        if (!this.CanDestruct)
            return;

        // ゲーム内停止時間の計算
        if (this.IgnoreTimeScale && 0f == Time.timeScale)
            this.LifeTime -= Time.fixedDeltaTime;
        else
            this.LifeTime -= this.TimeGroup == null ? Time.deltaTime : DRTime.deltaTime[(int)this.TimeGroup.Value];

        if (0.0f > this.LifeTime)
            Destroy(this.gameObject);
    }
}
