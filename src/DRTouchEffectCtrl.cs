/*
 * Spawns a tap effect for each short tap while enabled. The effect is parented under this object,
 * placed through RefCamera and given a DRAutoDestructComp with a one-second lifetime.
 */
using UnityEngine;

public class DRTouchEffectCtrl : MonoBehaviour {
    public Camera           RefCamera;
    public GameObject       RefPrefTapEffect;

    void OnEnable () {
        // Subscribing only between OnEnable and OnDisable keeps taps from reaching a disabled or
        // destroyed object.
        Gesture.onShortTapE += OnShortTap;
	}

    void OnDisable () {
        Gesture.onShortTapE -= OnShortTap;
	}

    void OnShortTap( Vector2 pos ) {
        var   tapEffect = DRUtility.Instantiate(RefPrefTapEffect, gameObject.transform);
        var   cameraToPoint = new Vector3(pos.x, pos.y, 0);
        cameraToPoint.z = cameraToPoint.y;
        var   toScreenPoint = RefCamera.ScreenToWorldPoint(cameraToPoint);
        var   tapRootTransform = tapEffect.transform;
        tapRootTransform.position = toScreenPoint;
        tapRootTransform.localPosition = new Vector3(tapRootTransform.localPosition.x, tapRootTransform.localPosition.y, 0);
        var   destructComp = tapEffect.AddComponent<DRAutoDestructComp>();
        destructComp.LifeTime = 1.0f;
        destructComp.IgnoreTimeScale = true;
    }
}
