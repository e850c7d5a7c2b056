/*
 * Declares the state and kind enums for shots. Each starts at 0, and the five Always/Finished
 * enums each make Always their default value. ShotStateType lists six steps with Finished last at
 * 5, and BoomerangShotStateType runs Idle, outward, turn and homeward as 0 to 3.
 */
using UnityEngine;

/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // ブーメランショットの状態
    public enum BoomerangShotStateType
    {
        Idle = 0,
        GoOutward,
        Turn,
        GoHomeward,
    }

    // バレットタイムの状態
    public enum BulletTimeStateType
    {
        Always = 0,
        Finished,
    }

    // チャージショットの状態
    public enum ShotChargeStateType
    {
        Always = 0,
        Finished,
    }

    // ショット制御の種類
    public enum ShotCtrlType
    {
        None = 0,
        PlayerShotCtrl,
        EnemyShotCtrl,
        OptionShotCtrl,
    }

    // フィールドショットの状態
    public enum ShotFieldStateType
    {
        Always = 0,
        Finished,
    }

    // オプションショットの状態
    public enum ShotOptionStateType
    {
        Always = 0,
        Finished,
    }

    // ショットの状態
    public enum ShotStateType
    {
        FirstShotTiming = 0,
        ShotForetasteTime,
        RapidFire,
        ShotInterval,
        WaitToShoot,
        Finished,
    }

    // タップショットの状態
    public enum ShotTapStateType
    {
        Always = 0,
        Finished,
    }

    // ショットタイマーの種類
    public enum ShotTimerType
    {
        Type1 = 0,
        Type2,
    }
}
