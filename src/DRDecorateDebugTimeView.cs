/*
 * Shows an on-screen timer that starts once the decoration is triggered, and ends itself if its
 * assigned target object is destroyed.
 */
using UnityEngine;

public class DRDecorateDebugTimeView : DRDecorateSimpleUpdate
{
	[SerializeField]
	GameObject TimerTarget;
	[SerializeField]
	Vector2 TimerPosition = new Vector2(0.0f, 750.0f);
	[SerializeField]
	Color TimerColor = Color.white;

	float DebugTimer;
	bool IsUseTimerTarget;
	bool IsFirstFrame = true;
	bool IsUse;

	void Awake ()
	{
		// Leaving the target unassigned turns the target check off instead of ending at once.
		IsUseTimerTarget = (TimerTarget == null)? false : true;
	}

	// Update is called once per frame
	void Update ()
	{
		if (IsUseTimerTarget && TimerTarget == null) {
			End();
		}

		base.UpdateDecorate();

		if (!IsUse) {
			return;
		}

		// The first frame after IsUse is set adds no time.
		if (IsFirstFrame) {
			IsFirstFrame = false;
			return;
		}
		DebugTimer += Time.deltaTime;
	}

	protected override void LatterAction ()
	{
		if (IsUse) {
			return;
		}
		IsUse = true;
	}

	void OnGUI()
	{
		GUI.color = TimerColor;
		// Position and size are scaled by the screen-to-default resolution ratio, so at twice the
		// default width the 100-wide button becomes 200.
		Vector2 t_screen = new Vector2((float)Screen.width/DRConstant.DefaultScreenWidth, (float)Screen.height/DRConstant.DefaultScreenHeight);
		GUI.Button(new Rect(TimerPosition.x*t_screen.x, TimerPosition.y*t_screen.y, 100.0f*t_screen.x, 40.0f*t_screen.y), DebugTimer.ToString("f3"));
		GUI.color = Color.white;
	}
}
