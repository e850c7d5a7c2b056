/*
 * Drives the face icon effects for each party slot every frame. Update first runs the handler for
 * the phase set through SetPhase, which plays or stops the shared selectable tween and the
 * per-player active tweens. Then SetUIPlayerActiveGauge redraws three gauge layers per player from
 * ActiveTimeGauge, so the gauge pass has the last say on visibility. List index i follows the
 * order of DRPlayerManager's RefPlayerCtrls, and the fall gauge sprites follow the selectable
 * tween's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerFaceIconCtrl : MonoBehaviour {

	public enum PhaseType
	{
		NextWavePhase,
		ActivePhase,
		WaitPhase,
		None,
	}

	const float TexSize = 100f;
	const float OffsetY = -50;
	const float ActiveScale = 1.1f;
	const float ActiveOffsetY = -5.000001f;
	const float FALLGAUGEMAXALPHA_RATE = 0.7529412f;


	public List<GameObject> RefSelectableEffectObj;
	public TweenAlphaCC2 RefSelectableEffectTween;
	
	public List<TweenAlphaCC2> RefActivePlayerEffectTween;

	public List<UITexture> RefSelectableEffectTexture;

	public List<UISprite> RefUnSelectableEffectSprite;
	public List<UISprite> RefRecoverEffectSprite;

	public List<UISprite> RefFallGaugeEffectSprite;

	private PhaseType Type;

	void Update()
	{
		switch(Type)
		{
			case PhaseType.NextWavePhase: NextWaveCtrl(); break;
			case PhaseType.ActivePhase: ActiveCtrl(); break;
			case PhaseType.WaitPhase: WaitCtrl(); break;
		}

		// Active時はエフェクトを上書きする
		SetUIPlayerActiveGauge();
	}

	void OnFinishScene()
	{
		Type = PhaseType.NextWavePhase;
	}

	private void NextWaveCtrl()
	{
		// ビューアモード中はスルー
		if(DRBattleUtility.IsShotViewerMode){return;}

		// Stops the selectable tween only once, because the enabled check keeps this from
		// repeating every frame.
		if(RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.ResetToBeginning();
			RefSelectableEffectTween.Play(false);
			RefSelectableEffectTween.enabled = false;
			SetFallGaugeEffectSpriteAlpha( RefSelectableEffectTween.to, RefSelectableEffectTween.to );
		}

		// 技術戦は表示フラグを立てない
		if( DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Technical ){
			// Technical quests only hide the selectable textures and leave the unselectable and
			// recover sprites as they are. Both loops assume six entries in each list.
			for (int i = 0; i < 6; ++i) {
				SetTexActive (RefSelectableEffectTexture [i], false);
			}
		} else {
			for(int i=0; i<6; ++i)
			{
				SetTexActive(RefSelectableEffectTexture[i], false);

				SetSpriteActive(RefUnSelectableEffectSprite[i], false);
				SetSpriteActive(RefRecoverEffectSprite[i], false);
			}
		}
		SetUIActivePlayerOnly(true);
	}

	private void ActiveCtrl()
	{
		if(RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.ResetToBeginning();
			RefSelectableEffectTween.Play(false);

			RefSelectableEffectTween.enabled = false;
		}
		SetUIActivePlayerOnly();
		SetFallGaugeEffectSpriteAlpha( RefSelectableEffectTween.alpha, RefSelectableEffectTween.to );
	}

	private void WaitCtrl()
	{
		// Starts the tween only when it is off, so it is not restarted on every frame of the wait
		// phase.
		if(!RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.enabled = true;
			RefSelectableEffectTween.ResetToBeginning();
			RefSelectableEffectTween.Play(true);
		}
		SetUIActivePlayerOnly(true);
		SetFallGaugeEffectSpriteAlpha( RefSelectableEffectTween.alpha, RefSelectableEffectTween.to );
	}

	/// <summary>
	/// Starts the active player's tween if it is idle, and rewinds and disables the tweens of every
	/// other player. isForcedDisable sets the active player's tween disabled before it is played.
	/// </summary>
	private void SetUIActivePlayerOnly(bool isForcedDisable = false)
	{
		var refPlayer = DRPlayerManager.Inst;
		if(refPlayer == null){ return; }

		int i = 0;
		foreach(var unit in refPlayer.RefPlayerCtrls)
		{
			if(unit == refPlayer.ActivePlayerCtrl)
			{
				if(!RefActivePlayerEffectTween[i].enabled)
				{
					RefActivePlayerEffectTween[i].enabled = isForcedDisable ? false : true;
					RefActivePlayerEffectTween[i].ResetToBeginning();
					RefActivePlayerEffectTween[i].Play(true);
				}
			}
			else if(RefActivePlayerEffectTween[i].enabled)
			{
				RefActivePlayerEffectTween[i].ResetToBeginning();
				RefActivePlayerEffectTween[i].Play(false);

				RefActivePlayerEffectTween[i].enabled = false;
				SetFallGaugeEffectSpriteAlpha( RefSelectableEffectTween.to, RefSelectableEffectTween.to );
			}

			++i;
		}
	}

	private void SetTexActive( UITexture Tex, bool isActive )
	{
		if( Tex.gameObject.activeSelf != isActive ){
			Tex.gameObject.SetActive( isActive );
		}
	}
	private void SetSpriteActive( UISprite Spr, bool isActive )
	{
		if( Spr.gameObject.activeSelf != isActive ){
			Spr.gameObject.SetActive( isActive );
		}
	}

	private void CalcActiveGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		var TargetEffectTexture = RefSelectableEffectTexture[idx];

		if(isRecoverState)
		{
			SetTexActive(TargetEffectTexture, false);
			return;
		}

		// A fill of 0.0001 or less is treated as empty and hidden.
		if( TexSize*scale <= 0.01f )
		{
			SetTexActive(TargetEffectTexture, false);
			return;
	    }

		// During the active phase, only the active player's selectable texture stays visible.
		if(Type==PhaseType.ActivePhase && !isActivePlayer)
	    {
			SetTexActive(TargetEffectTexture, false);
			return;
	    }

		SetTexActive(TargetEffectTexture, true);

		float size;
		Vector3 vec;
		// The active player's texture is 110 px and placed 55 px below centre; the others are 100
		// px and placed 50 px below.
		if(isActivePlayer)
		{ 
			size = TexSize * ActiveScale;
			vec = new Vector3(0, -TexSize * 0.5f * ActiveScale, 0);
		}
		else
		{
			size = TexSize;
			vec = new Vector3(0, OffsetY, 0);
		}

		TargetEffectTexture.fillAmount = scale;
		TargetEffectTexture.height = (int)size;
		TargetEffectTexture.width = (int)size;
		TargetEffectTexture.transform.localPosition = vec;
	}

	private void CalcLostGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		var GaugeSprite = RefUnSelectableEffectSprite[idx];

		if(isRecoverState)
		{
			SetSpriteActive(GaugeSprite, false);
			return;
		}

		// This layer shows the spent part of the gauge: a gauge of 0.3 fills 0.7. It is placed
		// above centre, mirroring the selectable texture below.
		scale = 1.0f - scale;
		
		if( TexSize*scale <= 0.01f )
		{
			SetSpriteActive(GaugeSprite, false);
			return;
	    }
		
		SetSpriteActive(GaugeSprite, true);

		float size;
		Vector3 vec;
		
		if(isActivePlayer)
		{
			size = TexSize * ActiveScale;
			vec = new Vector3(0, TexSize * 0.5f * ActiveScale, 0);
		}
		else
		{
			size = TexSize;
			vec = new Vector3(0, 50, 0);
		}
		
		GaugeSprite.fillAmount = scale;
		GaugeSprite.height = (int)size;
		GaugeSprite.width = (int)size;
		GaugeSprite.transform.localPosition = vec;
	}

	private void CalcRecoverGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false) {
		var GaugeSprite = RefRecoverEffectSprite[ idx ];

		// Shown only while the recover state is Progress and more than 0.01 of the gauge remains,
		// and it fills that remainder.
		if( ( 1.0f - scale ) <= 0.01f || isRecoverState == false ) {
			// 一定以下
			SetSpriteActive( GaugeSprite, false );
			return;
		}
		SetSpriteActive( GaugeSprite, true );

		GaugeSprite.fillAmount = 1.0f - scale;
	}


	private void SetActiveGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		CalcActiveGaugeScale(idx, scale, isActivePlayer, isRecoverState);
		CalcLostGaugeScale(idx, scale, isActivePlayer, isRecoverState);
		CalcRecoverGaugeScale(idx, scale, isActivePlayer, isRecoverState);
	}

	private void SetUIPlayerActiveGauge()
	{
		var refPlayer = DRPlayerManager.Inst;
		if(refPlayer == null){ return; }

		int i=0;
		// Passing the Progress state hides the selectable and lost layers and lets the recover
		// layer show.
		foreach(var unit in refPlayer.RefPlayerCtrls)
		{
			bool IsActivePlayer = false;
			if(unit == refPlayer.ActivePlayerCtrl)
			{
				IsActivePlayer = true;
			}
			SetActiveGaugeScale(i, unit.ActiveTimeGauge, IsActivePlayer, (unit.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Progress));
			++i;
		}
	}

	public void SetPhase(PhaseType type){ Type = type; }

	public void SetFallGaugeEffectSpriteAlpha( float alpha, float toAlpha ){

		// This reduces to FALLGAUGEMAXALPHA_RATE minus alpha. With alpha 0.2, every fall gauge
		// sprite gets about 0.553, and passing the target as alpha gives the rate minus the
		// target.
		float FGAlpha = toAlpha - alpha + ( FALLGAUGEMAXALPHA_RATE - toAlpha );
		for(int i=0; i<this.RefFallGaugeEffectSprite.Count; i++) {
			RefFallGaugeEffectSprite[i].alpha = FGAlpha;
		}
	}
}
