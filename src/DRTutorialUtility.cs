/*
 * Static front end over the DRTutorialUIManager component on a scene object found by name. Every
 * public wrapper first reads the lazy TutorialUIManager property. If no manager is found, the
 * wrapper returns early with false, null or nothing; otherwise it forwards the call. The
 * IsTutorial flag is set by StartTutorial or through IsTutorialMode. IsEndAllTutorial ignores that
 * flag and reads the saved tutorial data instead.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// チュートリアルに関するUtility関数群
/// static class だと参照が取れないので、ベタprivateしてstaticにしてます
/// </summary>
public class DRTutorialUtility
{
    /// <summary> チュートリアルマネージャーのオブジェクト名 </summary>
    private const string GameObjectName = "04_CommonTutorialRoot";

	/// <summary> チュートリアルフラグ </summary>
	static bool IsTutorial;

	/// <summary> チュートリアルマネージャー </summary>
	static DRTutorialUIManager TutorialManager = null;

    /// <summary>
    /// チュートリアルマネージャーの取得
    /// </summary>
    static DRTutorialUIManager TutorialUIManager
    {
        get
		{
			// The scene is searched only while the cached reference compares equal to null.
			// Unity's overloaded equality also treats a destroyed component as null, so after a
			// scene change the root in the new scene is found again.
			if ( TutorialManager == null )
			{
				GameObject tutorial = GameObject.Find(GameObjectName);
				if (tutorial != null)
				{
					TutorialManager = tutorial.GetComponent<DRTutorialUIManager>();
				}
			}
	
			// The warning is logged on every read of the property while no manager exists, so each
			// wrapper call in a scene without the root logs at least once before returning.
			if( TutorialManager == null )
			{
				Debug.LogWarning( GameObjectName + "が見つかれませんでした。" );
			}

			return TutorialManager;
        }
    }

	public static bool IsTutorialMode
	{
		get
		{
			return IsTutorial;
		}
		set
		{
			IsTutorial = value;
		}
	}

    /// <summary>
    /// チュートリアル終了フラグの取得
    /// </summary>
    public static bool IsEndAllTutorial()
    {
        var dataTutorial = DRDataManager.Instance.MiscManager.Tutorial;

        // Both conditions must hold: the saved finished flag and the progress value Finished.
        // Either one alone reports the tutorial as not ended.
        return dataTutorial.IsFinishedTutorial && dataTutorial.TutorialProgress == ETutorialProgress.Finished;
    }

    /// <summary>
    /// チュートリアル開始
	/// 1つでも失敗したらfalse
    /// </summary>
    public static bool StartTutorial(string sceneName, System.Collections.Generic.List<DRTutorialData.TutorialConversationData> conversationDataList)
    {
        if (TutorialUIManager == null)
        {
            return false;
        }

        // An empty list is rejected before anything reaches the manager, so IsTutorial keeps its
        // previous value and false is returned.
        if (conversationDataList.Count == 0)
        {
            return false;
        }

        TutorialUIManager.StartTutorial(sceneName, conversationDataList);
		// The flag is raised only after the manager has been handed the scene name and data.
		IsTutorial = true;

		return true;
    }

    /// <summary>
    /// 次のチュートリアルに移る
    /// </summary>
    public static void NextTutorial()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        // The manager advances only while it reports remaining tutorial data. AllowProgramExec is
        // always called before the simulated next-button click, never after.
        if (!TutorialManager.IsEndTutorialData())
        {
            TutorialUIManager.AllowProgramExec();
            TutorialUIManager.OnClickNextButton();
        }
    }

    /// <summary>
    /// チュートリアルデータのリセット
    /// </summary>
    public static void ResetTutorialData(string sceneName, DRTutorialData tutorialData)
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        // Without a backup list there is nothing to restore, so the manager is left untouched.
        if (tutorialData.BackupConversationDataList == null)
        {
            return;
        }

        TutorialUIManager.ResetTutorialData(sceneName, tutorialData.GetBackupConversationData());
    }

	/// <summary>
	/// チュートリアルフォーカス矢印座標設定
	/// </summary>
	public static void SetFocusArrowPosition (Vector3 localPos)
	{
		if (TutorialUIManager == null)
		{
			return;
		}

		// 矢印座標設定
		TutorialUIManager.SetFocusArrowPosition(localPos);
	}

	/// <summary>
	/// チュートリアルカメラ取得
	/// </summary>
    public static Camera GetTutorialCamera()
    {
        if (TutorialUIManager == null)
        {
            return null;
        }

        // Returns null when the root is missing, so callers must check the camera before using it.
        return TutorialUIManager.RefTutorialCamera;
    }

	/// <summary>
	/// チュートリアル中無効化
	/// </summary>
	public static void DisableTutorial ()
	{
		if (TutorialUIManager == null)
		{
			return;
		}
		
		TutorialUIManager.SlideOutTutorial();
	}

	/// <summary>
	/// チュートリアル中有効化
	/// </summary>
	public static void EnableTutorial ()
	{
		if (TutorialUIManager == null)
		{
			return;
		}
		
		TutorialUIManager.SlideInTutorial();
	}

	/// <summary>
	/// チュートリアルを最初からやり直す
	/// </summary>
	public static void RestartTutorial ()
	{
		if (TutorialUIManager == null)
		{
			return;
		}
		
		TutorialManager.RestartTutorial();
	}

    /// <summary>
    /// チュートリアルの背景色を変える
    /// </summary>
    public static void SetTutorialWindowColor(Color newcolor)
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialManager.SetTutorialWindowColor(newcolor);
    }

    public static void SwitchInputMask( bool enable )
    {
        if( TutorialUIManager == null )
        {
            return;
        }

        // Toggles the manager's input mask object directly, with no state kept in this class.
        TutorialManager.RefInputMaskObj.SetActive( enable );
    }

    /// <summary>
    /// 立ち絵の複製オブジェクトを置く
    /// </summary>
    public static GameObject CreateSpawnDecoObj(GameObject src)
    {
        if (TutorialUIManager == null)
        {
            return null;
        }

        // Returns null both when the manager is missing and whenever the manager itself returns
        // null.
        return TutorialManager.CreateSpawnDecoObj(src);
    }

    public static void CreateBattleFeverArrow()
    {
        if( TutorialUIManager == null )
        {
            return;
        }

        TutorialUIManager.CreateFeverArrow();
    }

    public static void RemoveBattleFeverArrow()
    {
        if( TutorialUIManager == null )
        {
            return;
        }

        TutorialUIManager.RemoveFeverArrow();
    }
}
