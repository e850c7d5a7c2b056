using UnityEngine;

using GooglePlayGames;

/// <summary>
/// GPGSのユーティリティ
/// </summary>
public class DRGpgsUtility : MonoBehaviour
{
    /// <summary>
    /// サインイン管理 モデル
    /// </summary>
    public DRGpgsModel RefGpgsModel;

    // 共有インスタンス
    public static DRGpgsUtility Inst { get; protected set; }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// 初期化遅延
    /// </summary>
    void Start()
    {
        // Inst is set in Start, not Awake, so other components' Awake code sees Inst as null.
        Inst = this;
    }

    /// <summary>
    /// 実績解除
    /// </summary>
    public void UnlockAchievement(DRConstant.GpgsAchievementId achievementId)
    {
        // Needs RefGpgsModel assigned in the inspector; this class holds no sign-in logic of its
        // own.
        RefGpgsModel.callBackUnlockAchievement(achievementId);
    }

    public void ShowSigninButton()
    {
        RefGpgsModel.callBackShowSigninButton();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
