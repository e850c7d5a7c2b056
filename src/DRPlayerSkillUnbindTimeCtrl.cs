/*
 * Keeps the countdown for the shared unbind-time window and its shield-style icon. Start or Resume
 * set MaxTime and Time and show the icon. Update, called from outside each frame, subtracts the
 * PlayerUnit DRTime delta, redraws the fill as Time/MaxTime and calls Finish at zero. Finish
 * clears Time and releases the icon and its slot in the shield icon position manager. IsUnbindTime
 * is true while Time is above zero.
 */
using System;


// 干渉Time制御クラス.
public class DRPlayerSkillUnbindTimeCtrl
{
	private const string AnimationSound = "SE_Btl_Shot_Hit_Resist";
	private const string SpriteName = "Battle_Icon_Shield_Unbind_Time";

	private DRRecycleShieldIcon Icon;

	public float MaxTime { get; set; }
	public float Time { get; set; }

	public float IconPositionX {
		// When no icon is shown, -10000 is returned as a far off-screen value.
		get { return (Icon == null) ? -10000f : Icon.MyTransform.localPosition.x; }
	}

	/// <summary>
	/// 干渉Time中
	/// </summary>
	public bool IsUnbindTime {
		get { return (0 < Time); }
	}

	public DRPlayerSkillUnbindTimeCtrl()
	{
	}

	#region Private
	public void Finish()
	{
		Time = 0f;
		if (Icon != null) {
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);
			Icon.Despawn();
			Icon = null;
		}
	}

	public void ShowIcon(bool resume = false)
	{
		// Any current icon is released first, so repeated calls do not leave a pooled icon or
		// position slot behind.
		HideIcon();

		Icon = DRObjectRecycleManager.Inst.GetUnbindTimeIconObject();
		Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
		Icon.Anim.IsNextUpdate = true;

		Icon.Anim.IsInPositionEnable = false;

		Icon.MainSprite.fillAmount = 1f; // Timeだけのものではないので、アイコンは初期状態を維持
		Icon.Start();

		Icon.SetSpriteName(SpriteName);
		UpdateIcon();

		// With resume set, registration is skipped so that ShowIcon(float) can register the icon
		// at a saved x instead.
		if (resume == false) {
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform);
		}
	}

	public void ShowIcon(float x)
	{
		ShowIcon(true);

		// The icon is registered at the stored horizontal position rather than taking the next
		// free slot.
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform, x);
	}

	public void HideIcon()
	{
		if (Icon == null)
			return;

		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);
		Icon.Despawn();
		Icon = null;
	}

	public void AnimateIcon()
	{
		if (Icon == null)
			return;

		DRPlayerCtrl activePlayerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		if (activePlayerCtrl == null)
			return;

		SysGame.Sound.PlaySE(AnimationSound, activePlayerCtrl.RefPlayerObj);

		Icon.Start();
	}
	#endregion

	#region Public
	public void Resume(float maxTime, float time, float x)
	{
		MaxTime = maxTime;
		Time = time;

		// A saved time of zero or less shows no icon and leaves the window off.
		if (0 < time)
			ShowIcon(x);
	}

	public void Start(float time)
	{
		MaxTime = time;
		Time = time;

		ShowIcon(false);
	}
    
	public void Update()
	{
		if (Time <= 0)
			return;

        // 更新
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        // The result is clamped at zero. Example: Time 0.05 and delta 0.1 give 0, a fill of 0, and
        // then Finish.
        Time = Math.Max(0f, Time - deltaTime);
		UpdateIcon();

		if (Time <= 0f) {
			Finish();
		}
	}

	private void UpdateIcon()
	{
		// Example: Time 3 and MaxTime 10 give a fill of 0.3.
		Icon.MainSprite.fillAmount = Time / MaxTime;
	}
	#endregion
}
