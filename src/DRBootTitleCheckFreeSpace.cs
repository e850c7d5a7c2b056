/*
 * On each title-scene start, checks free storage and shows one alert with a Close button and no
 * callback when space is low.
 */
using UnityEngine;
using static DRConstant;
using WebApi;

/// <summary>
/// タイトルシーン用の空き容量チェック処理
/// 及びポップアップ表示
/// タイトルシーン表示後に実行する
/// </summary>
public class DRBootTitleCheckFreeSpace : MonoBehaviour
{
	/// <summary>
	/// 空き容量チェック
	/// </summary>
	public void OnStartScene()
	{
		bool isOpen = false;

		int exeFreeSpace = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.PBT_ECT_EXE);
		int movFreeSpace = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.PBT_MOVIE);

		// The alert opens when executable free space is below the threshold, or when the movie
		// check returns a value from zero up to just below it. For a threshold T, a movie result
		// of -1 never opens the alert, while T - 1 does.
		isOpen = exeFreeSpace < DRLoginConstant.Const.ATTENTION_FREESPACE || 
			( 0 <= movFreeSpace && movFreeSpace < DRLoginConstant.Const.ATTENTION_FREESPACE );

        if (isOpen)
        {
            DRPopUpUtility.CreateAlertPopup(
                string.Empty,
                Localization.Get(DRLoginConstant.Const.LOCALIZE_ATTENTION_FREESPACE),
                Localization.Get(DRLoginConstant.Const.LOCALIZE_BUTTON_CLOSE),
                DRCommonPopUpFrameBase.EButtonStyle.Blue,
                DRCommonPopUpUIBase.EPriorityLevel.Game,
                null);
        }
	}

}
