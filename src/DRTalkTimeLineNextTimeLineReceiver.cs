/*
 * Forwards an OnNextTimeLine message to the controller's NextTimeLine.
 */
using UnityEngine;

public class DRTalkTimeLineNextTimeLineReceiver : MonoBehaviour {

    [SerializeField] DRTalkSystemController refController;

    void OnNextTimeLine() {
        refController.NextTimeLine();
    }
}
