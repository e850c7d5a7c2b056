/*
 * Shows queued notices when the scene starts: achievement popups first, then the gacha present
 * notice. Each achievement popup re-enters the same check when it closes, so the present notice
 * only appears once the achieved mission list is empty. The present text is built into a
 * NoticeData and broadcast as OnAcquiredPresent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// ガチャトップ のプレゼント通知を行うスクリプトです。
/// </summary>
public class DRGachaTopPresentNoticeController : DRUIMonoBehaviour
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region フィールド

	/// <summary>
	/// 実績解放ポップアップ
	/// </summary>
	public GameObject RefAchievementMissionPopUpObj;

	#endregion
	// フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region メソッド

	/// <summary>
	/// シーン開始時に呼び出されます。
	/// </summary>
	private void OnStartScene()
	{
		this.CreateAchievementMissionPopUp();
	}

	/// <summary>
	/// 実績解放ポップアップを生成します。
	/// </summary>
	private void CreateAchievementMissionPopUp()
	{
		// This method is also the close callback of the achievement popup, so the check runs again
		// after every close.
		if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
		{
			this.CreateGachaPresentPopUp();
			return;
		}
		// The delegate passed here points back to this method, which forms the loop.
		DRCommonUIUtility.CreateAchievementMissionPopUp(this.RefAchievementMissionPopUpObj, this.gameObject.transform, new DRCommonPopUpUIBase.OnCloseDelegateType(this.CreateAchievementMissionPopUp), false);
	}

	/// <summary>
	/// プレゼントポップアップを生成します。
	/// </summary>
	private void CreateGachaPresentPopUp()
	{
		if(DRTemporaryGameData.GachaResultData.Presents.Count <= 0)
		{
			return;
		}
		// The message is built in the NoticeData constructor before RemovePresents runs, so
		// clearing the list afterwards does not change the text.
		DRUIMonoBehaviour.BroadcastMessage(this, "OnAcquiredPresent", new NoticeData(DRTemporaryGameData.GachaResultData.Presents), SendMessageOptions.DontRequireReceiver);
		DRTemporaryGameData.GachaResultData.RemovePresents();
	}

	/// <summary>
	/// 通知に渡すデータクラスです。
	/// </summary>
	public class NoticeData
	{
		#region 定数/列挙体

		#endregion
		// 定数/列挙体

		#region コンストラクタ

		public NoticeData(List<DRData.DRDataPresent> presents)
		{
			// A null list throws here instead of failing in the loop.
			if (null == presents)
			{
				throw new ArgumentNullException("presents", "presents is Null.");
			}
			
			StringBuilder builder = new StringBuilder();

			int i = 0;
			int count = presents.Count;
			for(; i < count; i++)
			{
				builder.AppendLine(Localization.Format("Gacha_PopUpPresent_Message_Element", presents[i].Reward.Name, presents[i].Reward.Amount));
			}
			// Each present contributes one localized line, and the joined lines fill the outer
			// message.
			this.Message = Localization.Format("Gacha_PopUpPresent_Message", builder.ToString());
		}
		#endregion
		// コンストラクタ

		#region プロパティ

		/// <summary>
		/// メッセージを取得または設定します
		/// </summary>
		public string Message
		{
			get;
			private set;
		}
		#endregion
		// プロパティ

		#region フィールド

		#endregion
		// フィールド
	}
	
	#endregion
	// メソッド
}
