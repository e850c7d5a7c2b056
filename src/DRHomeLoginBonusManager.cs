/*
 * Runs the login bonus screen. OnStartScene fills the grid, hides the close button and resets the
 * tweens. OnFinishInAnimation stamps the current day, and the stamp tween calls
 * OnFinishStampAnimation by name, which scales in the treasure. OnFinishLabelScaleAnim then sets
 * the message and shows the close button, and OnChangeScene leaves. Every step reads
 * UnlockedItemNum, so OnStartScene must run first.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class DRHomeLoginBonusManager : MonoBehaviour
{
	public GameObject RefBonusObj;
	public List<DRHomeLoginBonusItem> ItemList;
	public GameObject RefItemMessageObj;
	public GameObject RefCloseButton;
	public UISprite RefMonthIconSprite;

	public float RefPushStampScale = 3f;

	/// <summary>
	/// This is the 1-based day being received. A value beyond the reward set count means every
	/// reward was already received.
	/// </summary>
	private int UnlockedItemNum;

	/// <summary>
	/// シーン表示が開始された
	/// </summary>
	private void OnStartScene()
	{
        DRDateChangeCheck.Inst.UpdateSceneOpenTime();

		// Falls back to day 1 when the table has no LastRewardIndex.
		UnlockedItemNum = 1;
		if (DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex.HasValue)
		{
			UnlockedItemNum =  DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex.Value;
		}
		//アイテムリストセット
		SetUpItemListData();
		//閉じるボタン非表示
		RefCloseButton.SetActive( false );
		
		//アニメーションの初期化
		TweenPosition tween = base.gameObject.GetComponent< TweenPosition >();
		tween.ResetToBeginning();
		tween.Play( true );

		TweenScale tweenScale = RefBonusObj.GetComponent< TweenScale >();
		tweenScale.ResetToBeginning();

		tween = RefItemMessageObj.GetComponent< TweenPosition >();
		tween.ResetToBeginning();
		
		DateTime date = DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.DateRange.StartDate;
		// The sprite name uses the two-digit month of the table's start date, so March gives
		// Login_month03.
		RefMonthIconSprite.spriteName = "Login_month" + date.Month.ToString( "D2" );
		RefMonthIconSprite.MakePixelPerfect();
	}

	public void OnFinishInAnimation()
	{
		bool isPushStamp = false;

		//現在取れているアイテムのprefabを押印する
		//※全部取得済みの場合は押印しない
		DRHomeLoginBonusItem item = ( UnlockedItemNum <= ItemList.Count ) ? ItemList[UnlockedItemNum - 1] : null;
		if( item )
		{
			//押印がなかったら(全部受け取り済み)、ボタンを表示する
			if( UnlockedItemNum <= DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.RewardSetDict.Count )
			{
				if( item.StartPushStampAnimation( RefPushStampScale, gameObject, "OnFinishStampAnimation" ) ){
					SysGame.Sound.PlaySE("SE_UI_LoginBonus_Stamp", null, 0f);
					isPushStamp = true;
				}
			}
		}

		// With no stamp, the treasure and message steps never start, so the close button is shown
		// at once.
		if( isPushStamp == false ){
			RefCloseButton.SetActive( true );
		}
	}

	public void OnFinishStampAnimation()
	{
		//お宝prefabを表示する
		RefBonusObj.SetActive( true );
		//お宝スケールアニメーション
		TweenScale tween = RefBonusObj.GetComponent< TweenScale >();
		tween.ResetToBeginning();
		tween.Play( true );

		SysGame.Sound.PlaySE("SE_UI_LoginBonus", null, 0f);
	}

	/// <summary>
	/// お宝スケールアニメーションが終わった
	/// </summary>
	public void OnFinishLabelScaleAnim()
	{
		//アイテムデータをセットする
		SettingItemData();
		//閉じるボタン表示
		RefCloseButton.SetActive( true );
		TweenPosition tween = RefItemMessageObj.transform.GetComponent< TweenPosition >();
		tween.Play( true );
	}

	/// <summary>
	/// シーン遷移する
	/// </summary>
	public void OnChangeScene()
	{
		//シーン遷移
        if( DRTemporaryGameData.SceneSchedule.Scenes.Count > 0 )
        {
			// A scene waiting in the queue comes before the home scene, and Dequeue removes it as
			// it is used.
			DRCommonUIUtility.ChangeScene( DRTemporaryGameData.SceneSchedule.Scenes.Dequeue() );
        }
        else
        {
			DRCommonUIUtility.ChangeScene( "HomeScene" );
        }
		return;
	}

	/// <summary>
	/// 獲得アイテム一覧データインスタンスの生成処理
	/// </summary>
	private void SetUpItemListData()
	{
		//ログインボーナス一覧
		List<DRData.DRDataRewardSet> rewardSetList = DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.RewardSetDict.Values.ToList();

		//獲得済みのアイテムを押印表示・取ってないアイテムを数字表示とする
		for (int i = 0; i < ItemList.Count; i++)
		{
			//初期非表示
			ItemList[i].RefStamp.SetActive( false );

			//データ数よりもアイテム枠の方が多い場合
			if( i > rewardSetList.Count - 1 )
			{
				//アイテム枠表示を空にする = 非表示
				ItemList[i].gameObject.SetActive( false );
			}
			else
			{
				//取得済み・もしくは全部取得済み
				if (i < UnlockedItemNum - 1 || UnlockedItemNum > rewardSetList.Count  ){
					//アイテム枠の数字を非表示にする
					ItemList[i].RefNoLabel.gameObject.SetActive( false );
					//押印を表示する
					ItemList[i].RefStamp.SetActive( true );
				}

				// Cells before the current day, or every cell once all rewards are received, were
				// stamped just above. With UnlockedItemNum 3, cells 0 and 1 are stamped and cell 2
				// waits for the animation.
				if( i < rewardSetList.Count )
				{
					// Each cell shows only the first reward of its set, numbered from 1, in the
					// order RewardSetDict.Values yields.
					ItemList[i].SetUpRewardData( rewardSetList[i].RewardList[0], i + 1 );
				}
				else
				{
					//Nothing
					ItemList[i].RefNoLabel.gameObject.SetActive( false );
				}
			}
		}
		return;
	}

	/// <summary>
	/// アイテムデータのセット
	/// </summary>
	private void SettingItemData()
	{
		// Everything is complete when the day is past the grid, for example day 8 with 7 cells.
		bool isAllComplete = (UnlockedItemNum > ItemList.Count);

		// The dictionary is looked up with the 1-based day number as its key, and the first reward
		// of that set is used.
		DRData.DRReward rewardData = DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.RewardSetDict[ UnlockedItemNum ].RewardList[0];

		RefItemMessageObj.GetComponent< DRHomeLoginBonusItemMessage >().UpdateItemMessageLabel(DRCommonUIUtility.GetRewardDataName(rewardData), isAllComplete);
	}
}
