/*
 * Runs the evolution demo scene. After the base initialization it assigns the selected evolution
 * base unit. It then fills five fixed slots named "Unit_00" to "Unit_04" with material icon
 * materials, hides slots past the material count, and adds each filled slot to DemoObjArray. When
 * the unit texture tween finishes, the referenced unit renderer's object is hidden.
 */
using UnityEngine;

public class DRRevolutionDemoInitializer : DRSyntheticDemoInitializer
{
	[SerializeField]
	private MeshRenderer RefUnitMeshRenderer;					// ユニット

	// ########################## オーバーライド関数 ##########################
	protected override void Init()
	{
		base.Init();
		SetBaseUnitData( DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData );
	}

	// ########################## 関数 ##########################
	protected override void CreateMaterialUnitIconPrefab()
	{
		// With no material icons it returns before touching any slot, so every slot keeps its
		// current active state.
		if( DRSyntheticDirectionMaterialData.MaterialUnitIcons == null || DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count == 0 ){ return; }
		int UnitCount = DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count;

		//演出上5体固定のため、
		for( int i=0; i<5; i++ ){
			GameObject SlotObj = SearchUnitObj( gameObject, "Unit_" + i.ToString( "D2" ) );
			if( SlotObj == null ){ continue; }
			
			// Example: with 3 icons UnitCount - 1 is 2, so Unit_00 to Unit_02 get materials and
			// Unit_03 and Unit_04 are hidden.
			if( i > UnitCount - 1 ){
                if( SlotObj.activeSelf ){ SlotObj.SetActive( false ); }
			} else {
				SetMaterial( SlotObj, i );
				DemoObjArray.Add( SlotObj );
			}
		}
	}

	private void SetMaterial( GameObject IconObj, int IconIndex ){
		// An out-of-range index hides the icon instead of indexing past the list.
		if( IconIndex >= DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count ){
			if( IconObj.activeSelf ){ IconObj.SetActive( false ); }
			return;
		}

		MeshRenderer SlotRenderer = IconObj.GetComponent<MeshRenderer>();
		SlotRenderer.material = DRSyntheticDirectionMaterialData.MaterialUnitIcons[ IconIndex ];
	}

	public void OnFinishedUnitTextureTween()
	{
		RefUnitMeshRenderer.gameObject.SetActive( false );
	}
}
