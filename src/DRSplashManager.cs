/*
 * Runs the splash sequence and starts the login request at the same time. Each splash shows for 60
 * Update frames. The fade object then fades in, the current splash is swapped for the next, the
 * fade object fades out, and the new splash's collider is turned back on. After the last splash,
 * the title scene is pushed once login has succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;

public class DRSplashManager : MonoBehaviour {

    public GameObject RefSplashFadeObj;
    public List<GameObject> RefSplashObjList = new List<GameObject>();

    /// <summary>
    /// Index of the splash currently shown; it only advances during a fade.
    /// </summary>
    private int NowSplash;
    /// <summary>
    /// Counts Update frames while no fade is running.
    /// </summary>
    private int WaitCount;
    /// <summary>
    /// True from the start of a fade until the next splash is shown again, and Update ignores
    /// frames during that time.
    /// </summary>
    private bool IsChangeFade;
    private bool IsFinishedConnection;

    void Start () {
        NowSplash = 0;
        RefSplashObjList[NowSplash].SetActive(true);
        RefSplashObjList[NowSplash].collider2D.enabled = true;
        DRPostLoginNetworkCtrl netWorkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostLogin, false) as DRPostLoginNetworkCtrl;
        DRNetworkEventDefault callback = new DRNetworkEventDefault();
        callback.OnSuccess = OnFinishConnection;
        netWorkCtrl.Init(true, callback);
    }

    void Update () {
        // スプラッシュ切り替え中は処理しない
        if (IsChangeFade == true)
        {
            return;
        }
        // The pre-increment makes the branch run on the 60th frame. Once login is done, the
        // counter moves on to 61 and this branch does not run again, so the scene is pushed only
        // once.
        if(++WaitCount == 60)
        {
            // A fade is started only while a later splash exists, so ChangeSplashFadeIn never
            // steps past the last index.
            if (NowSplash < RefSplashObjList.Count - 1)
            {
                OnNextSplash();
            }
            else
            {
                // If login has not finished yet, the counter is held back so this branch runs
                // again on the next frame until login finishes.
                OnNextScene();
                if (!IsFinishedConnection)
                {
                    --WaitCount;
                }
            }
        }
	}

    private void OnFinishConnection()
    {
        IsFinishedConnection = true;
    }

    public void OnNextSplash()
    {
        ChangeSplashFadeOut();
    }

    public void OnNextScene()
    {
        if (!IsFinishedConnection)
        {
            return;
        }

        DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade);
    }

    private void ChangeSplashFadeOut()
    {
        IsChangeFade = true;
        // The splash's collider is turned off for the whole fade and turned back on in
        // EnableSplashCollision.
        RefSplashObjList[NowSplash].collider2D.enabled = false;

        var tweener = RefSplashFadeObj.GetComponent<TweenAlpha>();
        tweener.eventReceiver = this.gameObject;
        tweener.callWhenFinished = "";
        tweener.from = 0.0f;
        tweener.to = 1.0f;
        // Added as a one-shot callback, so it fires once and the next fade can add its own
        // handler.
        EventDelegate.Add(tweener.onFinished, ChangeSplashFadeIn, true);
        tweener.ResetToBeginning();
        tweener.Play(true);
    }

    private void ChangeSplashFadeIn()
    {
        RefSplashObjList[NowSplash].SetActive(false);
        // The splash is swapped while the fade object is fully opaque, which hides the change.
        ++NowSplash;
        RefSplashObjList[NowSplash].SetActive(true);

        var tweener = RefSplashFadeObj.GetComponent<TweenAlpha>();
        tweener.eventReceiver = this.gameObject;
        tweener.callWhenFinished = "";
        tweener.from = 1.0f;
        tweener.to = 0.0f;
        EventDelegate.Add(tweener.onFinished, EnableSplashCollision,true);
        tweener.ResetToBeginning();
        tweener.Play(true);
    }

    private void EnableSplashCollision()
    {
        IsChangeFade = false;
        RefSplashObjList[NowSplash].collider2D.enabled = true;
        // Restarts the 60-frame wait for the new splash.
        WaitCount = 0;
    }
}
