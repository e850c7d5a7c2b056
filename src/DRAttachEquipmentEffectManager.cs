/*
 * Plays a three-stage equip animation. StartAttachEffect copies the equipment icon, stores the
 * manager and plays the move tween. OnFinishedMove plays a sound and fades the scale effect in. It
 * also registers OnFinishedScaleEffectTweenAlpha as that fade's finish callback, which refreshes
 * the manager's data and starts the fade-out and scale tweens. The manager field is only set in
 * StartAttachEffect, so the final stage relies on that call having run first.
 */
using UnityEngine;

public class DRAttachEquipmentEffectManager : MonoBehaviour
{
	public UITexture RefEquipmentIconTexture;
	public TweenPosition RefEffectTweenPosition;
	public Transform RefScaleEffectTransform;
	public TweenAlpha RefScaleEffectTweenAlpha;
	public TweenScale RefScaleEffectTweenScale;
	public float RefEnableTweenAlphaDuration;
	public float RefDisableTweenAlphaDuration;
	
	private DRAttachEquipmentManager AttachEquipmentManager;
	
	private void OnStartScene()
	{
		RefEquipmentIconTexture.gameObject.SetActive(false);
	}
	
	private void OnFinishScene()
	{
		RefEquipmentIconTexture.gameObject.SetActive(false);
		RefEffectTweenPosition.enabled = false;
		RefScaleEffectTransform.gameObject.SetActive(false);
		RefScaleEffectTweenAlpha.enabled = false;
		RefScaleEffectTweenScale.enabled = false;
	}
	
	/// <summary>
	/// 装着エフェクトを開始します
	/// </summary>
	/// <param name="iconTexture">装着する装備のテクスチャ</param>
	public void StartAttachEffect(UITexture iconTexture, DRAttachEquipmentManager manager)
	{
		this.RefEquipmentIconTexture.mainTexture = iconTexture.mainTexture;
		RefEquipmentIconTexture.gameObject.SetActive(true);
		// Gives the scale effect a fixed 98 by 98 size on every start before it is shown.
		RefScaleEffectTransform.localScale = new Vector3(98.0f,98.0f,1.0f);
		AttachEquipmentManager = manager;
		// Rewinding before Play makes the icon move from the tween's start position even if the
		// tween already ran.
		RefEffectTweenPosition.ResetToBeginning();
		RefEffectTweenPosition.Play(true);
	}
	
	public void OnFinishedMove()
	{
		SysGame.Sound.PlaySE("SE_Cmn_Compose_Equip");
		RefScaleEffectTransform.gameObject.SetActive(true);
		RefScaleEffectTweenAlpha.duration = RefEnableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from = 0.0f;
		RefScaleEffectTweenAlpha.to = 1.0f;
		// These two settings make the end of the fade-in call OnFinishedScaleEffectTweenAlpha,
		// which drives the last stage.
		RefScaleEffectTweenAlpha.eventReceiver = this.gameObject;
		RefScaleEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";
		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);
	}
	
	/// <summary>
	/// 装備品拡大エフェクト終了時に呼ばれるコールバック
	/// </summary>
	public void OnFinishedScaleEffectTweenAlpha()
	{
		// The manager's equipment data is refreshed only once the effect has fully faded in.
		this.AttachEquipmentManager.RefreshAttachedEquipmentData();

		this.RefEquipmentIconTexture.gameObject.SetActive(false);
		RefScaleEffectTweenAlpha.duration = RefDisableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from = 1.0f;
		RefScaleEffectTweenAlpha.to = 0.0f;
		RefScaleEffectTweenAlpha.eventReceiver = this.gameObject;
		// The callback name is cleared because this same tween is reused for the fade-out, and
		// keeping it would call this method again when the fade-out ends.
		RefScaleEffectTweenAlpha.callWhenFinished = string.Empty;
		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);

		RefScaleEffectTweenScale.ResetToBeginning();
		RefScaleEffectTweenScale.Play(true);

	}
}
