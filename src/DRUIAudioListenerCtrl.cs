/*
 * Registers itself as the static Instance in Awake, then in Start fetches and enables the
 * AudioListener on its GameObject for DRBattleAudioListenerCtrl to toggle.
 */
using UnityEngine;

public class DRUIAudioListenerCtrl : MonoBehaviour {

    public AudioListener AudioListenerData { get; private set; }

    public static DRUIAudioListenerCtrl Instance { get; private set; }

    void Awake() {
        Instance = this;
    }

    void Start() {
        AudioListenerData = gameObject.GetComponent<AudioListener>();
        if (AudioListenerData != null) {
            AudioListenerData.enabled = true;
        }
    }

    void Update () {
    }

    void OnEnable () {
    }
}
