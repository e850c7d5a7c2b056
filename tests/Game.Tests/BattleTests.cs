using System.Collections.Generic;
using DRData;
using UnityEngine;
using Xunit;

// The battle's mechanics, through the game's own classes on the engine stand-in's frame loop:
// collisions reach the shots' hit handlers (enter, stay, exit), an enemy command runs and ends,
// the hit combo counts up and breaks when its gauge runs out, the damage rules (element,
// defense, minimum), and the quest's special clear conditions on master-data rows.
[Collection("engine")]
public class BattleTests
{
	/// <summary>An enemy placed by the test (no model loaded: the base Update stays idle).</summary>
	public class TestEnemy : DREnemyCtrlBase
	{
		public void Place(Vector3 collisionPosition, float radius, int hp)
		{
			InstanceData = new DREnemyInstanceData(hp);
			CollisionPosition = collisionPosition;
			SphereRadius = radius;
			IsCollision = true;
		}

		/// <summary>Pushes a walk command the way the enemy controllers do (stack, then OnStartCmd).</summary>
		public DREnemyCmdWalk PushWalk()
		{
			AnimCtrl = new DRCharacterAnimationCtrl();
			AnimCtrl.Init(this);
			DREnemyCmdWalk walk = gameObject.AddComponent<DREnemyCmdWalk>();
			CmdList.Push(walk);
			walk.OnStartCmd(this);
			return walk;
		}

		/// <summary>Pushes a pattern move command as a pop enemy does, the enemy's own object standing for its model.</summary>
		public DREnemyCmdPatternMove PushPatternMove()
		{
			AnimCtrl = new DRCharacterAnimationCtrl();
			AnimCtrl.Init(this);
			ModelTrans = transform;
			DREnemyCmdPatternMove move = gameObject.AddComponent<DREnemyCmdPatternMove>();
			CmdList.Push(move);
			move.OnStartCmd(this);
			return move;
		}
	}

	/// <summary>A player shot that records what the collision manager tells it.</summary>
	public class TestShot : DRPlayerShotBase
	{
		public List<string> Calls = new List<string>();

		public void Arm(float radius)
		{
			ShotRadius = radius;
			IsCollision = true;
		}

