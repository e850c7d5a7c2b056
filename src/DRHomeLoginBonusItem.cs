/*
 * One day cell in the login bonus grid. SetUpRewardData stores the reward, shows the day number
 * and starts loading the item texture asynchronously. StartPushStampAnimation hides the number and
 * plays the stamp tweens. Tapping the icon opens a name popup for this cell's reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRHomeLoginBonusItem : MonoBehaviour
{
	public UILabel RefNoLabel;
	public UITexture RefItemTex;
	public GameObject RefStamp; //押印アニメーション用
	public DRData.DRReward RewardData;

	public GameObject RefRewardNameListPopUpObj;

	//押印
	public bool StartPushStampAnimation( float scale = 1.0f, GameObject go = null, string callWhenScaleFinished = "" )
	{
		var isSuccess = false;

		if (!RefStamp){
			return isSuccess;
		}

		//押印
		RefStamp.SetActive( true );
		
		//数字ラベル非表示
		RefNoLabel.gameObject.SetActive( false );
		
		TweenScale tween = RefStamp.GetComponent<TweenScale>();
		if( tween ){
			tween.from = RefStamp.transform.localScale * scale; //大きい状態から
			tween.to = RefStamp.transform.localScale; //スケール戻した状態に
			tween.callWhenFinished = callWhenScaleFinished;
			tween.eventReceiver = go;
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.Play( true );
		}
		
		TweenAlpha tweenAlpha = RefStamp.GetComponent<TweenAlpha>();
		if( tweenAlpha ){
			tweenAlpha.enabled = true;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play( true );
		}
		
		isSuccess = true;
		return isSuccess;
	}

	public void SetUpRewardData( DRData.DRReward rewardData, int index = 1 )
	{
		RewardData = rewardData;
		RefNoLabel.text = index.ToString ();
		//テクスチャセット
		SettingRewardAssetBundle();
	}

	/// <summary>
	/// アイコンボタンが押下された時の処理
	/// </summary>
	public void OnIconButtonClick()
	{
		// The popup is cloned under this cell and placed at (0, 5) without centering. It is
		// registered with DRPopUpUtility only after its settings and its single-reward list are
		// filled in.
		GameObject clone = DRUtility.Instantiate(RefRewardNameListPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = clone.GetComponent< UIPanel >();
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		
		DRRewardNameListPopUp popup = clone.GetComponent< DRRewardNameListPopUp >();
		popup.Settings = settings;
		
		List<DRData.DRReward> rewardList = new List<DRData.DRReward>();
		rewardList.Add( RewardData );
		
		popup.Initialize( rewardList );
		
		DRPopUpUtility.Add( settings );
	}

	protected void SettingRewardAssetBundle()
	{
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, RewardData, RefItemTex );
	}

}
