using UnityEngine;
using DRData;

/// <summary>
/// Runs the popup version of the continue flow: shows one popup at a time with its title and moves
/// to the next state after the popup closes.
/// </summary>
public class DRUIContinuePopUpManager : MonoBehaviour
{
	/// <summary>
	/// ｺﾝﾃｨﾆｭｰ画面の状態
	/// </summary>
	public enum EState
	{
		/// <summary>
		/// なし
		/// </summary>
		None,
		/// <summary>
		/// ﾎﾟﾌﾟｱｯﾌﾟｺﾝﾃｨﾆｭｰ
		/// </summary>
		PpContinue,
		/// <summary>
		/// ﾎﾟﾌﾟｱｯﾌﾟﾘﾀｲｱ
		/// </summary>
		PpRetire,
		/// <summary>
		/// ﾎﾟﾌﾟｱｯﾌﾟｼｮｯﾌﾟ  
		/// </summary>
		PpShop,
		/// <summary>
		/// 買いに行く
		/// </summary>
		GoShop,
		/// <summary>
		/// やめる
		/// </summary>
		DoRetire,
	};

	/// <summary>
	/// ﾎﾟﾌﾟｱｯﾌﾟｺﾝﾃｨﾆｭｰ
	/// </summary>
	public GameObject PopUpContinueObj;
	/// <summary>
	/// ﾎﾟﾌﾟｱｯﾌﾟﾘﾀｲｱ
	/// </summary>
	public GameObject PopUpRetireObj;
	/// <summary>
	/// ﾎﾟﾌﾟｱｯﾌﾟｼｮｯﾌﾟ
	/// </summary>
	public GameObject PopUpGoToShopObj;

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟによって表示するﾀｲﾄﾙｵﾌﾞｼﾞｪｸﾄ
	/// </summary>
	public GameObject TitleObj;
	/// <summary>
	/// ｺﾝﾃｨﾆｭｰﾎﾟﾌﾟｱｯﾌﾟに表示するﾗﾍﾞﾙのﾃｷｽﾄｷｰ
	/// </summary>
	public string PopUpContinueTitleTextKey;
	/// <summary>
	/// ﾘﾀｲｱﾎﾟﾌﾟｱｯﾌﾟに表示するﾗﾍﾞﾙのﾃｷｽﾄｷｰ
	/// </summary>
	public string PopUpRetireTitleTextKey;

	/// <summary>
	/// ﾀｲﾄﾙｵﾌﾞｼﾞｪｸﾄ
	/// </summary>
	GameObject Title { get; set; }

	/// <summary>
	/// ﾌｪｰﾄﾞ終了後の処理
	/// </summary>
	EState NextState { get; set; }

	void Start()
	{
		// The flow always begins with the continue popup.
		PopUpContinue();
	}

	void OnDestroy()
	{
		DestroyTitle();
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟがｸﾘｯｸされた時のｲﾍﾞﾝﾄ処理
	/// </summary>
	/// <param name="next">次に処理するｽﾃｰﾀｽ</param>    
	public void OnClick(EState next)
	{
		// The state is stored now and acted on in OnCloseDelegate after the popup closes; this
		// call only plays the title tween backwards.
		NextState = next;

		if (Title != null)
		{
			TweenPosition twp = Title.GetComponent<TweenPosition>();
			twp.Play(false);
		}
	}

	/// <summary>
	/// 閉じられた時に処理される。
	/// </summary>
	public void OnCloseDelegate()
	{
		// Every popup close removes the current title before the next popup can add its own.
		DestroyTitle();

		switch (NextState)
		{
			case EState.PpContinue:
				PopUpContinue();
				break;
			case EState.PpRetire:
				PopUpRetire();
				break;
			case EState.PpShop:
				PopUpGoToShop();
				break;
			// GoShop and DoRetire end the flow here; no further popup is shown.
			case EState.GoShop:
				break;
			case EState.DoRetire:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟコンティニューを表示する
	/// </summary>
	public void PopUpContinue()
	{
		SetTitle(PopUpContinueTitleTextKey);
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpContinueObj));
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟリタイアを表示する
	/// </summary>
	public void PopUpRetire()
	{
		SetTitle(PopUpRetireTitleTextKey);
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpRetireObj));
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟｼｮｯﾌﾟを表示する
	/// </summary>
	public void PopUpGoToShop()
	{
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpGoToShopObj));
	}

	/// <summary>
	/// ﾀｲﾄﾙｵﾌﾞｼﾞｪｸﾄを生成し、ﾗﾍﾞﾙにﾃｷｽﾄを設定する
	/// </summary>
	/// <param name="textKey">表示したいﾗﾍﾞﾙの文章のｷｰ</param>
	void SetTitle(string textKey)
	{
		// The title is created under the parent rather than inside the popup, so it is destroyed
		// separately.
		Title = DRUtility.Instantiate(TitleObj, transform.parent);

		// ﾗﾍﾞﾙにﾃｷｽﾄを入れる
		UILabel label = Title.GetComponentInChildren<UILabel>();
		DRCommonUIUtility.LabelTextLocalize(label.gameObject, textKey);
	}

	/// <summary>
	/// ﾀｲﾄﾙｵﾌﾞｼﾞｪｸﾄを消す
	/// </summary>
	void DestroyTitle()
	{
		if (Title != null)
		{
			Object.Destroy(Title);
			Title = null;
		}
	}
}