		public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit) { Calls.Add("enter " + enemy.name); }
		public override void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit) { Calls.Add("stay " + enemy.name); }
		public override void TriggerExit(DREnemyCtrlBase enemy) { Calls.Add("exit " + enemy.name); }
	}

	static TestEnemy MakeEnemy(string name, Vector3 position)
	{
		GameObject ctrls = new GameObject(name + "Ctrls");
		GameObject go = new GameObject(name);
		go.transform.parent = ctrls.transform;
		go.transform.localPosition = position;
		return go.AddComponent<TestEnemy>();
	}

	static void EnsureParameters()
	{
		// Without a database the settings table is empty and the parameters take their defaults.
		if (DRDataManager.Instance.ParameterManager == null)
		{
			DRDataManager.Instance.InitializeParameterManager();
		}
	}

	[Fact]
	public void CollisionsReachTheShotsHitHandlers()
	{
		EngineHost.Reset();
		EnsureParameters();
		DRCollisionManager collision = new GameObject("CollisionManager").AddComponent<DRCollisionManager>();

		TestEnemy near = MakeEnemy("Near", new Vector3(0f, 0f, 5f));
		near.Place(new Vector3(0f, 0f, 5f), 0.5f, 100);
		TestEnemy dead = MakeEnemy("Dead", new Vector3(0f, 0f, 5f));
		dead.Place(new Vector3(0f, 0f, 5f), 0.5f, 0);
		TestEnemy far = MakeEnemy("Far", new Vector3(3f, 0f, 5f));
		far.Place(new Vector3(3f, 0f, 5f), 0.5f, 100);
		collision.AddEnemyCharacter(near);
		collision.AddEnemyCharacter(dead);
		collision.AddEnemyCharacter(far);

		TestShot shot = new GameObject("Shot").AddComponent<TestShot>();
		shot.Arm(0.3f);
		shot.transform.localPosition = new Vector3(0f, 0f, 4.5f);
		collision.AddPlayerShot(shot, EShotType.Normal);

		EngineHost.Step();
		// Overlapping live enemy: enter; the dead one and the distant one are not hit.
		Assert.Equal(new[] { "enter Near" }, shot.Calls);

		EngineHost.Step();
		Assert.Equal(new[] { "enter Near", "stay Near" }, shot.Calls);

		shot.transform.localPosition = new Vector3(3f, 0f, 4.5f);
		EngineHost.Step();
		Assert.Equal(new[] { "enter Near", "stay Near", "exit Near", "enter Far" }, shot.Calls);

		// A wave change drops the enemies: no more hits on the next frame.
		collision.Reset();
		shot.Calls.Clear();
		EngineHost.Step();
		Assert.Empty(shot.Calls);
	}

	[Fact]
	public void EnemyWalkCommandMovesToItsTargetThenEndsAndCallsBack()
	{
		EngineHost.Reset();
		TestEnemy enemy = MakeEnemy("Walker", Vector3.zero);
		EngineHost.Step();

		DREnemyCmdWalk walk = enemy.PushWalk();
		Assert.Same(walk, enemy.NowCmd);
		int called = 0;
		// 3 units at speed 3: one second.
		walk.DoMovePosition(3f, new Vector3(0f, 0f, 6f), new Vector3(0f, 0f, 3f), () => called++, DRConstant.AnimType.Walk, false, false);
		Assert.Equal(1f, walk.SecendForReachTargetPos, 3);

		EngineHost.Run(15);
		float z = enemy.transform.localPosition.z;
		Assert.InRange(z, 3.1f, 5.9f);
		Assert.Equal(0, called);

		int frames = EngineHost.Run(120, () => called > 0);
		Assert.True(frames < 60);
		Assert.Equal(1, called);
		Assert.Equal(3f, enemy.transform.localPosition.z, 3);
		// The command was taken off the stack and stopped.
		Assert.Null(enemy.NowCmd);
		Assert.False(walk.IsRunning);
		Assert.False(walk.enabled);

		EngineHost.Run(5);
		Assert.Equal(1, called);
	}

	[Fact]
	public void AnEnemyPoppingAfterADeadlineAppearsPushedBackLikeItsSummonEffect()
	{
		EngineHost.Reset();
		TestEnemy enemy = MakeEnemy("Popped", Vector3.zero);
		EngineHost.Step();

		// Pop point (2, 10); a deadline has pushed the wave back 3, which the pop manager passes on.
		DREnemyCmdPatternMove move = enemy.PushPatternMove();
		move.SetRouteMove(new DRDataWaveEnemyPopPoint(1, 201, 0, 0f, 1f, 2f, 10f), DREnemyCmdPatternMove.EnemyAppearType.Magic, false, 3f);
		// A magic appear rises 1 to its landing spot.
		Assert.Equal(new Vector3(2f, 0f, 13f), move.To);
		Assert.Equal(new Vector3(2f, -1f, 13f), enemy.transform.localPosition);
	}

	[Fact]
	public void HitComboCountsUpAndBreaksWhenTheGaugeRunsOut()
	{
		EngineHost.Reset();
		DRHitComboManager combo = new GameObject("HitComboManager").AddComponent<DRHitComboManager>();
		combo.Initialize();

		combo.AddDamageSkillCombo();
		combo.AddDamageSkillCombo();
		Assert.Equal(2, DRHitComboUtility.HitComboCount);
		Assert.Equal(DRHitComboUtility.HitGaugeMax, DRHitComboUtility.HitGauge);

		// The gauge stays full for the stay time after a hit, then runs down.
		EngineHost.Run((int)(0.8f / EngineHost.FrameTime));
		Assert.Equal(DRHitComboUtility.HitGaugeMax, DRHitComboUtility.HitGauge);
		EngineHost.Run((int)(1.5f / EngineHost.FrameTime));
		Assert.InRange(DRHitComboUtility.HitGauge, 0.01f, DRHitComboUtility.HitGaugeMax - 0.5f);
		Assert.Equal(2, DRHitComboUtility.HitComboCount);

		int frames = EngineHost.Run(300, () => DRHitComboUtility.HitComboCount == 0);
		Assert.True(frames < 300);
		Assert.Equal(0f, DRHitComboUtility.HitGauge);
	}

	[Fact]
	public void HitComboRefillsOnlyUpToTheRateAndStopsAtTheDisplayMaximum()
	{
		DRHitComboUtility.HitGaugeMax = 3f;
		DRHitComboUtility.HitGauge = 0f;
		DRHitComboUtility.HitComboCount = 0;

		// A partial count-up fills the gauge to that rate but never lowers a fuller gauge.
		DRHitComboUtility.CountUpHitCombo(0.5f);
		Assert.Equal(1.5f, DRHitComboUtility.HitGauge);
		DRHitComboUtility.SetHitGaugeValue();
		DRHitComboUtility.CountUpHitCombo(0.5f);
		Assert.Equal(3f, DRHitComboUtility.HitGauge);
		Assert.Equal(2, DRHitComboUtility.HitComboCount);

		DRHitComboUtility.HitComboCount = DRConstant.ComboDisplayMaxCount - 1;
		DRHitComboUtility.CountUpHitCombo();
		Assert.Equal(DRConstant.ComboDisplayMaxCount - 1, DRHitComboUtility.HitComboCount);

		Assert.False(DRHitComboUtility.DecreaseHitGauge(2.9f));
		Assert.True(DRHitComboUtility.DecreaseHitGauge(0.2f));
		Assert.Equal(0, DRHitComboUtility.HitComboCount);
		// An empty gauge does not break again.
		Assert.False(DRHitComboUtility.DecreaseHitGauge(1f));
	}

	[Fact]
	public void DamageToAnEnemyAppliesElementThenDefenseThenTheMinimum()
	{
		int damage = 0;
		bool isMinimum = false;
		// Water against Fire: 100 × 1.5, + random 0..2, − defense 20.
		DRDamageUtility.CalculateFinalEnemyDamageFromPlayer(ref damage, ref isMinimum, 100, 20, 1f, 1f, 1f, 1f, 1, EElement.Water, EElement.Fire);
		Assert.InRange(damage, 130, 132);
		Assert.False(isMinimum);

		// No element relation: 100 × support 1.2, − 20.
		DRDamageUtility.CalculateFinalEnemyDamageFromPlayer(ref damage, ref isMinimum, 100, 20, 1f, 1.2f, 1f, 1f, 1, EElement.Fire, EElement.Fire);
		Assert.InRange(damage, 100, 102);
		Assert.False(isMinimum);

		// Defense above the damage: the minimum, itself raised by the element advantage.
		DRDamageUtility.CalculateFinalEnemyDamageFromPlayer(ref damage, ref isMinimum, 10, 50, 1f, 1f, 1f, 1f, 10, EElement.Light, EElement.Dark);
		Assert.Equal(15, damage);
		Assert.True(isMinimum);

		// A zero minimum still deals 1.
		isMinimum = false;
		DRDamageUtility.CalculateFinalEnemyDamageFromPlayer(ref damage, ref isMinimum, 10, 50, 1f, 1f, 1f, 1f, 0, EElement.None, EElement.Fire);
		Assert.Equal(1, damage);
		Assert.True(isMinimum);
	}

	[Fact]
	public void DefenseDownLastsItsTimeOnTheEnemyClockAndAShieldEndsIt()
	{
		EngineHost.Reset();
		DRDefenseDownSkillManager defenseDown = new GameObject("DefenseDown").AddComponent<DRDefenseDownSkillManager>();
		TestEnemy first = MakeEnemy("First", Vector3.zero);
		first.Place(Vector3.zero, 0.5f, 100);
		first.MyNumber = 1;
		TestEnemy second = MakeEnemy("Second", Vector3.zero);
		second.Place(Vector3.zero, 0.5f, 100);
		second.MyNumber = 2;
		EngineHost.Step();

		defenseDown.CreateIcon(first, 1f, 0.3f);
		defenseDown.CreateIcon(second, 5f, 0.5f);
		Assert.Equal(0.3f, first.DefenceDownRatio);
		Assert.Equal(0.5f, second.DefenceDownRatio);

		int frames = 0;
		while (first.DefenceDownRatio > 0f && frames < 100)
		{
			EngineHost.Step();
			defenseDown.UpdateDefenseDownTime();
			frames++;
		}
		// About one second of frames, and only the shorter one ended.
		Assert.InRange(frames, (int)(0.9f / EngineHost.FrameTime), (int)(1.1f / EngineHost.FrameTime) + 1);
		float baseTime, remainTime, ratio;
		Assert.False(defenseDown.GetDefenseDownData(1, out baseTime, out remainTime, out ratio));
		Assert.True(defenseDown.GetDefenseDownData(2, out baseTime, out remainTime, out ratio));
		Assert.Equal(5f, baseTime);
		Assert.InRange(remainTime, 3.8f, 4.1f);

		defenseDown.CheckUseShield(2);
		Assert.Equal(0f, second.DefenceDownRatio);
		Assert.False(defenseDown.GetDefenseDownData(2, out baseTime, out remainTime, out ratio));
	}

	static string ConditionJson(params EQuestClearConditionValueType[] types)
	{
		List<string> parts = new List<string>();
		foreach (EQuestClearConditionValueType t in types)
		{
			parts.Add("\"" + (int)t + "\":\"1\"");
		}
		return "{" + string.Join(",", parts) + "}";
	}

	[Fact]
	public void SpecialClearConditionsHoldUntilTheBattleBreaksThem()
	{
		DRDataQuestClearCondition noDamage = new DRDataQuestClearCondition(1, "no damage", ConditionJson(EQuestClearConditionValueType.UnHit));
		DRDataQuestClearCondition noSkillNoItem = new DRDataQuestClearCondition(2, "no skill, no item", ConditionJson(EQuestClearConditionValueType.Unuse, EQuestClearConditionValueType.UnBattleItem));
		DRDataQuestClearCondition noGoldNoContinue = new DRDataQuestClearCondition(3, "no gold, no continue", ConditionJson(EQuestClearConditionValueType.UnGold, EQuestClearConditionValueType.UnContinue));

		DRSpecialClearConditionManager manager = new DRSpecialClearConditionManager();
		Assert.True(manager.IsSucceed(noDamage, 0, 0));
		Assert.True(manager.IsSucceed(noSkillNoItem, 0, 0));

		manager.Damage();
		Assert.False(manager.IsSucceed(noDamage, 0, 0));
		// A condition that does not ask for it ignores the damage.
		Assert.True(manager.IsSucceed(noSkillNoItem, 0, 0));

		manager.BattleItem();
		Assert.False(manager.IsSucceed(noSkillNoItem, 0, 0));

		// Gold and continues are judged on the battle's totals.
		Assert.True(manager.IsSucceed(noGoldNoContinue, 0, 0));
		Assert.False(manager.IsSucceed(noGoldNoContinue, 50, 0));
		Assert.False(manager.IsSucceed(noGoldNoContinue, 0, 1));
		Assert.False(manager.IsSucceed(null, 0, 0));
	}
}

