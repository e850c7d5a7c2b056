/*
 * Runs one-time preload steps and warms asset caches in the background. Initialize registers three
 * PreLoadData entries and hooks OnStartScene into scene transitions, and StartPreLoad runs each
 * entry's action at most once. The two Check methods sort file paths into the prefab, animation
 * and scriptable object lists of DRTemporaryGameData on worker actions, which
 * _createdLoadWhenHomePathListThreadCount counts. LoadCharacterResource waits for that count to
 * reach zero and then loads each listed asset in turn. It starts each next load only after the
 * previous one finishes while the game is outside battle and the tutorial is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// プレロードコントロール
/// </summary>
public class DRPreResourceLoadCtrl : MonoBehaviour
{
    #region クラス

    /// <summary>
    /// プレロードデータ
    /// </summary>
    public class PreLoadData
    {
        /// <summary>
        /// プレロードタイプ
        /// </summary>
        public DRConstant.PreLoadType Type;
        
        /// <summary>
        /// 呼ばれているかどうか
        /// </summary>
        public bool Called;

        /// <summary>
        /// 処理
        /// </summary>
        public Action CallAction;

        /// <summary>
        /// Called starts false, so the first StartPreLoad for this type runs the action.
        /// </summary>
        public PreLoadData(DRConstant.PreLoadType type,Action callAction)
        {
            Type = type;
            Called = false;
            CallAction = callAction;
        }
    }

    #endregion

    #region 定数

    private const string _battleScene = "BattleScene";

    #endregion

    #region フィールド

    /// <summary>
    /// プレロードデータリスト
    /// </summary>
    private List<PreLoadData> _preLoadDataList;

    private List<String> _devicePathList;
    private Int32 _createdLoadWhenHomePathListThreadCount = 0;
    #endregion

    #region シングルトン

    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    private static DRPreResourceLoadCtrl _instance;
    /// <summary>
    /// Same lazy pattern as the other controllers: attaches to "_OtherObjects", creating that
    /// object if no such object exists.
    /// </summary>
    public static DRPreResourceLoadCtrl Instance
    {
        get
        {
            if (null == _instance)
            {
                // シーンマネージャに持たせておく
                var go = GameObject.Find("_OtherObjects");
                if (null == go)
                {
                    go = new GameObject("_OtherObjects");
                }
                _instance = go.AddComponent<DRPreResourceLoadCtrl>();
            }
            return _instance;
        }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// シーン開始時の処理
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    public void OnStartScene(string sceneName)
    {
        // Only the home scene triggers a preload; other scene names do nothing.
        switch(sceneName)
        {
            case "HomeScene":
                //プレロード開始
                StartPreLoad(DRConstant.PreLoadType.WhenHome);
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Must run before StartPreLoad or OnStartScene, which read this list. Calling it again
        // resets every Called flag and registers OnStartScene once more.
        _preLoadDataList = new List<PreLoadData>();
         _preLoadDataList.Add(new PreLoadData(DRConstant.PreLoadType.WhenInstantiateSceneMg, StartPreLoadWhenInstantiateSceneMg));
         _preLoadDataList.Add(new PreLoadData(DRConstant.PreLoadType.WhenBootTitle, StartPreLoadWhenBootTitle));
         _preLoadDataList.Add(new PreLoadData(DRConstant.PreLoadType.WhenHome, StartPreLoadWhenHome));
        DRSceneManager.Inst.TransCtrl.StartDelegateRegistration(OnStartScene);
    }

    public void StartPreLoad(DRConstant.PreLoadType type)
    {
        // Returns the first entry of that type, or null for an unregistered type, which is then
        // ignored.
        var preLoadData = _preLoadDataList.Find((v) => v.Type == type);
        if(null != preLoadData && !preLoadData.Called)
        {
            // Called is set only after the action returns, so an action that throws is not marked
            // and can run again.
            preLoadData.CallAction();
            preLoadData.Called = true;
        }
    }

    public void ClearPreLoadWhenHomePathList()
    {
        // Replaces the lists with new empty ones rather than clearing them in place.
        DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
    }

    /// <summary>
    /// プレロードするパスを調べてリストを作る
    /// </summary>
    /// <param name="devicePathList"></param>
    public void CheckPreLoadWhenHomePathList(List<String> devicePathList)
    {
        //大処理なのでMultiThreadで処理する
        _devicePathList = devicePathList;

        // The lists are created only when missing, so paths from earlier calls are kept and new
        // ones are appended; ClearPreLoadWhenHomePathList empties them.
        if (null == DRTemporaryGameData.PreLoadPathData.PrefabPathList)
        {
            DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        }
        if (null == DRTemporaryGameData.PreLoadPathData.AnimationPathList)
        {
            DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        }
        if (null == DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList)
        {
            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
        }
        
        // The counter rises before the action is queued and falls at its end, so
        // LoadCharacterResource waits until each queued scan has run to completion.
        _createdLoadWhenHomePathListThreadCount++;
        DRMultiThreadUtility.AddAction(() =>
        {
            // Reads the _devicePathList field when the action runs, not the argument captured at
            // the time it was queued.
            foreach(var path in _devicePathList)
            {
                //ZIPと"/"は除外
                if (path.Contains(".zip"))
                {
                    continue;
                }
                if (path.EndsWith("/"))
                {
                    continue;
                }

                // Each path goes into at most one list. Prefab paths count only under
                // unit_model_body/ or unit_model_head/, and other prefab paths still go on to the
                // animation and scriptobject tests. Example: "prefab/unit_model_body/a" becomes a
                // prefab entry, while "prefab/animation/b" becomes an animation entry.
                if(path.Contains("prefab/"))
                {
                    if (path.Contains("unit_model_body/") || path.Contains("unit_model_head/"))
                    {
                        DRTemporaryGameData.PreLoadPathData.PrefabPathList.Add(path);
                        continue;
                    }
                }
                if (path.Contains("animation/"))
                {
                    DRTemporaryGameData.PreLoadPathData.AnimationPathList.Add(path);
                    continue;
                }
                if (path.Contains("scriptobject/"))
                {
                    DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList.Add(path);
                    continue;
                }
            }
            _createdLoadWhenHomePathListThreadCount--;
        }, false);
    }

    /// <summary>
    /// Sorts paths with the same rules as CheckPreLoadWhenHomePathList, but the candidates are the
    /// lines of each listed info file rather than the list itself.
    /// </summary>
    public void CheckPreLoadWhenHomePathListForCompress(List<string> compressInfoFilePathList)
    {
        if (null == DRTemporaryGameData.PreLoadPathData.PrefabPathList)
        {
            DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        }
        if (null == DRTemporaryGameData.PreLoadPathData.AnimationPathList)
        {
            DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        }
        if (null == DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList)
        {
            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
        }
        
        _createdLoadWhenHomePathListThreadCount++;
        DRMultiThreadUtility.AddAction(() =>
        {
            foreach (string path in compressInfoFilePathList)
            {
                // Missing info files are skipped without affecting the others.
                if(!File.Exists(path))
                {
                    continue;
                }
                string[] strArray = null;
                try
                {
                    byte[] data = File.ReadAllBytes(path);

                    data = Crypto.Decryptor(data, "");
                    // Lines are split on "\n" only, so a "\r" from CRLF text stays at the end of
                    // each line. A read or decrypt failure leaves strArray null, and that file is
                    // skipped.
                    strArray =  System.Text.Encoding.Default.GetString(data).Split('\n');
                    
                }
                catch
                {
                }
 
                if(null == strArray || strArray.Length == 0)
                {
                    continue;
                }

                foreach(string info in strArray)
                {
                        //"/"は除外
                        if (!string.IsNullOrEmpty(info))
                        {
                            // Unlike the device-path scan, lines containing ".zip" are not
                            // excluded here.
                            if (info.EndsWith("/"))
                            {
                                continue;
                            }

                            if (info.Contains("prefab/"))
                            {
                                if (info.Contains("unit_model_body/") || info.Contains("unit_model_head/"))
                                {
                                    DRTemporaryGameData.PreLoadPathData.PrefabPathList.Add(info);
                                    continue;
                                }
                            }
                            if (info.Contains("animation/"))
                            {
                                DRTemporaryGameData.PreLoadPathData.AnimationPathList.Add(info);
                                continue;
                            }
                            if (info.Contains("scriptobject/"))
                            {
                                DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList.Add(info);
                                continue;
                            }
                        }
                }
            }
            // Decremented only after all listed files have been processed.
            _createdLoadWhenHomePathListThreadCount--;
        }, false);
    }

    /// <summary>
    /// 共通処理
    /// キャッシュの生成と、かつ一回の更新を有効にする
    /// </summary>
    void StartPreLoadWhenInstantiateSceneMg()
    {
        //取得してきたものをキャッシュする
        DRSceneCachesCtrl.Inst.UseOnlyCache(_battleScene);

        //一回回したら消す
        StartCoroutine("LoadedSceneActiveTrueToFalseOneFrame", _battleScene);
    }

    /// <summary>
    /// タイトル起動時の処理
    /// </summary>
    void StartPreLoadWhenBootTitle()
    {
    }

    /// <summary>
    /// ホーム表示時の処理
    /// </summary>
    void StartPreLoadWhenHome()
    {
        //押し出し処理
        StartCoroutine("LoadCharacterResource");
    }

    /// <summary>
    /// ロードしている最中じゃね？
    /// </summary>
    /// <param name="bundle"></param>
    private bool IsCanNextLoad(A_BundleFile bundle)
    {
        // A missing data manager, misc manager or tutorial record counts as an unfinished
        // tutorial, so loading pauses rather than proceeds.
        bool isTutorialFinished = false;
        if(null != DRData.DRDataManager.Instance)
        {
            if (null != DRData.DRDataManager.Instance.MiscManager)
            {
                if (null != DRData.DRDataManager.Instance.MiscManager.Tutorial)
                {
                    isTutorialFinished = DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial;
                }
            }
        }
        // All three conditions must hold: the bundle reports done, the current scene is not
        // BattleScene, and the tutorial is finished. The next load therefore waits through battles
        // and until the tutorial ends.
        return bundle.isDone && _battleScene != DRSceneManager.Inst.TransCtrl.NowSceneName && isTutorialFinished;
    }

    private IEnumerator LoadCharacterResource()
    {
        // Waits one frame per check until every queued path scan has finished, so the lists are
        // complete before they are walked.
        while (_createdLoadWhenHomePathListThreadCount > 0)
        {
            yield return 0;
        }

        // Loads run one at a time in list order: all prefabs, then all animations, then all
        // scriptable objects.
        foreach (var path in DRTemporaryGameData.PreLoadPathData.PrefabPathList)
        {
            FilePrefab tmpPrefabRet = new FilePrefab();
            SysGame.Bundle.LoadPrefab(path, tmpPrefabRet, false);

            while (!IsCanNextLoad(tmpPrefabRet))
            {
                yield return 0;
            }
        }

        foreach (var path in DRTemporaryGameData.PreLoadPathData.AnimationPathList)
        {
            FileAnimationClip tmpAnimClipRet = new FileAnimationClip();
            SysGame.Bundle.LoadAnimationClip(path, tmpAnimClipRet, false);

            while (!IsCanNextLoad(tmpAnimClipRet))
            {
                yield return 0;
            }
        }

        foreach (var path in DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList)
        {
            FileScriptableObj tmpScriptableRet = new FileScriptableObj();
            SysGame.Bundle.LoadScriptableObject(path, tmpScriptableRet, false);

            while (!IsCanNextLoad(tmpScriptableRet))
            {
                yield return 0;
            }
        }
        StopCoroutine("LoadCharacterResource");
    }

    /// <summary>
    /// ロードしたシーンのActiveを一瞬だけtrue
    /// </summary>
    private IEnumerator LoadedSceneActiveTrueToFalseOneFrame(string sceneName)
    {
        GameObject LoadedObj = null;
        // Polls once per frame until the scene cache holds the scene; if it never does, this loop
        // keeps polling.
        while (null == LoadedObj)
        {
            yield return 0;
            var ctrl = DRSceneManager.Inst.CachesCtrl;
            if (ctrl.IsCached(sceneName))
            {
                LoadedObj = DRSceneManager.Inst.CachesCtrl.At(sceneName);
            }
        }
        // The cached object is active for exactly one frame and then hidden again.
        LoadedObj.SetActive(true);
        yield return 0;
        LoadedObj.SetActive(false);
    }
    #endregion
}
