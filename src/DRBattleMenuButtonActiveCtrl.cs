/*
 * Keeps the battle menu button's colour and collider in step with its active state. Inst exposes
 * whichever instance was enabled most recently. The button is reset to inactive on each enable and
 * at scene finish, and it can only become active once the tutorial data reports the tutorial
 * finished.
 */
using UnityEngine;

/// <summary>
/// バトルメニューボタンのアクティブ状態管理クラス
/// </summary>
public class DRBattleMenuButtonActiveCtrl : MonoBehaviour
{
	[SerializeField] private UISprite		Sprite;						// 色替え用スプライト
	[SerializeField] private BoxCollider2D	Collier;					// ボタン
	private bool							IsActiveButton = false;		// ボタンが有効状態か

	public static DRBattleMenuButtonActiveCtrl Inst {get; private set;}

	private void OnEnable()
	{
		Inst = this;

		SetButtonActive( false );
		IsActiveButton = false;
	}

	private void OnFinishScene()
	{
		SetButtonActive( false );
		IsActiveButton = false;
	}

	/// <summary>
	/// バトルメニューボタンのアクティブ状態をセットする
	/// </summary>
	/// <param name="isActive">アクティブ:true, 非アクティブ:false</param>
	public void SetButtonActive( bool isActive )
	{
		// チュートリアル最後までやり遂げていない
		DRData.DRDataTutorial TutorialData = DRData.DRDataManager.Instance.MiscManager == null ? null : DRData.DRDataManager.Instance.MiscManager.Tutorial;
		// Missing misc data or missing tutorial data counts as unfinished, so the request is
		// forced to inactive.
		if( TutorialData == null || !TutorialData.IsFinishedTutorial )
		{
			isActive = false;
		}

		IsActiveButton = isActive;

		Sprite.color = isActive ? Color.white : Color.gray;
		Collier.enabled = isActive;
	}

	/// <summary>
	/// バトルメニューボタンが有効状態か検査する
	/// </summary>
	/// <returns></returns>
	public bool IsButtonActive()
	{
		return IsActiveButton;
	}
}
