/*
 * Plays the detach effect in two stages: StartDetachEffect copies the removed equipment's icon
 * onto its own texture and fades in the effect object, and the end of that fade calls
 * OnFinishedScaleEffectTweenAlpha, which fades the effect out while moving, shrinking and fading
 * the icon. OnFinishedMove then has the stored manager redraw the attached slot and hides the
 * icon, so StartDetachEffect must run first.
 */
using UnityEngine;

public class DRDetachEquipmentEffectManager : MonoBehaviour
{
	/// <summary>
	/// マスクをかけられた装備テクスチャ
	/// </summary>
	public UITexture RefEquipmentIconTexture = null;

	/// <summary>
	/// 装備テクスチャの移動量
	/// </summary>
	public TweenPosition RefEffectTweenPosition = null;

	/// <summary>
	/// 装備テクスチャの拡大率
	/// </summary>
	public TweenScale RefEffectTweenScale = null;

	/// <summary>
	/// 装備テクスチャのアルファ値
	/// </summary>
	public TweenAlpha RefEffectTweenAlpha = null;

	/// <summary>
	/// エフェクトのアルファ値
	/// </summary>
	public TweenAlpha RefScaleEffectTweenAlpha = null;

	/// <summary>
	/// エフェクトのスケール調整を行うためのオブジェクト
	/// </summary>
	public Transform RefScaleEffectTransform = null;

	/// <summary>
	/// エフェクトの拡大率
	/// </summary>
	public TweenScale RefScaleEffectTweenScale = null;

	/// <summary>
	/// エフェクトのアルファ値演出時間（エフェクト開始時に使用）
	/// </summary>
	public float RefEnableTweenAlphaDuration = 0.0f;

	/// <summary>
	/// エフェクトのアルファ値演出時間（エフェクト終了時に使用）
	/// </summary>
	public float RefDisableTweenAlphaDuration = 0.0f;

	/// <summary>
	/// 上位クラス
	/// </summary>
	DRAttachEquipmentManager AttachEquipmentManager = null;

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	void OnStartScene()
	{
		RefEquipmentIconTexture.gameObject.SetActive(false);
	}

	/// <summary>
	/// シーン終了時に呼ばれる
	/// </summary>
	void OnFinishScene()
	{
		// Stops all six tweens and hides both objects so nothing keeps animating into the next
		// scene.
		RefEquipmentIconTexture.gameObject.SetActive(false);

		RefEffectTweenPosition.enabled = false;
		RefEffectTweenScale.enabled = false;
		RefEffectTweenAlpha.enabled = false;

		RefScaleEffectTransform.gameObject.SetActive(false);
		RefScaleEffectTweenAlpha.enabled = false;
		RefScaleEffectTweenScale.enabled = false;
	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
	public void StartDetachEffect(UITexture iconTexture, DRAttachEquipmentManager manager)
	{
		// The texture is copied before the manager redraws the real slot, so the icon stays
		// visible after the slot empties.
		RefEquipmentIconTexture.mainTexture = iconTexture.mainTexture;
		RefEquipmentIconTexture.gameObject.SetActive(true);

		RefScaleEffectTransform.localScale = new Vector3(98f, 98f, 1f);

		// Kept for OnFinishedMove, which calls back into it.
		AttachEquipmentManager = manager;

		//効果音
		SysGame.Sound.PlaySE("SE_Cmn_Compose_Equip");

		RefScaleEffectTransform.gameObject.SetActive(true);

		// エフェクトの描画開始
		RefScaleEffectTweenAlpha.duration = RefEnableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from = 0.0f;
		RefScaleEffectTweenAlpha.to = 1.0f;
		// The end of this fade-in calls OnFinishedScaleEffectTweenAlpha on this object.
		RefScaleEffectTweenAlpha.eventReceiver = gameObject;
		// エフェクトの描画が終わった後エフェクトの終了演出を開始するためにコールバックを呼び出す
		RefScaleEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";

		// 再生位置を初期化して再生
		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);
	}

	/// <summary>
	/// エフェクトの描画終了時
	/// </summary>
	public void OnFinishedScaleEffectTweenAlpha()
	{
		RefScaleEffectTweenAlpha.duration = RefDisableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from = 1.0f;
		RefScaleEffectTweenAlpha.to = 0.0f;
		RefScaleEffectTweenAlpha.eventReceiver = gameObject;
		// Cleared so the end of the fade-out does not call OnFinishedScaleEffectTweenAlpha again
		// and restart the sequence.
		RefScaleEffectTweenAlpha.callWhenFinished = string.Empty;

		// 再生位置を初期化して再生
		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);

		// エフェクトの縮小演出開始
		RefScaleEffectTweenScale.ResetToBeginning();
		RefScaleEffectTweenScale.Play(true);

		// 装備スライド演出開始
		RefEffectTweenPosition.ResetToBeginning();
		RefEffectTweenPosition.Play(true);

		// 装備縮小表示開始
		RefEffectTweenScale.ResetToBeginning();
		RefEffectTweenScale.Play(true);
		
		// 装備フェードアウト演出開始
		RefEffectTweenAlpha.ResetToBeginning();
		RefEffectTweenAlpha.Play(true);
	}

	/// <summary>
	/// 移動が終わったら装備データをUI再描画する為上層のManagerに投げる
	/// </summary>
	public void OnFinishedMove()
	{
		// Requires the manager stored by StartDetachEffect; it redraws the attached slot with a
		// tween and recomputes the costs.
		AttachEquipmentManager.RefreshAttachedEquipmentData();
		RefEquipmentIconTexture.gameObject.SetActive(false);
	}
}
