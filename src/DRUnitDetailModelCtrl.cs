/*
 * Drives a unit's 3D model on top of DRUnitModelUIViewControlBase. A Setting...UnitModel call
 * destroys the old model and starts loading either a player-owned unit or a base unit. When
 * OnGenerateFinished receives the created model, it applies the class-specific transform, caches
 * the materials and runs the stored completion action. Update ticks the animation controller,
 * restarts the natural animation when nothing plays, and eases the yaw toward _toAngle unless a
 * swipe is in progress. Swipe callbacks turn the model directly while dragging and then hand a
 * target angle to that easing. Transparency is applied to the cached materials, either directly or
 * through a tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;
using static DRConstant;

public class DRUnitDetailModelCtrl : DRUnitModelUIViewControlBase
{
	#region consts.
	
	private static readonly float INIT_ANGLE = 180f;
	
	#endregion

	#region public field
	
	public List<ModelTransform> ClassModelTransformList = new List<ModelTransform>();

	#endregion
	
	#region private field
	
	/// <summary>
	/// _rotateFactor turns the released swipe distance into degrees of extra turn; _lerpTime is the
	/// easing length in seconds, and _currentLerpTime is the time spent so far.
	/// </summary>
	private float _rotateFactor = 1.2f;
	private float _lerpTime = 0.55f;
	private float _currentLerpTime;
	/// <summary>
	/// These are the easing endpoints in degrees of yaw; both start at INIT_ANGLE, so the model
	/// holds 180 degrees until another target is set.
	/// </summary>
	private float _fromAngle = INIT_ANGLE;
	private float _toAngle = INIT_ANGLE;
	private float _swipeStartAngle;
	
	/// <summary>
	/// While this is true, RotateModel leaves the rotation to OnSwiping.
	/// </summary>
	private bool _isSwiping = false;

	private System.Action _onCompleteLoadAction;

	/// <summary>
	/// Holds the current model's skinned-mesh materials; SetTransparent and GetTransparent work
	/// only on this list.
	/// </summary>
	private List<Material> _materials;

	private DRSimpleTween _modelAlphaTween;
	
	#endregion
	
	#region Unity methods

	void Update()
	{
		if (AnimCtrl != null)
		{
			AnimCtrl.Update();
			
			// Once an animation ends, the natural animation is started again, so it stays the
			// fallback state.
			if (Model != null && AnimCtrl.IsPlayingAnim() == false)
			{
				PlayAnimation(AnimType.Natual, true);
			}
		}
		
		// 回転
		RotateModel();
	}
	
	#endregion
	
	#region public method

	//　シーンが開始されたとき
	private void OnStartScene()
	{
		CtrlsObj = base.gameObject.transform.parent.gameObject;
		// The parent object goes on the 2DDefault layer, the same layer SetUpModelData gives the
		// model.
		CtrlsObj.layer = LayerMask.NameToLayer("2DDefault");
		if (_modelAlphaTween == null)
		{
			// The tween component is added only once, so repeated scene starts reuse it.
			_modelAlphaTween = base.gameObject.AddComponent<DRSimpleTween>();
		}
	}
	
	// シーンが終了したとき
	private void OnFinishScene()
	{
		// アセットを解放する(UnityEngine.Objectを継承しているやつ)
		ModelDestroy();

		_isSwiping = false;

		// 終了時にはTweenを停止しないと予期せぬ挙動
		if (_modelAlphaTween != null)
		{
			_modelAlphaTween.StopTween();
		}
	}
	
	public void SettingUserUnitModel(DRData.DRDataPlayerUnitInstance unitData, float scale, System.Action onCompleteLoadAction = null)
	{
		UnitModelType = DRUnitModelUIViewControlBase.UnitModelTypeID.InstanceUnitData;
		
		// The callback waits here until OnGenerateFinished runs; the pictorial-book setter writes
		// the same field, so the latest setting call wins.
		_onCompleteLoadAction = onCompleteLoadAction;

		// The previous model is destroyed and a fresh command stack is made before the new unit
		// loads, so nothing from the previous unit carries over.
		ModelDestroy();

		UnitData = unitData;
		CmdList = new Stack<DRCharacterCmdBase>();
		LoadCharacter(UnitData);

		// 拡大率
		SetScale(scale);
	}

	public void SettingPictorialBookUnitModel(DRData.DRDataPlayerUnitBase unitData, float scale, System.Action onCompleteLoadAction = null)
	{
		UnitModelType = DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData;

		_onCompleteLoadAction = onCompleteLoadAction;

		ModelDestroy();

		UnitBaseData = unitData;
		CmdList = new Stack<DRCharacterCmdBase>();
		LoadCharacter(UnitBaseData);

		// 拡大率
		SetScale(scale);
	}

	public void OnSwipeStart()
	{
		// The yaw at touch-down is the reference: OnSwiping subtracts the total horizontal drag
		// from it, one degree per unit of drag.
		_swipeStartAngle = Model.transform.rotation.eulerAngles.y;
		_isSwiping = true;
	}

	public void OnSwiping()
	{
		var angle = _swipeStartAngle - SwipeTrigger.current.total.x;
		Model.transform.rotation = Quaternion.Euler(0f, angle, 0f);
	}

	public void OnSwipeLeft()
	{
		_isSwiping = false;
		// After release the model eases on by the drag total times _rotateFactor: a total of 50
		// sets the target 60 degrees below the current yaw.
		SetRotationAngle(SwipeTrigger.current.total.x);
	}

	public void OnSwipeRight()
	{
		_isSwiping = false;
		SetRotationAngle(SwipeTrigger.current.total.x);
	}

	public void RotateTo(float angle)
	{
		_currentLerpTime = 0;
		// Resetting the timer and starting from the current yaw restarts the easing, which
		// RotateModel runs over _lerpTime.
		_fromAngle = Model.transform.rotation.eulerAngles.y;
		_toAngle = angle;
	}

	public void SetFace(FacialAnimType animType)
	{
		FacialAnimCtrl.PlayAnim(animType);
	}
	
	#endregion
	
	#region private method
	
	protected void OnGenerateFinished(GameObject playerModelObj)
	{
		SetUpModelData(playerModelObj, "2DDefault", AnimType.Natual);

		if (_materials != null)
		{
			_materials.Clear();
		}

		// modelのmaterialがキャッシュされていないので
		// base.GenerateModelのなかでmodelの作成を完了させてから
		// 呼びだないといけない
		_materials = GetModelMaterials();

		// Entry i serves class ID i + 1, and both SetUp methods return unless that ID equals the
		// unit's class, so at most one entry is applied.
		for (int i = 0; i < ClassModelTransformList.Count; i++)
		{
			if (UnitModelType == UnitModelTypeID.InstanceUnitData)
			{
				// Every class entry is copied; only humanoid golems get their scale enlarged.
				ModelTransform classTransform = new ModelTransform();
				classTransform.ModelPosition = ClassModelTransformList[i].ModelPosition;
				classTransform.ModelRotation = ClassModelTransformList[i].ModelRotation;
				classTransform.ModelScale = ClassModelTransformList[i].ModelScale;
				if (UnitData.Class == EClass.Golem && UnitData.IsHumanoid)
				{
					classTransform.ModelScale *= 1.1f;
				}
				SetUpUserUnitTransform(i + 1, classTransform);
			}
			else if (UnitModelType == UnitModelTypeID.BaseUnitData)
			{
				SetUpPictorialBookUnitTransform(i + 1, ClassModelTransformList[i]);
			}
		}
		// Easing restarts from the loaded model's yaw toward INIT_ANGLE, so each new model turns
		// to 180 degrees.
		_fromAngle = Model.transform.rotation.eulerAngles.y;
		_toAngle = INIT_ANGLE;

		if (_onCompleteLoadAction != null)
		{
			_onCompleteLoadAction.Invoke();
		}
	}
	
	private void SetUpUserUnitTransform(int classID, ModelTransform modelTransform)
	{
		if (UnitData == null)
		{
			return;
		}
		
		if (classID != (int)UnitData.Class)
		{
			return;
		}
		
		SetUpModelTransform(modelTransform);
	}

	private void SetUpPictorialBookUnitTransform(int classID, ModelTransform modelTransform)
	{
		if (UnitBaseData == null)
		{
			return;
		}

		if (classID != (int)UnitBaseData.Class)
		{
			return;
		}

		SetUpModelTransform(modelTransform);
	}
	
	private void SetRotationAngle(float angle)
	{
		_currentLerpTime = 0;
		_fromAngle = Model.transform.rotation.eulerAngles.y;
		_toAngle = Model.transform.rotation.eulerAngles.y - angle * _rotateFactor;
	}
	
	private void RotateModel()
	{
		if (Model == null || _isSwiping)
		{
			return;
		}
		
		_currentLerpTime += Time.deltaTime;
		// Clamping holds progress at 1, so once the easing ends the model is set to _toAngle every
		// frame.
		if (_currentLerpTime > _lerpTime)
		{
			_currentLerpTime = _lerpTime;
		}
		
		var progress = _currentLerpTime / _lerpTime;
		// sin(p·π/2) starts fast and slows near the end: halfway through the time (p = 0.5), about
		// 71% of the turn is done.
		progress = Mathf.Sin(progress * Mathf.PI * 0.5f);
		
		var newAngle = Mathf.Lerp(_fromAngle, _toAngle, progress);
		Model.transform.rotation = Quaternion.Euler(0f, newAngle, 0f);
	}

	/// <summary>
	/// 細部演出用に、飛転するアルファ補正
	/// </summary>
	public void SetTransparent(float value)
	{
		if (_materials == null)
		{
			return;
		}

		foreach (var material in _materials)
		{
			if (material != null)
			{
				Color color = material.color;
				color.a = value;
				material.color = color;
			}
		}
	}

	public float GetTransparent()
	{
		// Returns 0 when no model materials were gathered, but 1 when the list holds no non-null
		// material.
		if (_materials == null)
		{
			return 0;
		}

		foreach (var material in _materials)
		{
			// The first non-null material's alpha stands for the whole model.
			if (material != null)
			{
				Color color = material.color;
				return color.a;
			}
		}
		return 1;
	}

	private List<Material> GetModelMaterials()
	{
		List<Material> materials = new List<Material>();
		var renderers = Model.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		foreach (SkinnedMeshRenderer renderer in renderers)
		{
			// Unity's renderer.materials gives per-renderer instances, so alpha edits touch this
			// model's materials rather than shared assets.
			foreach (Material material in renderer.materials)
			{
				materials.Add(material);
			}
		}

		return materials;
	}

	/// <summary>
	/// _modelAlphaTween is created in OnStartScene; SetTransparent is handed to the tween to apply
	/// its values.
	/// </summary>
	public void StartAlphaTween(float from, float to, float duration)
	{
		// tween開始
		_modelAlphaTween.StartTween(from, to, duration, SetTransparent);
	}

	#endregion
}
