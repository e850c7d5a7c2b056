/*
 * Tracks endurance state with per-group invocation counts, a countdown timer and one pooled shield
 * icon. StartEndurance sets the countdown to one second and restarts the icon animation.
 * UpdateEndurance runs the countdown down by each delta, and IsValidEndurance reports whether time
 * remains. The icon comes from DRObjectRecycleManager, is registered by its x position with the
 * player manager's shield icon position manager, and is released with Despawn.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DRLeaderSkillEnduranceManager
{
	private const string SpriteName = "Battle_Icon_Shield_Endurance";
	private const float WaitTimeBeforeDespawn = 1f;

	#region Fields

	private DRRecycleShieldIcon icon;
	/// <summary>
	/// Countdown in seconds; 0 means no endurance window is active.
	/// </summary>
	private float CurrentTime = 0f;
	private float MaxTime = WaitTimeBeforeDespawn;

	#endregion

	public DRLeaderSkillEnduranceManager()
	{
		CountOfInvocation = new Dictionary<int, int>();
	}

	public IDictionary<int, int> CountOfInvocation { get; set; }

	public float IconPositionX
	{
		get
		{
			if ( null == icon )
			{
				// Sentinel x returned when no icon is shown.
				return -10000f;
			}

			return icon.MyTransform.localPosition.x;
		}
	}

	public int Count( int skillGroup )
	{
		return CountOfInvocation.ContainsKey( skillGroup ) ? CountOfInvocation[ skillGroup ] : 0;
	}

	/// <summary>
	/// A missing group starts at 0, so the first call stores 1.
	/// </summary>
	public void Increment( int skillGroup )
	{
		var value = 0;
		if ( CountOfInvocation.ContainsKey( skillGroup ) )
		{
			value = CountOfInvocation[ skillGroup ];
		}
		CountOfInvocation[ skillGroup ] = value + 1;
	}

	public void StartEndurance()
	{
		CurrentTime = MaxTime;

		AnimateIcon();
	}

	public void UpdateEndurance( float deltaTime )
	{
		CurrentTime = Mathf.Max( 0f, CurrentTime - deltaTime );
	}

	public bool IsValidEndurance()
	{
		return 0f < CurrentTime;
	}

	public void ShowIcon( bool resume = false )
	{
		// Any existing icon is removed from the position manager and despawned at once before a
		// new one is taken.
		if ( null != icon )
		{
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove( icon.MyTransform.localPosition.x );
			HideIconInstantly();
		}

		icon = DRObjectRecycleManager.Inst.GetEnduranceIconObject();
		icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
		icon.Anim.IsNextUpdate = true;
		icon.Anim.IsInPositionEnable = false;
        icon.MainSprite.fillAmount = 1;

		icon.Start();
		icon.SetSpriteName( SpriteName );

		// When resuming, the icon is not registered here; the float overload registers it at a
		// given x instead.
		if ( !resume )
		{
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add( icon.MyTransform );
		}
	}

	public void ShowIcon( float x )
	{
		ShowIcon( true );

		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add( icon.MyTransform, x );
	}

	/// <summary>
	/// Coroutine that waits one second before unregistering and despawning the icon. The icon is
	/// read after the wait, so whichever icon is current at that point is the one removed.
	/// </summary>
	public IEnumerator HideIcon()
	{
		if ( null == icon )
		{
			yield break;
		}

		yield return new WaitForSeconds( WaitTimeBeforeDespawn );

		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove( icon.MyTransform.localPosition.x );
		icon.Despawn();
		icon = null;
	}

	/// <summary>
	/// Unlike HideIcon, this does not unregister the icon from the position manager; ShowIcon does
	/// that first before calling here.
	/// </summary>
	public void HideIconInstantly()
	{
		if ( null == icon )
		{
			return;
		}

		icon.Despawn();
		icon = null;
	}

	public void AnimateIcon()
	{
		if ( null == icon )
		{
			return;
		}

		icon.Start();
	}

	public bool IconExists()
	{
		return null != icon;
	}
}
