/*
 * Keeps a stack of scene names, whose top is the current scene, and runs each scene change as a
 * fade, a load, then a stack update. PushScene pauses garbage collection, fades out and asks the
 * scene cache controller to Use the new scene. PopScene asks it for the scene below the top.
 * OnLoadedScene, the public entry for a finished load, records history, runs a one-shot callback
 * and attaches the new root. It then caches or destroys the old root and waits for background
 * textures before fading in. TransState blocks overlapping changes, and pushes that arrive during
 * one can be queued and replayed later. TryFirstPushScene must run first, because it creates the
 * stack and the queue.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DRSceneTransCtrl : MonoBehaviour
{
    public enum SceneTransState
    {
        Idle,
        InPush,
        InPop,
    };

    /// <summary>
    /// Set lazily by Inst, which adds the component to the scene root object.
    /// </summary>
    private static DRSceneTransCtrl Instance;
    /// <summary>
    /// Created only in FirstPushScene; the code that peeks or counts it expects that call to have
    /// run.
    /// </summary>
    private Stack<string> StackScenes;
    /// <summary>
    /// Holds push requests made while not Idle with canPending set; TryPushPendingScene drains it.
    /// </summary>
    private Queue<PendingSceneData> PendingScenes;
    /// <summary>
    /// Starts as Idle, the enum's first value. It becomes InPush or InPop when a change begins, and
    /// returns to Idle only at the end of WaitBackgroundTextureLoad.
    /// </summary>
    private SceneTransState TransState;
    /// <summary>
    /// True while a TryPushPendingScene coroutine is draining, so a second one is not started.
    /// </summary>
    private bool IsWhilePendingCheck;
    /// <summary>
    /// One-shot callback: OnLoadedScene invokes it once with the loaded root and then clears it.
    /// </summary>
    private Action<GameObject> onLoadedSceneAction;
    public Action<GameObject> OnLoadedSceneAction
    {
        private get { return onLoadedSceneAction; }
        set { onLoadedSceneAction = value; }
    }

    /// <summary>
    /// Returns an empty string while the stack is missing or empty.
    /// </summary>
    public string NowSceneName
    {
        get
        {
            if (StackScenes != null && 0 < StackScenes.Count)
            {
                return StackScenes.Peek();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Set when a push actually begins and left as is afterwards.
    /// </summary>
    public string NextSceneName { get; private set; }

    public delegate void OnStartSceneDel(string sceneName);
    /// <summary>
    /// Handlers are added through StartDelegateRegistration and receive the started scene name.
    /// </summary>
    private event OnStartSceneDel _onStartScene;

    /// <summary>
    /// Scene のTransition を制御をする
    /// インスタンスは DRSceneManager に作成される
    /// </summary>
    public static DRSceneTransCtrl Inst
    {
        get
        {
            if (Instance == null)
            {
                // DRScene マネージャーを使えるように
                Instance = DRSceneManager.SceneRootObj.AddComponent<DRSceneTransCtrl>();
            }

            return Instance;
        }
    }

    /// <summary>
    /// Scene のStack コントロールを開始
    /// </summary>
    /// <param name="sceneRootName">開始するSceneの名前</param>
    public void TryFirstPushScene(string sceneRootName)
    {
        // Replace removes every "Root", so "RootSceneRoot" would become "Scene" and is
        // special-cased to "RootScene"; "TitleSceneRoot" simply becomes "TitleScene".
        string sceneName = (sceneRootName == "RootSceneRoot") ? "RootScene" : sceneRootName.Replace("Root", string.Empty);
        StartCoroutine("CheckAndCallFirstPushScene", sceneName);
    }

    void Update()
    {
        if (StackScenes != null)
        {
            DRDebug.CheckWrongSceneName();
        }
    }

    public void OnLoadedScene(string loadedSceneName)
    {
        DRTemporaryGameData.DRSceneNameHistory.PrevSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
        DRTemporaryGameData.DRSceneNameHistory.NowSceneName = loadedSceneName;
        DRPopUpUtility.CloseAll();
        Handheld.StopActivityIndicator();

        GameObject loadedSceneObj = GameObject.Find(loadedSceneName + "Root");
        // After leaving the battle scene, textures and prefabs are disposed and assets unloaded,
        // whatever the new root's flags say.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "BattleScene")
        {
            DRUtility.DisposeAllTexture(null);
            DRUtility.DisposeAllPrefab(null);
            DRUtility.UnloadUnusedAssets();
        }

        // The callback runs before SetNowScene, so it sees the root before reparenting and before
        // OnStartScene; clearing it stops a later load from running it again.
        if (onLoadedSceneAction != null)
        {
            onLoadedSceneAction(loadedSceneObj);
            onLoadedSceneAction = null;
        }

        // The stack is not updated yet, so CacheScene still finds the scene being left under its
        // top name, for both push and pop.
        SetNowScene(loadedSceneName, loadedSceneObj);
        CacheScene();

        // シーン読み込み後に消す
        if (loadedSceneObj != null)
        {
            DRSceneRootComp rootComp = loadedSceneObj.GetComponent<DRSceneRootComp>();
            if (rootComp != null && rootComp.IsAllCacheDestroy)
            {
                // This runs after CacheScene, so the scene just cached is cleared along with the
                // rest.
                DRSceneCachesCtrl.Inst.Clear();
            }
        }

        // SceneTransition 終了時にGarbageCollection を再開
        DRGlobalCalculateManager.Inst.PauseGarbageCollection(false);

        UIDrawCall.ReleaseInactive();

        StartCoroutine(WaitBackgroundTextureLoad(loadedSceneName));
    }

    /// <summary>
    /// CommonUI を監視して最初のシーンを開始するまで待機する
    /// </summary>
    /// <param name="sceneName">開始するシーン名</param>
    private IEnumerator CheckAndCallFirstPushScene(string sceneName)
    {
        // Checks once per frame until the common UI reports it has loaded.
        while (!DRSceneManager.IsLoadedCommonUI)
        {
            yield return 0;
        }
        FirstPushScene(sceneName);
    }

    /// <summary>
    /// Scene のStack コントロールを初期化して、指定のSceneをStack に積む
    /// </summary>
    /// <param name="newSceneName">開始するSceneの名前</param>
    protected void FirstPushScene(string newSceneName)
    {
        // Replaces the stack and queue, dropping any pending requests.
        StackScenes = new Stack<string>();
        PendingScenes = new Queue<PendingSceneData>();
        IsWhilePendingCheck = false;
        StackScenes.Push(newSceneName);
        // Searched for globally by name plus "Root", whereas GetNowSceneRootObj searches only the
        // children of NowSceneObj.
        GameObject pushingSceneObj = GameObject.Find(newSceneName + "Root");

        DRDebug.SceneNameError = (newSceneName == null);

        // Here the start event fires only when communication is enabled; SetNowScene raises it
        // without that check.
        if (SysGame.CommunicationEnabled)
        {
            if (_onStartScene != null) _onStartScene(newSceneName);
        }

        if (pushingSceneObj != null)
        {
            pushingSceneObj.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
            DRBackgroundUIUtility.ChangeBackgroundUI();
        }
    }

    /// <summary>
    /// Scene を新しくStack に積む
    /// </summary>
    /// <param name="newSceneName">積む Scene 名</param>
    /// <param name="type">Scene をフェイドする種類</param>
    /// <param name="isInitialize">Scene 初期化をするか</param>
    /// <param name="canPending">Pending 処理をする か</param>
    public void PushScene(string newSceneName, Action<GameObject> onLoadedSceneAction, DRFadeManager.FadeType type)
    {
        PushScene(newSceneName, onLoadedSceneAction, type, true, false);
    }
    public void PushScene(string newSceneName, DRFadeManager.FadeType type = DRFadeManager.FadeType.Normal, bool isInitialize = true, bool canPending = false)
    {
        PushScene(newSceneName, null, type, isInitialize, canPending);
    }
    public void PushScene(string newSceneName, Action<GameObject> onLoadedSceneAction, DRFadeManager.FadeType type, bool isInitialize, bool canPending)
    {
        // While a change runs, the request is queued if canPending is set and otherwise dropped
        // without notice.
        if (TransState != SceneTransState.Idle)
        {
            if (canPending)
            {
                PendingScenes.Enqueue(new PendingSceneData(newSceneName, type, isInitialize, onLoadedSceneAction));

                // A coroutine that is already draining will also pick up this entry.
                if (!IsWhilePendingCheck)
                {
                    StartCoroutine("TryPushPendingScene");
                }
            }
            return;
        }

        // Pushing the scene already on top does nothing, with no fade.
        if (StackScenes != null && StackScenes.Count != 0 && StackScenes.Peek() == newSceneName)
        {
            return;
        }

        NextSceneName = newSceneName;

        DRTalkSystemController.Instance.EndTalk();
        DRGlobalCalculateManager.Inst.PauseGarbageCollection(true);

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();

        // Set before the fade so that any further calls are rejected or queued.
        TransState = SceneTransState.InPush;
        DRFadeUtility.StartFadeOut(type); // フェイド開始
        StartCoroutine(WaitingFadeOut(newSceneName, isInitialize, onLoadedSceneAction));
    }

    /// <summary>
    /// Stack から一つ前のSceneをPush する
    /// </summary>
    public void PopScene()
    {
        // A pop needs Idle and at least two entries, so that there is a scene to return to.
        if (TransState != SceneTransState.Idle || StackScenes.Count < 2)
        {
            return;
        }

        TransState = SceneTransState.InPop;

        DRSceneCachesCtrl cacheCtrl = DRSceneCachesCtrl.Inst;
        // Stack.ToArray lists the top first. After pushing Title then Home the array is [Home,
        // Title], and index 1 gives Title.
        cacheCtrl.Use(StackScenes.ToArray()[1], null);
    }

    /// <summary>
    /// Scene が読み込まれた時に行う処理を登録
    /// </summary>
    /// <param name="del">Scene が読み込まれた時に行う処理</param>
    public void StartDelegateRegistration(OnStartSceneDel del)
    {
        // The event is multicast, so a handler registered twice is called twice.
        _onStartScene += del;
    }

    /// <summary>
    /// Scene を退避
    /// </summary>
    /// <param name="loadedSceneName">退避する Scene 名</param>
    /// <param name="newSceneObj">退避する Scene</param>
    protected void SetNowScene(string loadedSceneName, GameObject newSceneObj)
    {
        DRDebug.SceneNameError = (newSceneObj == null);

        // Parented under NowSceneObj, which is where GetNowSceneRootObj searches.
        newSceneObj.transform.parent = DRSceneManager.Inst.NowSceneObj.transform;

        // The flags on the new root's DRSceneRootComp decide which assets are freed.
        ClearAssetData(newSceneObj);

        // BaseTopMenu の ScrollMessage の更新
        DRBottomScrollMessageUI.Inst.ChangeScrollMessage();

        if (_onStartScene != null) _onStartScene(loadedSceneName);

        newSceneObj.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 読み込まれているSceneTree とStackTree を入れ替え
    /// </summary>
    protected void CacheScene()
    {
        // Returns the root of the scene being left, because the stack top still names it.
        GameObject nowSceneRootObj = GetNowSceneRootObj();

        // Every child receives OnFinishScene first, then OnFinishSceneAfter.
        nowSceneRootObj.BroadcastMessage("OnFinishScene", SendMessageOptions.DontRequireReceiver);
        nowSceneRootObj.BroadcastMessage("OnFinishSceneAfter", SendMessageOptions.DontRequireReceiver);

        DRSceneRootComp rootComp = nowSceneRootObj.GetComponent<DRSceneRootComp>();
        // Cached under the stack-top name so a later Use can bring it back; otherwise the object
        // is destroyed.
        if (rootComp.IsSceneCache)
        {
            DRSceneCachesCtrl cacheCtrl = DRSceneCachesCtrl.Inst;
            string sceneName = StackScenes.Peek();
            cacheCtrl.Cache(sceneName, nowSceneRootObj);
        }
        else
        {
            UnityEngine.Object.Destroy(nowSceneRootObj);
        }
    }

    public GameObject GetNowSceneRootObj()
    {
        GameObject nowSceneRootObj = null;

        DRSceneManager manager = DRSceneManager.Inst;
        Transform sceneTr = manager.NowSceneObj.transform;
        // Only direct children are compared by name, and the method returns null when none
        // matches.
        string nowSceneRootName = StackScenes.Peek() + "Root";
        for (int i = 0; i < sceneTr.childCount; ++i)
        {
            GameObject childObj = manager.NowSceneObj.transform.GetChild(i).gameObject;
            if (childObj.name == nowSceneRootName)
            {
                nowSceneRootObj = childObj;
                break;
            }
        }

        return nowSceneRootObj;
    }

    /// <summary>
    /// Scene読み込み時にFadeout が終わるまで待機する
    /// </summary>
    /// <param name="newSceneName">読み込むSceneの名前</param>
    private IEnumerator WaitingFadeOut(string newSceneName, bool isInitialize, Action<GameObject> action)
    {
        // Polls at each end of frame while the fade-out is still reported as running.
        while (DRFadeUtility.CheckFadeOutStarted())
        {
            yield return new WaitForEndOfFrame();
        }

        // This static flag is set just before Use so the load can read it.
        DRSceneManager.IsSceneInitialize = isInitialize;
        DRSceneCachesCtrl SceneCacheCtrl = DRSceneCachesCtrl.Inst;
        SceneCacheCtrl.Use(newSceneName, action);
    }


    /// <summary>
    /// Scene読み込み時に実行中の処理が終了して処理出来る状態になるまで待機する
    /// </summary>
    private IEnumerator TryPushPendingScene()
    {
        IsWhilePendingCheck = true;
        // Entries enqueued during the drain are handled by this same loop.
        while (0 < PendingScenes.Count)
        {
            // After each replayed push the state is InPush again, so the next entry waits for that
            // change to finish.
            while (TransState != SceneTransState.Idle)
            {
                yield return 0;
            }
            PendingSceneData pendingData = PendingScenes.Dequeue();
            // canPending is false here so a replayed request cannot queue itself again. If it
            // names the current top it is dropped, the state stays Idle, and the next entry goes
            // at once.
            PushScene(pendingData.SceneName, pendingData.OnLoadedSceneAction, pendingData.FadeType, pendingData.IsInitialize, false);
        }
        IsWhilePendingCheck = false;
    }

    public class PendingSceneData
    {
        public string SceneName;
        public DRFadeManager.FadeType FadeType;
        public bool IsInitialize;
        public Action<GameObject> OnLoadedSceneAction;
        public PendingSceneData(string sceneName, DRFadeManager.FadeType fadeType, bool isInitialize, System.Action<GameObject> onLoadedSceneAction)
        {
            SceneName = sceneName;
            FadeType = fadeType;
            IsInitialize = isInitialize;
            OnLoadedSceneAction = onLoadedSceneAction;
        }
    }

    /// <summary>
    /// Returns early on a null root; the new root's flags choose which asset types are freed.
    /// </summary>
    private void ClearAssetData(GameObject rootObj)
    {
        if (rootObj == null)
        {
            return;
        }
        DRSceneRootComp rootComp = rootObj.GetComponent<DRSceneRootComp>();

        if (rootComp.IsDisposeAssetBundleTexture)
        {
            DRUtility.DisposeAllTexture(null);
        }

        if (rootComp.IsDisposeAssetBundlePrefab)
        {
            DRUtility.DisposeAllPrefab(null);
        }

        if (rootComp.IsUnloadAssets)
        {
            DRUtility.UnloadUnusedAssets();
        }
    }

    private IEnumerator WaitBackgroundTextureLoad(string loadedSceneName)
    {
        // Waits one end of frame before switching the background UI.
        yield return new WaitForEndOfFrame();

        DRBackgroundUIUtility.ChangeBackgroundUI();

        // BackgroundUI テクスチャ読み込み終了コールバック
        while (DRBackgroundUIUtility.CheckTextureLoading())
        {
            yield return new WaitForEndOfFrame();
        }

        // The fade-in starts, and in the same frame the stack is updated and the state returns to
        // Idle, so new requests are accepted while the fade-in plays.
        DRFadeUtility.StartFadeIn();

        switch (TransState)
        {
            case SceneTransState.InPush:
                {
                    // A push records the scene now shown; a pop removes the scene that was left,
                    // which makes the previous entry the top again.
                    StackScenes.Push(loadedSceneName);
                    break;
                }
            case SceneTransState.InPop:
                {
                    StackScenes.Pop();
                    break;
                }
        }

        TransState = SceneTransState.Idle;
    }
}
