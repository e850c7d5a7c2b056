/*
 * While enabled, turns off the UI listener exposed by DRUIAudioListenerCtrl, and turns it back on
 * when disabled, so only one listener stays active.
 */
using UnityEngine;

/// <summary>
/// 戦闘シーンのAudioListenerを管理する
/// 道中ではAudioListenerをbattle_cameraで管理する
/// このスクリプトをUIカメラにセットする
/// </summary>
public class DRBattleAudioListenerCtrl : MonoBehaviour {
    void OnEnable() {
        if (DRUIAudioListenerCtrl.Instance != null) {
            // AudioListenerData is assigned only in that controller's Start, so an enable that
            // runs earlier finds null and changes nothing.
            var listener = DRUIAudioListenerCtrl.Instance.AudioListenerData;
            if (listener != null) {
                listener.enabled = false;
            }
        }
    }

    void OnDisable() {
        if (DRUIAudioListenerCtrl.Instance != null) {
            var listener = DRUIAudioListenerCtrl.Instance.AudioListenerData;
            if (listener != null) {
                listener.enabled = true;
            }
        }
    }
}
