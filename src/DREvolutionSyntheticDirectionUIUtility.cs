using UnityEngine;

/// <summary>
/// 進化合成演出シーンで共有するカメラの参照。演出シーンの開始時に設定され、演出中のカメラアニメーションが参照する
/// </summary>
public class DREvolutionSyntheticDirectionUIUtility {

    public static GameObject Demo2DCamera { get; set; }
    public static GameObject Demo3DCamera { get; set; }

    public static void SetDemo2DCamera(GameObject demo2DCamera) {
        Demo2DCamera = demo2DCamera;
    }
    public static GameObject GetDemo2DCamera() {
        return Demo2DCamera;
    }

    public static void SetDemo3DCamera(GameObject demo3DCamera) {
        Demo3DCamera = demo3DCamera;
    }
    public static GameObject GetDemo3DCamera() {
        return Demo3DCamera;
    }
}
