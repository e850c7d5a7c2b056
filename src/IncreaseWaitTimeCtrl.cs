using UnityEngine;

/// <summary>
/// 一定時間、行動までの待機時間を変更する力。
/// </summary>
public class IncreaseWaitTimeCtrl {

	/// <summary>残り時間[s]</summary>
	public float Time {
		get;
		set;
	}

	/// <summary>持続時間[s]</summary>
	public float EffectTime {
		get;
		set;
	}

	/// <summary>
	/// アクティブタイムまでの時間の変更量[%]
	/// </summary>
	public float IncreaseTime {
		get;
		private set;
	}

	/// <summary>
	/// アイコンの位置
	/// </summary>
	public float PositionX{
		get{
			// Far off-screen value used when no icon is shown.
			if(Icon == null) return -10000f;
			return Icon.MyTransform.localPosition.x;
		}
	}

	/// <summary>
	/// アイコンのスプライト名[-]
	/// </summary>
	private const string SpriteName = "Battle_Icon_Debuff_IncreaseWaitTime";

	/// <summary>
	/// 開始時のSEのキー[-]
	/// </summary>
	private const string StartSE = "SE_Btl_Enm_Skill_IncreaseWaitTime_Start";

	/// <summary>
	/// 終了時のSEのキー[-]
	/// </summary>
	private const string EndSE = "SE_Btl_Enm_Skill_IncreaseWaitTime_End";

	/// <summary>
	/// 開始する。
	/// </summary>
	/// <param name="effectTime">Effect time.</param>
	public void Start(float effectTime, float increaseTime){

		Time       = effectTime;
		EffectTime = effectTime;
		IncreaseTime = increaseTime;

		ShowIcon();

		IncreaseWaitTime();

		SysGame.Sound.PlaySE(StartSE);
	}

	/// <summary>
	/// 更新する。
	/// </summary>
	public void Update(){

		if(Time <= 0.0f){
			return ;
		}

		float deltaTime  = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
		
		Time = UnityEngine.Mathf.Max(0.0f, Time - deltaTime);
		
		UpdateIcon();

		if(Time <= 0.0f){
			Finish();
		}
	}

	/// <summary>
	/// 残り時間を減らす。
	/// </summary>
	/// <param name="time">Time.</param>
	public void Cancel(float time){

		if(Time <= 0.0f){
			return ;
		}

		Time = UnityEngine.Mathf.Max(0.0f, Time - time);

		UpdateIcon();

		if(Time <= 0.0f){
			// Only an early end plays the end sound; normal expiry in Update does not.
			Finish(true);
		}
	}

	/// <summary>
	/// 終了する。
	/// </summary>
	/// <param name="IsPlaySE">If set to <c>true</c> is play SE.</param>
	public void Finish(bool IsPlaySE = false){

		// Time is zeroed first so IsValid turns false and Update or Cancel stop working even when
		// Finish is called directly.
		Time = 0.0f;

		ResetWaitTime();

		HideIcon();

		if(IsPlaySE == true){
			SysGame.Sound.PlaySE(EndSE);
		}
	}

	/// <summary>
	/// 開始待機時間を設定する。
	/// </summary>
	public void IncreaseWaitTime(){
		// Each player's speed is reset to its initial value before the change is applied, so
		// repeated calls do not stack.
		foreach(DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls){
			player.InitializeRecoverActiveTimeSpeed();

			player.ChangeRecoverActiveTimeSpeed(IncreaseTime);
		}
	}

	/// <summary>
	/// 開始待機時間を戻す。
	/// </summary>
	public void ResetWaitTime(){
		// Restores every player's speed to its initial value.
		foreach(DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls){
			player.InitializeRecoverActiveTimeSpeed();
		}
	}

	/// <summary>
	/// 有効かどうかを返す。
	/// </summary>
	/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
	public bool IsValid(){
		return 0.0f < Time;
	}

	/// <summary>
	/// アイコン
	/// </summary>
	DRRecycleShieldIcon Icon;

	/// <summary>
	/// アイコンを表示する。
	/// </summary>
	public void ShowIcon(){

		// Despawns any icon already shown, so calling Start or Resume again never leaves two
		// icons.
		HideIcon();

		Icon = DRObjectRecycleManager.Inst.GetIncreaseWaitTimeIconObject();
		Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
		Icon.Anim.IsNextUpdate = true;
		Icon.Anim.IsInPositionEnable = false;
		Icon.MainSprite.fillAmount = 1.0f;
		Icon.Start();

		Icon.SetSpriteName(SpriteName);

		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform);
	}

	/// <summary>
	/// アイコンの表示を更新する。
	/// </summary>
	private void UpdateIcon(){
		// Fill is the remaining share of the duration: 3 s left of 12 s gives 0.25. Icon must be
		// non-null here, so this runs only after ShowIcon and before HideIcon.
		Icon.MainSprite.fillAmount = Time / EffectTime;
	}

	/// <summary>
	/// アイコンを非表示にする。
	/// </summary>
	public void HideIcon(){
		if(Icon == null){
			return ;
		}
		
		// The position manager is keyed by the icon's x position, so remove it before Despawn
		// releases the transform.
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);
		
		Icon.Despawn();
		Icon = null;
	}

	/// <summary>
	/// 状態を復旧する。
	/// </summary>
	/// <param name="effectTime">Effect time.</param>
	/// <param name="increaseTime">Increase time.</param>
	/// <param name="remainingTime">Remaining time.</param>
	/// <param name="positionX">Position x.</param>
	public void Resume(float effectTime, float increaseTime, float remainingTime, float positionX){

		// A saved state with no time left restores nothing: no icon, no speed change.
		if(remainingTime <= 0){
			return ;
		}

		Time         = remainingTime;
		EffectTime   = effectTime;
		IncreaseTime = increaseTime;

		ShowIcon();
		// Sets the fill to the remaining share instead of the full 1.0 that ShowIcon sets.
		UpdateIcon();

		IncreaseWaitTime();
	}
}
