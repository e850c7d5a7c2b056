/*
 * Loads a player unit's character model, hands it to the battle scene, and recolors and reshades
 * its materials. Init stores the base unit id and sets Loading. LoadUnitModel turns that unit's
 * base data into a DRCustomCharacterInfo and passes it to the DRCustomCharacterLoader on this
 * GameObject. When OnGenerateFinished receives the model, it places it under the player parent,
 * sets up the renderers of the loader's Character, and only then clears Loading. OnDestroy removes
 * the model if one was set.
 */
using UnityEngine;

using System.Collections.Generic;

using DRData;

public class DRRecycleUnitModelCtrl : MonoBehaviour
{
    public GameObject UnitModel { get; private set; }
    public bool Loading { get; private set; }

    public long BaseUnitId { get; set; }

    private List<Material> CachedSharedMaterials { get; set; }

    public void Init (long baseUnitId)
    {
        Loading = true;
        BaseUnitId = baseUnitId;
    }
    
    public void LoadUnitModel() 
    {
        
        DRDataPlayerUnitBase dataPlayerBase = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(BaseUnitId);
        // Size is always M. The face texture argument is SortOrder only when
        // IsUseUniqueModelFaceTexture is true; otherwise it is -1.
        DRCustomCharacterInfo data = new DRCustomCharacterInfo(
            dataPlayerBase.Class,
            dataPlayerBase.Element,
            EUnitSize.M,
            dataPlayerBase.Rank,
            dataPlayerBase.ModelBodyID,
            dataPlayerBase.SkeletonID,
            dataPlayerBase.IsUseUniqueModelFaceTexture ? dataPlayerBase.SortOrder : -1,
            dataPlayerBase.SortOrder,
            dataPlayerBase.SortOrder,
            dataPlayerBase.IsModelCasting,
            dataPlayerBase.IsHumanoid
            );
        DRCustomCharacterLoader loader = gameObject.GetComponent<DRCustomCharacterLoader>();
        // Moves the loader's transform to x = -10000, far from the origin, before loading.
        loader.transform.position = new Vector3(-10000, 0, 0);
        loader.Load(data);
        loader.ReLoad();
    }

    public void OnDestroy()
    {
        if (UnitModel != null)
        {
            GameObject.Destroy(UnitModel);
        }
    }

    private void OnGenerateFinished (GameObject unitModel)
    {
        unitModel.transform.parent = DRBattleUtility.Inst.RefPlayerParentObj.transform;
        unitModel.transform.localPosition = new Vector3(0, 0, -15.0f);
        UnitModel = unitModel;

        // Renderers are read from the loader's Character, not from the unitModel argument.
        InitRenderer(gameObject.GetComponent<DRCustomCharacterLoader>().Character);

        // Loading becomes false only after the materials are recolored and the shader is swapped.
        Loading = false;
    }

    private void InitRenderer (GameObject refModelObj)
    {
        // Rebuilt on every call. These are shared materials, so the color and shader changes reach
        // every renderer that uses them.
        CachedSharedMaterials = new List<Material>();
        Renderer[] renderers = refModelObj.GetComponentsInChildren<Renderer>();
        for (int i = 0, count = renderers.Length; i < count; i++)
        {
            CachedSharedMaterials.AddRange(renderers[i].sharedMaterials);
        }
        ResetMeshRenderVertexColor();
        SetShader("CC2/Character/VertexColoredAlpha");
    }

    private void ResetMeshRenderVertexColor()
    {
        for (int i = 0, count = CachedSharedMaterials.Count; i < count; i++)
        {
            CachedSharedMaterials[i].SetColor("_Color", DRConstant.CharacterDefaultColor);
        }
    }

    private void SetShader(string path)
    {
        for (int i = 0, count = CachedSharedMaterials.Count; i < count; i++)
        {
            CachedSharedMaterials[i].shader = Shader.Find(path);
        }
    }
}