/// <summary>The battle scene's start (OnStartScene) for a user's sortie against the server stand-in, on BattlePhaseTests' masters and scene.</summary>
[Collection("engine")]
public class BattleSceneStartTests : IClassFixture<ServerFixture>
{
	public BattleSceneStartTests(ServerFixture server)
	{
		BattlePhaseTests.WriteBattleMasters(server);
		Assert.True(server.NewUser("battle-start-" + System.Guid.NewGuid().ToString("N")));
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
		SysGame.Bundle = new GameObject("SysBundle").AddComponent<SysBundle>();
		SceneObjects.CommonUI();
		new GameObject("SceneManager").AddComponent<DRSceneManager>();
	}

	[Fact]
	public void The_scene_start_puts_each_3D_camera_back_at_the_origin()
	{
		Assert.True(ServerFixture.Sortie(1));
		DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, "False");
		GameObject root = BattlePhaseTests.BuildScene();
		DRBattleUtility utility = root.GetComponent<DRBattleUtility>();
		// Where a camera animation of the last battle left them.
		Camera[] cameras = { utility.Ref3DDefaultCamera, utility.Ref3DMiddleCamera, utility.Ref3DForegroundCamera, utility.Ref3DBackgroundCamera };
		foreach (Camera camera in cameras)
		{
			camera.transform.localPosition = new Vector3(1f, 2f, 3f);
			camera.transform.localRotation = Quaternion.Euler(0f, 30f, 0f);
		}
		root.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
		foreach (Camera camera in cameras)
		{
			Assert.Equal(Vector3.zero, camera.transform.localPosition);
			Assert.Equal(Quaternion.identity, camera.transform.localRotation);
		}
	}
}
