using UnityEngine;

using DRData;

#region Quest Resume DataType
/// <summary>
/// Slow模式在Resume时保存的數值
/// </summary>
public class SlowPlayerResumeData
{
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="maxTime">設定的最大時間</param>
    /// <param name="remainingTime">剩餘時間</param>
    /// <param name="rate">比例尺</param>
    public SlowPlayerResumeData(float maxTime, float remainingTime, float iconPositionX, float rate)
    {
        MaxTime = maxTime;
        RemainingTime = remainingTime;
        IconPositionX = iconPositionX;
        Rate = rate;
    }

    /// <summary>
    /// 設定的最大時間
    /// </summary>
    public float MaxTime { get; private set; }

    /// <summary>
    /// 剩餘時間
    /// </summary>
    public float RemainingTime { get; private set; }

    /// <summary>
    /// 圖示的X軸偏移位置手動保存下來
    /// </summary>
    public float IconPositionX { get; private set; }

    /// <summary>
    /// 比例尺
    /// </summary>
    public float Rate { get; private set; }
}

/// <summary>
/// Resume state for the shortened shot-change timer. It has the same shape as SlowPlayerResumeData,
/// but with ShotTime in place of Rate.
/// </summary>
public class DecreaseShotChangeTimeResumeData
{
    public DecreaseShotChangeTimeResumeData(float maxTime, float remainingTime, float iconPositionX, float shotTime)
    {
        MaxTime = maxTime;
        RemainingTime = remainingTime;
        IconPositionX = iconPositionX;
        // The value used as the shot-change time while this effect is active, kept so it can be
        // restored on resume.
        ShotTime = shotTime;
    }

    /// <summary>
    /// 設定的最大時間
    /// </summary>
    public float MaxTime { get; private set; }

    /// <summary>
    /// 剩餘時間
    /// </summary>
    public float RemainingTime { get; private set; }

    /// <summary>
    /// 圖示的X軸偏移位置手動保存下來
    /// </summary>
    public float IconPositionX { get; private set; }

    /// <summary>
    /// 換砲時間
    /// </summary>
    public float ShotTime { get; private set; }
}
#endregion
