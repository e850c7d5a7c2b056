/*
 * Shows the recommended unit's model with a rotating set of animations. SettingRecommendModel
 * removes the current model, shows a loading object and starts loading the new unit. Update ticks
 * the animation controller and hides the loading object once a model exists. Each call to
 * OnModelAnimationPlay plays the next entry in PlayAnimationList, wrapping to the start, and skips
 * entries whose clip the model lacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DRConstant;
using DRData;



public class DRRecommendUnitModelCtrl : DRUnitModelUIViewControlBase
{
    public DRUnitModelUIViewControlBase.ModelTransform UnitModelTransform = null;
    public GameObject RefModelLoadingObj = null;
    /// <summary>
    /// The index in PlayAnimationList of the next animation to play. It is reset to 0 when a new
    /// model is set.
    /// </summary>
    private int AnimationPlayCount = 0;

    // モデルの再生アニメーションリスト
    public List<AnimType> PlayAnimationList = new List<AnimType>();

    // Use this for initialization
    public void OnStartScene()
    {
        // The parent object becomes the controls object and is moved to the "2DDefault" layer.
        this.CtrlsObj = base.gameObject.transform.parent.gameObject;
        this.CtrlsObj.layer = LayerMask.NameToLayer("2DDefault");
    }

    // Update is called once per frame
    public void Update()
    {
        if (this.AnimCtrl != null)
        {
            this.AnimCtrl.Update();
        }

        // The loading object stays visible until Model is set, and it is hidden on the first frame
        // after that.
        if (this.Model != null && this.RefModelLoadingObj.activeSelf == true)
        {
            this.RefModelLoadingObj.SetActive( false );
        }
    }

    // おすすめのユニットを設定
    public void SettingRecommendModel(DRDataPlayerUnitBase recomendUnitData)
    {
        // Resetting the index makes a new model start from the first animation in the list.
        this.AnimationPlayCount = 0;

        this.RefModelLoadingObj.SetActive(true);

        //現在表示しているモデルファイルを削除
        this.ModelDestroy();

        this.UnitModelType = UnitModelTypeID.BaseUnitData;
        this.UnitBaseData = recomendUnitData;

        // A fresh command stack is created for each new model.
        this.CmdList = new Stack<DRCharacterCmdBase>();

        // モデル作成
        this.LoadCharacter(this.UnitBaseData);
    }

    public void OnModelAnimationPlay()
    {
        // Does nothing while the model is still loading or when the list is empty.
        if (this.Model == null)
        {
            return;
        }

        if (this.PlayAnimationList.Count <= 0)
        {
            return;
        }

        this.PlayAnimation(this.PlayAnimationList[this.AnimationPlayCount], false);
        this.AnimationPlayCount++;

        // Wraps around. With 3 entries, playing index 2 moves the index back to 0.
        if (this.AnimationPlayCount >= this.PlayAnimationList.Count)
        {
            this.AnimationPlayCount = 0;
        }

        // Skips list entries whose clip this model lacks. If none of the clips exist, this loop
        // stops after one pass over the list.
        int skipCount = 0;
        while (skipCount < this.PlayAnimationList.Count && this.AnimCtrl.RefAnim[this.AnimCtrl.GetAnimName(this.PlayAnimationList[this.AnimationPlayCount])] == null)
        {
            skipCount++;
            this.AnimationPlayCount++;

            if (this.AnimationPlayCount >= this.PlayAnimationList.Count)
            {
                this.AnimationPlayCount = 0;
            }
        }
    }

    /// <summary>
    /// Sets up the loaded model on the "2DDefault" layer with the Natual animation, then applies
    /// UnitModelTransform.
    /// </summary>
    protected void OnGenerateFinished(GameObject playerModelObj)
    {
		SetUpModelData(playerModelObj, "2DDefault", AnimType.Natual);

		SetUpModelTransform(this.UnitModelTransform);
	}
}
