/*
 * Base class for synthesis effect objects that puts unit materials onto named children in its
 * hierarchy. On Start it runs the overridable Init and then Create. Create gives the base unit's
 * material to "MainUnit00" and each material unit's material to the slots "Unit_00" to "Unit_04",
 * hiding slots with no data. The materials come from the static DRSyntheticDirectionMaterialData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 演出用オブジェクト初期化処理基底クラス
/// </summary>
public abstract class DRSyntheticDemoInitializer : MonoBehaviour 
{
	protected DRData.DRDataPlayerUnitInstance SelectBaseUnitData;
	protected List<DRData.DRDataPlayerUnitInstance> SelectMaterialUnitDataList;

	protected List< GameObject > DemoObjArray = new List<GameObject>();

	protected virtual void Start () 
	{
		// Init runs before Create, so data passed to SetBaseUnitData or SetMaterialUnitData inside
		// Init is there when the icons are set.
		Init();
		Create();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Init()
	{

	}

	/// <summary>
	/// 作成
	/// </summary>
	protected void Create()
	{
		CreateUnitIconPrefab();                         
		CreateMaterialUnitIconPrefab();                 
	}

	protected void SetBaseUnitData( DRData.DRDataPlayerUnitInstance inst )
	{
		SelectBaseUnitData = inst;
	}

	protected void SetMaterialUnitData( List< DRData.DRDataPlayerUnitInstance > inst )
	{
		SelectMaterialUnitDataList = inst;
	}

	protected virtual void CreateUnitIconPrefab()
	{
		if( SelectBaseUnitData == null ) { return; } 

		GameObject ChildObj = SearchUnitObj( this.gameObject , "MainUnit00" );

		if( ChildObj == null ) { return; }

		SetBaseUnitIconData( ChildObj );
	}

	protected virtual void CreateMaterialUnitIconPrefab()
	{
		if( SelectMaterialUnitDataList == null || SelectMaterialUnitDataList.Count == 0 ) { return; }

		int MaterialUnitCount = SelectMaterialUnitDataList.Count;

		// Five slots are fixed. For example, 3 material units fill Unit_00 to Unit_02 and hide
		// Unit_03 and Unit_04.
		for( int childIndex = 0; childIndex < 5; childIndex++ )
		{
			GameObject ChildObj = SearchUnitObj( this.gameObject , "Unit_" + childIndex.ToString( "D2" ) );
			
			if( ChildObj == null ) { continue; }
			
			if( childIndex > MaterialUnitCount - 1 )
			{
				if( ChildObj.activeSelf )
				{
					ChildObj.SetActive( false );
				}
				continue;
			}

			SetMaterialUnitIconData( ChildObj , childIndex );
			// Every slot with data is added, even one that SetMaterialUnitIconData hid for lack of
			// a material.
			DemoObjArray.Add( ChildObj );
		}
	}

	/// <summary>
	/// 指定したオブジェクトを階層から探して返す
	/// </summary>
	protected GameObject SearchUnitObj( GameObject searchRoot , string ObjName )
	{
		// Direct children are checked first, then each child's subtree depth-first; the first
		// match is returned.
		if( searchRoot.transform.Find( ObjName ) != null )
		{
			return searchRoot.transform.Find( ObjName ).gameObject;
		}
		
		for( int childIndex = 0; childIndex < searchRoot.transform.childCount; childIndex++ )
		{
			if( searchRoot.transform.GetChild( childIndex ) != null )
			{
				GameObject RefObj = SearchUnitObj( searchRoot.transform.GetChild( childIndex ).gameObject , ObjName );

				if( RefObj != null ) { return RefObj; }
			}
		}
		
		return null;
	}

	protected void SetBaseUnitIconData( GameObject IconObj )
	{
		// A UITexture anywhere below the icon takes the material first; otherwise a MeshRenderer
		// on the icon itself is used, if present.
		UITexture FrameUITex = IconObj.GetComponentInChildren< UITexture >();
		if ( FrameUITex == null )
		{
			MeshRenderer DungeonMeshRenderer = IconObj.GetComponent< MeshRenderer >();
			
			if ( DungeonMeshRenderer )
			{
				DungeonMeshRenderer.material = DRSyntheticDirectionMaterialData.BaseUnitFullTex;
			}
		}
		else
		{
			FrameUITex.material = DRSyntheticDirectionMaterialData.BaseUnitFullTex;
		}
	}

	protected void SetMaterialUnitIconData( GameObject IconObj , int Num )
	{
		// A slot index past the material list hides the slot instead of assigning a material.
		if( Num >= DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count )
		{
			if( IconObj.activeSelf )
			{
				IconObj.SetActive( false );
			}

			return;
		}

		MeshRenderer ItemMeshRenderer = IconObj.GetComponent< MeshRenderer >();
		ItemMeshRenderer.material = DRSyntheticDirectionMaterialData.MaterialUnitIcons[ Num ];
	}
}
