/*
 * Base MonoBehaviour for a unit model shown in the UI, which pairs the loaded 3D model with a
 * DRUIViewUnitAnimationCtrl and a facial animation controller. Unit data comes either as an
 * instance (UnitData) or as a base record (UnitBaseData), and NowUnitModelType picks which one the
 * animation controller reads. Subclasses call LoadCharacter to feed a DRCustomCharacterInfo to the
 * DRCustomCharacterLoader on the same object. They then call SetUpModelData to adopt the model,
 * set layers, create the controllers, copy the weapon types, set up renderers and start the first
 * clip. playAnimType remembers the last requested clip, so SetActiveModel can replay it when the
 * model is shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using AnimType = DRConstant.AnimType;


/// <summary>
/// ｹﾞｰﾑｷｬﾗｸﾀｰの表示に関するｺﾝﾄﾛｰﾗの基礎
/// </summary>
public class DRUnitModelUIViewControlBase : MonoBehaviour
{
	/// <summary>
	/// Default local placement applied by SetUpModelTransform: scale 60 on each axis, turned 180
	/// degrees about Y, and offset by -60 on Y and Z.
	/// </summary>
	[Serializable]
	public class ModelTransform
	{
		public Vector3 ModelPosition		= new Vector3( 0.0f,-60.0f,-60.0f ) ;
		public Vector3 ModelRotation		= new Vector3( 0.0f,180.0f,0.0f ) ;
		public Vector3 ModelScale			= new Vector3( 60.0f,60.0f,60.0f ) ;
	}
		
	/// <summary>キャラクターモデルのデータタイプ</summary>
	public enum UnitModelTypeID
	{
		InstanceUnitData,
		BaseUnitData,
	}


	#region 変数
	protected DRCharacterManager Mg ;

	/// <summary>現在のｺﾏﾝﾄﾞの種類</summary>
	protected DRConstant.PlayerCmdType NowCmdType ;
	
	/// <summary>ｺﾏﾝﾄﾞﾘｽﾄ</summary>
	protected Stack<DRCharacterCmdBase> CmdList = new Stack<DRCharacterCmdBase>() ;
	/// <summary>ｺﾏﾝﾄﾞﾘｽﾄ</summary>
	public Stack<DRCharacterCmdBase> RefCmdList
	{
		set { CmdList = value ; }
		get { return CmdList ; }
	}
	/// <summary>
	/// 最後に積んだコマンドを得る
	/// </summary>
	public DRCharacterCmdBase NowCmd
	{
		get
		{
			// 要素が一つでもあれば
			if ( 0 < RefCmdList.Count )
			{
				// Peek returns the newest command without removing it; on an empty stack the guard
				// returns null instead of letting Peek throw.
				return RefCmdList.Peek(); // 最後に積まれたコマンドのデータだけ返す
			}
			return null ;
		}
	}

	/// <summary>
	/// キャラクターマネージャー
	/// </summary>
	public DRCharacterManager Manager
	{
		get { return Mg ; }
		set { Mg = value ; }
	}
	
	/// <summary>
	/// キャラの本体の実態。3Dモデル
	/// </summary>
	public GameObject Model
	{
		protected	set ;
		get ;
	}

	/// <summary>
	/// モデルだけのViewのコントローラー
	/// </summary>
	public GameObject CtrlsObj
	{
		protected set ;
		get ;
	}

	/// <summary>
	/// 描画変更用。
	/// </summary>
	public List<Renderer> RefRenderers
	{
		protected set ;
		get ;
	}
	
	/// <summary>
	/// キャラクターのアニメーションの管理の実態
	/// </summary>
	public DRUIViewUnitAnimationCtrl AnimCtrl
	{
		protected set ;
		get ;
	}
	/// <summary>
	/// 表情。横にある表情　フェイシャルアミメーションのためのコントローラー
	/// </summary>
	public DRFacialAnimationCtrl FacialAnimCtrl
	{
		protected set ;
		get ;
	}

	/// <summary>
	/// アニメーション操作用。
	/// </summary>
	public DRData.DRDataPlayerUnitInstance UnitData ;

	/// <summary>
	/// Read instead of UnitData when NowUnitModelType is BaseUnitData.
	/// </summary>
	public DRData.DRDataPlayerUnitBase UnitBaseData ;

	/// <summary>
	/// ベースクラスを取っていたが、
	/// UnitDataとBaseUnitDataクラスの違いで、継承関係なく二つを一つのモデルに当てるため、
	/// それぞれをフィールド変数で持たせ切り替えて使うようにする
	/// </summary>
	protected UnitModelTypeID UnitModelType ;
	/// <summary>
	/// 使用するモデルのTYPE
	/// ０：UnitDataクラス	|	１：UnitBaseDataクラス
	/// </summary>
	public UnitModelTypeID NowUnitModelType
	{
		set { UnitModelType = value ; }
		get { return UnitModelType ; }
	}

	/// <summary>
	/// ズドンのタイミングでの武器タイプ
	/// </summary>
	public string ShotWeaponType
	{
		protected set ;
		get ;
	}

	/// <summary>
	/// 攻撃のタイミングでの武器タイプ
	/// </summary>
	public string AttackWeaponType
	{
		protected set ;
		get ;
	}
	
	/// <summary>
	/// 現在のアニメーションの種類は何か
	/// </summary>
	protected AnimType playAnimType ;
	#endregion
	
	/// <summary>
	/// プレイヤーかどうか
	/// </summary>
	/// <returns>プレイヤーかどうかのフラグを返す。</returns>
	public bool IsPlayer()
	{
		return true ;
	}
	
	/// <summary>
	/// モデルのアクティブ状態を切り替える
	/// </summary>
	/// <param name="isActive">アクティブにするフラグ</param>
	public void SetActiveModel(bool isActive)
	{
		// Nothing happens until a model has been set up, and again after ModelDestroy.
		if ( Model == null )
		{
			return ;
		}
		// 活性化する必要があるときだけ実行
		if ( Model.activeSelf == false && isActive == true )
		{
			if ( AnimCtrl == null )
			{
				AnimCtrl = new DRUIViewUnitAnimationCtrl() ;
				AnimCtrl.Init(this) ;
			}
			// 矢面に表示される時だけ
			PlayAnimation(playAnimType, true);
		}
		Model.SetActive( isActive );
	}

	/// <summary>
	/// ユニットのモデルオブジェクトの削除
	/// </summary>
	public void ModelDestroy()
	{
		if ( Model == null )
		{
			return ;
		}
		// Destroy takes effect at the end of the frame; nulling Model at once turns later
		// SetActiveModel and ModelDestroy calls into no-ops.
		Destroy(Model) ;
		Model = null ;
	}
	

    /// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="animType">アニメーションの種類</param>
    /// <param name="crossFade">クロスフレード処理を行うか</param>
	public void PlayAnimation(AnimType animType, bool crossFade = true )
	{
		// Stored so that SetActiveModel can replay it later; AnimCtrl must already exist, and the
		// clip is always requested with a cross-fade.
		playAnimType = animType ;
		AnimCtrl.PlayAnim( animType, true );
	}

	/// <summary>
	/// 指定したオブジェクトを指定スケールに変える、キャラの倍率じゃない方を
	/// </summary>
	/// <param name="scale">指定したスケール値</param>
	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, scale) ;
	}
	

	/// <summary>
	/// ユニットモデルのTransformを取得する
	/// </summary>
	/// <returns>ユニットモデルのTransform</returns>
	public Transform GetUnitModelTransform()
	{
		Transform modelTrans = null ;
		// Searches direct children only and returns the first whose name contains "chr_", or null
		// if there is none.
		foreach( Transform model in transform )
		{
			// 「chr_」が含まれているか
			if ( model.gameObject.name.Contains( "chr_" ) == true )
			{
				modelTrans = model ;
				break ;
			}
		}
		
		return modelTrans ;
	}
	
	protected virtual void InitRenderer( GameObject refModelObj )
	{
		// Rebuilt on every call, replacing any earlier list.
		RefRenderers = new List<Renderer>() ;
		
		Renderer[] renderers = refModelObj.GetComponentsInChildren<Renderer>() ;
		foreach( Renderer renderer in renderers )
		{
			RefRenderers.Add( renderer ) ;
		}



		// The colour is written through each renderer's material property, and then the shader is
		// replaced on each of its shared materials.
		SetMeshRenderVirtexColor( DRConstant.CharacterDefaultColor ) ;
		
		foreach( Renderer r in RefRenderers )
		{
			foreach( Material m in r.sharedMaterials )
			{
				m.shader = Shader.Find ("CC2/Character/VertexColoredAlpha");
			}
		}
		
	}
	protected void SetMeshRenderVirtexColor( Color setColor )
	{
		foreach( Renderer r in RefRenderers )
		{
			r.material.SetColor( "_Color", setColor ) ;
		}
	}


	/// <summary>
	/// キャラクターの読込
	/// </summary>
	protected void LoadCharacter(DRData.DRDataPlayerUnitBase unitData)
	{
		// The face texture argument is SortOrder only when the unit uses a unique face texture,
		// otherwise -1; the size is always M.
		DRCustomCharacterInfo info = new DRCustomCharacterInfo
			(
				unitData.Class,
				unitData.Element,
				DRData.EUnitSize.M,
				unitData.Rank,
				unitData.ModelBodyID,
				unitData.SkeletonID,
				unitData.IsUseUniqueModelFaceTexture ? unitData.SortOrder : -1,
				unitData.SortOrder,
				unitData.SortOrder,
				unitData.IsModelCasting,
				unitData.IsHumanoid
			);
		DRCustomCharacterLoader loader = this.gameObject.GetComponent<DRCustomCharacterLoader>();
		// Load and then ReLoad on the loader component of this object; SetUpModelData later reads
		// that loader's CharacterInfo and Character.
		loader.Load( info ) ;
		loader.ReLoad() ;
	}
	
	/// <summary>
	/// キャラクターの読込
	/// </summary>
	protected void LoadCharacter(DRData.DRDataPlayerUnitInstance unitData)
	{
		// Same construction as the base-data overload, taking the values from instance data.
		DRCustomCharacterInfo info = new DRCustomCharacterInfo
		(
			unitData.Class,
			unitData.Element,
			DRData.EUnitSize.M,
			unitData.Rank,
			unitData.ModelBodyID,
			unitData.SkeletonID,
			unitData.IsUseUniqueModelFaceTexture ? unitData.SortOrder : -1,
			unitData.SortOrder,
			unitData.SortOrder,
			unitData.IsModelCasting,
			unitData.IsHumanoid
		);
		DRCustomCharacterLoader loader = this.gameObject.GetComponent<DRCustomCharacterLoader>();
		loader.Load( info ) ;
		loader.ReLoad() ;
	}
		
	/// <summary>
	/// モデル両方に適用するセットアップメソッド
	/// </summary>
	/// <param name="playerModelObj">モデルのゲームオブジェクト</param>
	/// <param name="layerName">レイヤー名</param>
	/// <param name="animType">アニメーションタイプ</param>
	protected void SetUpModelData(GameObject playerModelObj, string layerName, AnimType animType = AnimType.Natual)
	{
		// Order matters: AnimCtrl is created and the weapon types are copied before the first clip
		// plays, because GetAnimName reads both.
		Model = playerModelObj;
		
		ChangeModelObjectLayer(layerName);
		
		// Resets this object's own local position, not the model's.
		transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		SetUpAnimationController(playerModelObj);
		DRCustomCharacterLoader modelLoader = GetComponent<DRCustomCharacterLoader>();

		ShotWeaponType = modelLoader.CharacterInfo.ShotWeaponType ;
		AttackWeaponType = modelLoader.CharacterInfo.AttackWeaponType ;

		// Renderers are collected from the loader's Character, not from playerModelObj.
		InitRenderer( modelLoader.Character ) ;
		
		playAnimType = animType ;
		PlayAnimation(playAnimType, true) ;

	}
	
	protected void ChangeModelObjectLayer(string layerName)
	{
		// Only Model, its children and its grandchildren get the layer; deeper descendants keep
		// theirs.
		Model.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform t in Model.transform)
		{
			t.gameObject.layer = LayerMask.NameToLayer(layerName);
			foreach (Transform tt in t)
			{
				tt.gameObject.layer = LayerMask.NameToLayer(layerName);
			}
		}
	}
	
	protected void SetUpModelTransform(ModelTransform modelTransform)
	{
		Model.transform.localPosition = modelTransform.ModelPosition;
		// The rotation is given as Euler angles in degrees.
		Model.transform.localRotation = Quaternion.Euler(modelTransform.ModelRotation);
		Model.transform.localScale    = modelTransform.ModelScale;
	}
	
	protected void SetUpAnimationController(GameObject playerModelObj)
	{
		// Replaces any existing AnimCtrl; Init reads NowUnitModelType and the unit data, so those
		// must be set before this runs.
		AnimCtrl = new DRUIViewUnitAnimationCtrl();
		AnimCtrl.Init(this);
		
		FacialAnimCtrl = new DRFacialAnimationCtrl();
		// The DRFacialAnimation is taken from the model's children and runs in the PlayerUnit time
		// group.
		FacialAnimCtrl.Init( playerModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.PlayerUnit );
	}


}
