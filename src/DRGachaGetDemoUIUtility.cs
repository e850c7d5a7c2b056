/*
 * Static holder that shares the gacha demo's scene objects, result count and a few flags and
 * values across classes. DRGachaGetDemoUIManager.OnStartScene fills the camera and root slots
 * through the setters and sets GachaResultCount. Any class can then read them through the getters
 * or the public properties, which hold the same values. Because the values are static, they stay
 * in place after the scene ends until they are set again.
 */
using DRData;
using UnityEngine;

public class DRGachaGetDemoUIUtility {

    public static int DebugDirectionRank = 1;


    public static GameObject Demo2DCamera { get; set; }
    public static GameObject Demo3DCamera { get; set; }
    public static GameObject Demo2DDefault { get; set; }
    public static GameObject Demo2DMiddle { get; set; }
    public static GameObject Demo3DDefault { get; set; }

    /// <summary>
    /// Written by DRGachaGetDemoUIManager.OnStartScene from the unit or equipment result list. A
    /// value of 1 or less sends ChangeNextScene down the single-result path.
    /// </summary>
    public static int GachaResultCount;

    public static bool DebugDirectionCheck;
    public static bool DebugShowDetailCheck;

    public static bool Debug10ResultsCheck;
    public static int DebugDirectionSelectRoute;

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

    public static void SetDemo2DDefault(GameObject demo2DDefault) {
        Demo2DDefault = demo2DDefault;
    }
    public static GameObject GetDemo2DDefault() {
        return Demo2DDefault;
    }

    public static void SetDemo2DMiddle(GameObject demo2DMiddle) {
        Demo2DMiddle = demo2DMiddle;
    }
    public static GameObject GetDemo2DMiddle() {
        return Demo2DMiddle;
    }

    public static void SetDemo3DDefault(GameObject demo3DDefault) {
        Demo3DDefault = demo3DDefault;
    }
    public static GameObject GetDemo3DDefault() {
        return Demo3DDefault;
    }

    public static readonly float WaitAfterChargeButtonReleaseTimer = 0.5f;

    public static readonly float WaitEnergyChargeFlashTimer = 0.9f;
}
