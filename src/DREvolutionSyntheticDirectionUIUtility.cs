/*
 * Holds two static camera references. The getters return the properties unchanged, and both stay
 * null until something assigns them.
 */
using UnityEngine;

/// <summary>
/// 進化合成演出シーンで共有するカメラの参照。演出シーンの開始時に設定され、演出中のカメラアニメーションが参照する
/// </summary>
public class DREvolutionSyntheticDirectionUIUtility {

    public static GameObject Demo2DCamera { get; set; }
    public static GameObject Demo3DCamera { get; set; }

    public static GameObject GetDemo2DCamera() {
        return Demo2DCamera;
    }

    public static GameObject GetDemo3DCamera() {
        return Demo3DCamera;
    }
}
