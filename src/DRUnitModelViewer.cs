/*
 * Runs the 3D model viewer on a unit detail screen. When 3D zoom is unlocked by the unit's Trusty
 * value, a button click cycles _modelViewMode through None, Zoom3D and Normal3D; otherwise it
 * toggles between None and Normal3D. Each change sets which background collider is active,
 * relabels the button, destroys the current model and tweens the matching background in or out.
 * When showing, the scale tween's finish callback names LoadUnitModel, which asks
 * RefUnitDetailModelCtrl to load the player or pictorial-book unit and blocks clicks until
 * OnCompleteLoadModel runs. Update hides the loading indicator once the model exists.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRUnitModelViewer : MonoBehaviour
{
	private enum ModelViewMode
	{
		None,
		Zoom3D,
		Normal3D,
	}

	public GameObject RefUnitModelParentObj;
	public DRUnitDetailModelCtrl RefUnitDetailModelCtrl;
	public BoxCollider2D RefUnitModelBtnCollider;
	public UISprite RefUnitModelBackgroundSprite;
	public TweenScale RefUnitModelBackgroundTweenScale;
	public TweenAlpha RefUnitModelBackgroundTweenAlpha;
	public BoxCollider2D RefUnitModelZoomedBtnCollider;
	public UISprite RefUnitModelZoomedBackgroundSprite;
	public TweenScale RefUnitModelZoomedBackgroundTweenScale;
	public TweenAlpha RefUnitModelZoomedBackgroundTweenAlpha;
	public GameObject RefViewButtonObj;
	public UILabel RefViewButtonLabel;
	public GameObject RefModelLoadingObj;

	public List<DRConstant.AnimType> PlayAnimationList = new List<DRConstant.AnimType>();

	private ModelViewMode _modelViewMode;
	/// <summary>
	/// Setting true always selects Normal3D, never Zoom3D; false selects None.
	/// </summary>
	private bool IsModelView
	{
		get
		{
			return _modelViewMode != ModelViewMode.None;
		}
		set
		{
			if (value == true)
				_modelViewMode = ModelViewMode.Normal3D;
			else
				_modelViewMode = ModelViewMode.None;
		}
	}
	
	private bool IsIn3DZoom
	{
		get
		{
			return _modelViewMode == ModelViewMode.Zoom3D;
		}
	}
	
	private bool IsPictorialBook;
	/// <summary>
	/// Index into PlayAnimationList of the next clip that OnModelAnimationPlay will play.
	/// </summary>
	private int AnimationPlayCount;
	/// <summary>
	/// True from the load request until OnCompleteLoadModel runs, or until Close resets it.
	/// </summary>
	private bool _isLoadingModel;
	
	private void Update()
	{
		// モデル表示時にロード表示が出ていたら、それを消す
		if (IsModelView && RefModelLoadingObj.activeSelf && RefUnitDetailModelCtrl.Model != null)
		{
			RefModelLoadingObj.SetActive(false);
		}
	}

	private void OnStartScene()
	{
		// Model表示モードをリセット
		IsModelView   = false;
		// PictorialBookの場合のフラグもリセット
		IsPictorialBook = false;
		// アニメーションの再生回数を初期化
		AnimationPlayCount = 0;
		
		// 背景を非表示にしておく
		RefUnitModelBackgroundSprite.gameObject.SetActive(false);
		RefUnitModelZoomedBackgroundSprite.gameObject.SetActive(false);
		
		RefModelLoadingObj.SetActive(false);
		
		InitializePlayerUnitDetail();
		// The pictorial-book setup runs second, so if both lookups return data, the pictorial-book
		// unit decides the button state and IsPictorialBook stays true.
		InitializePictorialBoolUnitDetail();

		// ボタンの作動状態を設定する
		SetColliders();
		
		// Computed after the two initializers, because Is3DZoomUnlocked reads IsPictorialBook;
		// this overwrites the label that SetActiveModelViewer wrote.
		RefViewButtonLabel.text = Localization.Get(GetButtonTitleKey());
		
		_isLoadingModel = false;
	}
	
	private void OnFinishScene()
	{
		// モデル画面を非表示にしておく
		RefUnitModelParentObj.SetActive(false);
		
		// 背景の透明度も初期化
		RefUnitModelBackgroundSprite.alpha = 0;
		RefUnitModelZoomedBackgroundSprite.alpha = 0;
	}

	#region For EventTrigger
	/// <summary>
	/// モデルビューワーを閉じる OnClick系ではない。
	/// </summary>
	public void Close()
	{
		// Does nothing when the viewer is already hidden.
		if (IsModelView)
		{
			// 閉じる前にズーム表示だったか
			bool closeFromZoomed = (_modelViewMode == ModelViewMode.Zoom3D);
			
			// モデルビューワーを閉じる
			IsModelView = false;
			SetColliders();
			SetModelViewer(closeFromZoomed);
			
			// Clears the click block even if a load is still pending.
			_isLoadingModel = false;
		}
	}

	public void OnUnitModelViewButtonClick()
	{
		// ロードが終わるまで、ボタンは反応しない
		if (_isLoadingModel)
			return;
		
		if (Is3DZoomUnlocked())
		{
			SetNextViewMode();
		}
		else
		{
			// Without zoom, only None and Normal3D are ever reached.
			IsModelView = !IsModelView;
		}
		
		SetColliders();
		SetModelViewer();
	}
	#endregion

	#region private

	/// <summary>
	/// ボタンの作動状態をセットする
	/// </summary>
	private void SetColliders()
	{
		// 表示モードの値に依存
		switch (_modelViewMode)
		{
		case ModelViewMode.None:
			RefUnitModelBtnCollider.enabled       = false;
			RefUnitModelZoomedBtnCollider.enabled = false;
			break;
		case ModelViewMode.Zoom3D:
			RefUnitModelBtnCollider.enabled       = false;
			RefUnitModelZoomedBtnCollider.enabled = true;
			break;
		case ModelViewMode.Normal3D:
			RefUnitModelBtnCollider.enabled       = true;
			RefUnitModelZoomedBtnCollider.enabled = false;
			break;
		}
	}
	
	/// <summary>
	/// 次の表示モードに変更する
	/// </summary>
	private void SetNextViewMode()
	{
		// Steps through the enum order with wrap-around, None→Zoom3D→Normal3D→None, so the first
		// click on an unlocked unit opens the zoom view directly.
		int nextState = (int)_modelViewMode;
		nextState++;
		
		if (nextState >= System.Enum.GetValues(typeof(ModelViewMode)).Length)
		{
			nextState = 0;
		}
		_modelViewMode = (ModelViewMode)nextState;
	}

    /// <summary>
    /// 表示モードに合わせてモデルビューワーを設定する
    /// </summary>
    private void SetModelViewer(bool closeFromZoomed = false)
    {
        // モデルビューワーのオブジェクトを表示
        RefUnitModelParentObj.SetActive(IsModelView);
		
		// 生きているモデルを削除する
		RefUnitDetailModelCtrl.ModelDestroy();

		// とりあえず最小、ゼロに
		Vector3 zero = Vector3.zero;
		Vector3 one  = Vector3.one;

		if (IsModelView)
		{
			// アニメーションの再生回数を初期化
			AnimationPlayCount = 0;
			
			// 目的の背景 
			var displaySprite = IsIn3DZoom ? RefUnitModelZoomedBackgroundSprite : RefUnitModelBackgroundSprite;
			var hideSprite    = IsIn3DZoom ? RefUnitModelBackgroundSprite : RefUnitModelZoomedBackgroundSprite;
			
			// 不要な背景を消しておく
			displaySprite.gameObject.SetActive(true);
			hideSprite.gameObject.SetActive(false);
			
			// 背景も表示される正式なモデルビューに設定する
			SettingUnitViewData(Localization.Get(GetButtonTitleKey())
				                , zero           // tartScale
				                , one            // endScale
				                , 0              // startAlpha
				                , 1              // endAlpha
			                    , "LoadUnitModel"// callWhenFinished
			                    );

			// 3Dモデルの子オブジェクトを削除する
			DeleteUnnecessaryObject();
		}
		// 元に戻す
		else
		{
			// Hides the loading indicator and plays the tweens in reverse, with no callback.
			RefModelLoadingObj.SetActive(false);
			SettingUnitViewData(Localization.Get(GetButtonTitleKey())
			                    , one    // tartScale
			                    , zero   // endScale
			                    , 1      // startAlpha
			                    , 0      // endAlpha
			                    , string.Empty
			                    // Zoom Modeから元に戻す場合は、
			                    // 閉じるのに使ってる透明度/スケールを使ってほしい。
			                    , closeFromZoomed
			                    );
		}
	}
	
    /// <summary>
    /// ViewButtonに対して、適切なラベル名を返す。
    /// </summary>
    private string GetButtonTitleKey()
    {
        string ret = string.Empty;

        switch (_modelViewMode)
        {
        case ModelViewMode.None:
			// The label names the mode the next click leads to: zoom view from None when unlocked,
			// normal view from Zoom3D, and hide from Normal3D.
			ret = Is3DZoomUnlocked() ? "Detail_3D_Model_Zoom_View" : "Detail_3D_Model_View";
            break;
        case ModelViewMode.Zoom3D:
			ret = "Detail_3D_Model_View";
			break;
        case ModelViewMode.Normal3D:
			ret = "Detail_3D_Model_Hide";
			break;
        }
		
        return ret;
    }
	
	public void OnModelAnimationPlay()
	{
		// モデルが表示されてない時は何もしない
		if (!IsModelView || RefUnitDetailModelCtrl.Model == null)
			return;
		
		// PlayAnimationListにアニメーションが登録されていない場合はスキップ
		if( PlayAnimationList.Count <= 0 )
			return;
		
		// RefUnitDetailModelCtrl.AnimCtrl must exist; the index wraps to 0 after the last entry.
		RefUnitDetailModelCtrl.PlayAnimation(PlayAnimationList[AnimationPlayCount], false);
		
		++AnimationPlayCount;
		
		if (AnimationPlayCount >= PlayAnimationList.Count)
		{
			AnimationPlayCount = 0;
		}
		
		// 存在しないアニメーションはスキップする
		int skipCount = 0;
		// Moves past entries whose clip the model lacks, at most Count steps, so a list with no
		// valid clips still ends. For example, with [A,B,C] and B missing: A plays, the index
		// becomes 1, B is missing so it becomes 2, and C is found.
		while (skipCount < PlayAnimationList.Count && RefUnitDetailModelCtrl.AnimCtrl.RefAnim[RefUnitDetailModelCtrl.AnimCtrl.GetAnimName(PlayAnimationList[AnimationPlayCount])] == null)
		{
			++skipCount;
			++AnimationPlayCount;
			
			if (AnimationPlayCount >= PlayAnimationList.Count)
			{
				AnimationPlayCount = 0;
			}
		}
	}
	
	private void InitializePlayerUnitDetail()
	{
		DRDataPlayerUnitInstance playerUnit = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		// Returns early when no player unit is selected.
		if (playerUnit == null)
			return;

		RefUnitModelParentObj.SetActive(false);
		// The unit's ShowModel flag decides whether the view button appears.
		SetActiveModelViewer(playerUnit.PlayerUnitBase.ShowModel);
	}
	
	private void InitializePictorialBoolUnitDetail()
	{
		DRDataPlayerUnitBase unitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if (unitData == null)
			return;

		IsPictorialBook = true;

		RefUnitModelParentObj.SetActive(false);
		SetActiveModelViewer(unitData.ShowModel);
	}

	private void SetActiveModelViewer(bool active)
	{
        // Both backgrounds are made transparent whether or not the button is shown.
        RefUnitModelBackgroundSprite.alpha = 0;
		RefUnitModelZoomedBackgroundSprite.alpha = 0;
		
		if (!active)
		{
			RefViewButtonObj.SetActive(false);
            return;
		}
		
		RefViewButtonObj.SetActive(true);
		RefViewButtonLabel.text = Localization.Get("Detail_3D_Model_View");
	}
	
	private void LoadUnitModel()
	{
		// モデルの背景に合わせてモーダルの座標を修正する
		if (IsIn3DZoom)
		{
			Vector3 mposition = RefModelLoadingObj.transform.localPosition;
			// Places the loading indicator over the zoomed background; the else branch places it
			// over the normal one.
			mposition.x = -238.0f;
			mposition.y = -250.0f;
			RefModelLoadingObj.transform.localPosition = mposition;
		}
		else
		{
			Vector3 mposition = RefModelLoadingObj.transform.localPosition;
			mposition.x = 0.0f;
			mposition.y = -150.0f;
			RefModelLoadingObj.transform.localPosition = mposition;
		}
		RefModelLoadingObj.SetActive(true);
		
		// ズーム表示かどうかで、モデルのスケールを決定する
		float unitModelScaleSize = IsIn3DZoom ? 2.6f : 1.0f;

		if (IsPictorialBook)
		{
			if( DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail() != null )
			{
				// Set before the request, so clicks are blocked until the callback; when no unit
				// data is found, no request is made and the flag stays false.
				_isLoadingModel = true;
				RefUnitDetailModelCtrl.SettingPictorialBookUnitModel( DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail(),
				                                                      unitModelScaleSize,
				                                                      OnCompleteLoadModel );
			}
		}
		else
		{
			if( DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail() != null )
			{
				_isLoadingModel = true;
				RefUnitDetailModelCtrl.SettingUserUnitModel( DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail(),
				                                             unitModelScaleSize, // とりあえず
				                                             OnCompleteLoadModel
				                                            );
				
			}
		}
	}
	
    private void OnCompleteLoadModel()
    {
        // ロード完了、ボタンを再度有効にする
        _isLoadingModel = false;
    }

	private void SettingUnitViewData(string buttonTitle, 
	                                 Vector3 startScale, 
	                                 Vector3 endScale, 
	                                 float startAlpha, 
	                                 float endAlpha, 
	                                 string callWhenFinished,
	                                 bool closeFromZoomed = false)
	{
		RefViewButtonLabel.text = buttonTitle;
		
		// The tween pair follows the current mode, and is switched to the zoomed pair when closing
		// from zoom.
		TweenScale tweenScale  = IsIn3DZoom ? RefUnitModelZoomedBackgroundTweenScale : RefUnitModelBackgroundTweenScale;
		TweenAlpha tweenAlpha  = IsIn3DZoom ? RefUnitModelZoomedBackgroundTweenAlpha : RefUnitModelBackgroundTweenAlpha;

		if (closeFromZoomed)
		{
			tweenScale = RefUnitModelZoomedBackgroundTweenScale;
			tweenAlpha = RefUnitModelZoomedBackgroundTweenAlpha;
		}
		
		
		// モデルビューの座標を修正する
		if (IsIn3DZoom)
		{
			// Moves the model parent to match the zoomed background; the else branch matches the
			// normal one.
			Vector3 mposition = RefUnitModelParentObj.transform.localPosition;
			mposition.x = -238.0f;
			mposition.y = -220.0f;
			RefUnitModelParentObj.transform.localPosition = mposition;
		}
		else
		{
			Vector3 mposition = RefUnitModelParentObj.transform.localPosition;
			mposition.x = 0.0f;
			mposition.y = -110.0f;
			RefUnitModelParentObj.transform.localPosition = mposition;
		}
		
		// Only the scale tween carries the finish callback, which targets this gameObject.
		DRCommonUIUtility.PlayTweenScale(tweenScale, startScale, endScale, gameObject, callWhenFinished);
		DRCommonUIUtility.PlayTweenAlpha(tweenAlpha, startAlpha, endAlpha, null, string.Empty);
	}
	
	/// <summary>
	/// 生成したゲームオブジェクトを全て消す。
	/// Model表示する際に毎回行う、
	/// 2D座標に合わせることだけを考えてるので子部品を削除しても支障はない。
	/// </summary>
	private void DeleteUnnecessaryObject()
	{
		// Nothing to remove when RefUnitDetailModelCtrl has no children.
		if (RefUnitDetailModelCtrl.gameObject.transform.childCount <= 0)
			return;

		// Collects every Transform below RefUnitDetailModelCtrl, its own included, and destroys
		// each object not named "Model"; an object named "Model" is only skipped itself, since its
		// children are still in the array.
		Transform[] transforms = RefUnitDetailModelCtrl.gameObject.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			if (transforms[i].gameObject.name == "Model")
				continue;

			Destroy(transforms[i].gameObject);
		}
	}
	
    /// <summary>
    /// 3Dズーム表示が解放されているか
    /// </summary>
    private bool Is3DZoomUnlocked()
    {
		// Trusty comes from the encyclopedia entry or from the unit instance, depending on
		// IsPictorialBook; the selected data is read without a null check, so it must exist, and
		// the table lookup decides the unlock.
		int trusty = 0;
		if (IsPictorialBook)
		{
			DRDataPlayerUnitBase playerUnitBase = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
			trusty = playerUnitBase.EncyclopediaEntry.Trusty ;
		}
		else
		{
			DRDataPlayerUnitInstance playerUnit = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
			trusty = playerUnit.Trusty;
		}
		
		return DRDataManager.Instance.TableManager.Is3DZoomUnlocked(trusty);
    }

    #endregion
}
