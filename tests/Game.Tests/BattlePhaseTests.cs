using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneObjects;

/// <summary>
/// The battle's phases through DRPhaseManager on a quest of two waves, for a new user's sortie against the server stand-in.
/// </summary>
[Collection("engine")]
public class BattlePhaseTests : IClassFixture<ServerFixture>
{
	/// <summary>The character's command components, saved disabled in its slots.</summary>
	static void Commands(Component ctrl, params (string field, Type type)[] cmds)
	{
		foreach ((string field, Type type) in cmds)
		{
			Behaviour cmd = (Behaviour)ctrl.gameObject.AddComponent(type);
			cmd.enabled = false;
			Set(ctrl, field, cmd);
		}
	}

	readonly ServerFixture server;
	readonly string uuid = "battle-" + Guid.NewGuid().ToString("N");

	/// <summary>A new user of the server, through its tutorial, with these tests' masters.</summary>
	public BattlePhaseTests(ServerFixture server)
	{
		this.server = server;
		WriteBattleMasters(server);
		Assert.True(server.NewUser(uuid));
		// The core object's sound and bundle systems.
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
		SysGame.Bundle = new GameObject("SysBundle").AddComponent<SysBundle>();
		SysGame.Bundle.DisposeAll();
		// The common UI and the scene manager, which scene changes go through.
		CommonUI();
		new GameObject("SceneManager").AddComponent<DRSceneManager>();
	}

	/// <summary>
	/// The masters (the tutorial's test uses them too): the party's unit is the tutorial's initial unit of group Fire (unit
	/// 1001); quest 1 on route 101 has two waves of one enemy each, whose drop (where its wave enemy drops) is unit 13 of base
	/// unit 3. Enemy 202, in place of a wave's enemy, has battle ability 2, which fires weapon set 2: shot 2, a special shot
	/// shown by the enemy's own model (its avatar).
	/// </summary>
	internal static void WriteBattleMasters(ServerFixture server)
	{
		server.WriteTable("units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,weapon_set_id,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type,growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,leader_skill_id,skill_id,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type,fragment_soul_value,skill_composition_up_rate,root_unit_rank,unit_support_skill_id,skill_composition_wildcard,skill_composition_correction_to_base,skill_composition_correction_to_add,equipment_limit_id,party_unit_type,utmost_skill_id,arousal_ability_set_id,voice_set_id,is_cheap,can_stack,hint_url,over_max_level_wildcard,trusty\n"
			+ "1001,1001,0,10,1000,100,10,1,1,1,1,1,1,0,0,1,NULL,1,0,1,1,0,0,1,NULL,0,0,0,NULL,0,NULL,NULL,NULL,0,0,NULL,0,0\n"
			+ "13,3,0,10,1000,100,10,1,1,1,1,1,1,0,0,1,NULL,1,0,1,1,0,0,1,NULL,0,0,0,NULL,0,NULL,NULL,NULL,0,0,NULL,0,0\n");
		server.WriteTable("base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,unit_body,skeleton_id,is_model_casting,is_use_model_face_texture,is_humanoid,show_model\n1001,1,'Hero',0,'',1,1,1,1,'s1',0,0,1,1\n21,2,'Slime',0,'',1,1,1,2,'s2',0,0,0,1\n3,3,'Archer',0,'',1,1,1,1,'s1',0,0,1,1\n");
		server.WriteTable("enemies", "id,base_unit_id,model_size,hp,attack,defense,hp_calculate_1,hp_calculate_2,attack_calculate_1,attack_calculate_2,defense_calculate_1,defense_calculate_2,enemy_battle_ability_id,move_type,move_speed,move_type_time,move_type_stop,drop_on_death_id,doping_unit_id,drop_on_hit_id,weapon_set_id,ellipse_radius_sin,ellipse_radius_cos,is_counterattack,is_invalid_penetrating,is_forced_battle_schedule,resistance_set_id,voice_set_id,params\n"
			+ "201,21,0,100,10,0,1000,0,1000,0,1000,0,1,0,0,0,0,NULL,1,NULL,NULL,0,0,0,0,0,1,NULL,NULL\n"
			+ "202,21,0,100,10,0,1000,0,1000,0,1000,0,2,0,0,0,0,NULL,1,NULL,NULL,0,0,0,0,0,1,NULL,NULL\n");
		server.WriteTable("doping_units", "id,unit_id\n1,13\n");
		server.WriteTable("quest_groups", "id,quest_category_id,order_number,name,kind,reward_set_id,url,trademark,time_condition_set_id,special_quest_type,icon_id,is_impossible_rec,ranking_url,hint_url,enemy_drop_texture_change_set_id,user_grade,params\n1,1,1,'Forest',1,NULL,NULL,0,NULL,0,1,0,NULL,NULL,NULL,0,NULL\n");
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,secret_type,quest_group_id,technical,is_enemy_level_up,is_route_transformation,difficulty_coefficient,previous_quest_id,time_condition_set_id,is_continue_impossible,is_special_continue_impossible,level_up_limit,is_beginner,daily_clear_limit,quest_open_condition_set_id,quest_reward_condition_open_clear_count,review_type,review_title,review_description,time_limit,time_attack,is_super_unit_skill_impossible,trusty,win_bgm_id\n"
			+ "1,'Edge',1,5,2,NULL,1,0,0,1,0,1,0,0,0,1000,NULL,NULL,0,0,0,0,0,NULL,0,0,NULL,NULL,NULL,0,0,0,NULL\n");
		server.WriteTable("quest_routes", "id,grade,gold_amount_limit,reward_set_id\n101,1,0,NULL\n");
		server.WriteTable("quest_routes_waves", "quest_route_id,wave_id\n101,1001\n101,1002\n");
		// The first wave walks 10 a second, to the deadline within one turn of the unit's three shots, half a second apart.
		server.WriteTable("waves", "id,wave_type,bgm_id,start_rendition,start_rendition_text,appearance_rendition,battle_schedule_interval,wave_speed_x,wave_speed_y,exp,dead_line_damage,enemy_pop_set_id,no_change,servant_level,fever_enemy_skill_id,discreate_wave_id,reinforcement_speed_x,reinforcement_speed_y,fill_reinforcement_amount\n"
			+ "1001,6,1,0,NULL,0,600000,0,10000,30,600,NULL,0,0,NULL,NULL,0,0,0\n"
			+ "1002,6,1,0,NULL,0,600000,1000,1000,40,500,NULL,0,0,NULL,NULL,0,0,0\n");
		server.WriteTable("trusties", "id,point,unlock_function\n1,0,0\n");
		server.WriteTable("unit_skills", "id,kind,description,skill_effect,skill_motion,damage_resistance_kind,unit_skill_ids,invalid_enemy_react,hit_effect,params,recover,recover_percentage,name,gauge_require,max_skill_level,normal_unit_skill_id,super_unit_skill_id,unit_skill_group_id,combo_counts,combo_unit_skill_ids\n1,2,'Heal',0,0,NULL,NULL,0,NULL,NULL,100,NULL,'Heal',10,1,1,1,NULL,NULL,NULL\n");
		server.WriteTable("weapon_sets", "id,weapon_ids,weapon_ids2,weapon_ids3,description,normal_quest_cooldown_time,technical_quest_cooldown_time,charge_time_min,charge_time_max\n1,'1',NULL,NULL,NULL,3000,3000,NULL,NULL\n2,'2',NULL,NULL,NULL,3000,3000,NULL,NULL\n");
		server.WriteTable("weapons", "id,shot_id,shot_angle,aim_type,first_shot_timing,shot_interval,sign_time,rapid_of_fire_count,rapid_of_fire,shot_count,sign_effect,launching_coordinates_x,launching_coordinates_y,coordinate_type_x,coordinate_type_y,disappear_position_z,target_point,params\n1,1,0,0,0,500,0,1,0,3,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL\n2,2,0,0,0,5000,0,1,0,1,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL\n");
		server.WriteTable("shots", "id,effect_shot,effect_scale,collision_offset,kind,damage_class,damage,speed,duration,hit_detect_range,death_motion,minimum_damage,damage_resistance_kind,effect_hit,resistance_set_id,damage_level_ratio,reflection_angle,barrier_damage_ratio,breakable_shot_damage_ratio,acceleration,ellipse,homing,avatar,params\n1,'1',NULL,NULL,1,1,1000,10000,NULL,500,0,NULL,NULL,NULL,NULL,NULL,NULL,1000,1000,NULL,NULL,NULL,NULL,NULL\n2,'1',NULL,NULL,12,1,1000,2000,NULL,500,0,NULL,NULL,NULL,NULL,NULL,NULL,1000,1000,NULL,NULL,NULL,'{\"scale\":1000}',NULL\n");
		server.WriteTable("enemy_battle_abilities", "id,numbering,hp_percentage,battle_ability_set_id,transformation_element,transformation_weight,enemy_react_skill_group_id,enemy_penalty_skill_id,params,group_id\n1,0,100000,1,NULL,NULL,NULL,NULL,NULL,1\n2,0,100000,2,NULL,NULL,NULL,NULL,NULL,2\n");
		server.WriteTable("battle_ability_sets", "id,battle_ability_ids\n1,'1'\n2,'2'\n");
		server.WriteTable("battle_abilities", "id,priority,count,enemy_skill_id,weapon_id,servant_ids,need_seconds\n1,1,1,NULL,NULL,NULL,NULL\n2,1,1,NULL,2,NULL,NULL\n");
		server.WriteTable("battle_schedules", "id,wave_id\n1,1001\n2,1002\n");
		server.WriteTable("battle_schedule_lots", "id,battle_schedule_id,line,enemy_count,unit_priority\n1,1,1,1,0\n2,2,1,1,0\n");
		WriteWaveEnemies(server, 45);
		// Soul exchange reward 4, for no souls: a present of 30 stones (item 7). Item 5 is gold, which a tutorial result's box holds.
		server.WriteTable("items", "id,name,body,icon_id\n5,'Gold','',1\n7,'Stone','',1\n");
		// Soul exchange reward 5, a present of 3 Potions: battle item 1, whose skill is the unit's Heal.
		server.WriteTable("battle_items", "id,order_number,kind,cool_time,max_amount,max_formation_amount,unit_skill_id,name,icon_id\n1,1,1,2500,99,3,1,'Potion',1\n");
		server.WriteTable("fragment_soul_exchange_rewards", "id,exchange_type,priority,reward_set_id,banner_id,consume_fragment_soul,max_exchange_count,period_type,period_count\n4,1,1,1,1,0,3,0,1\n5,1,2,2,1,0,3,0,1\n");
		server.WriteTable("reward_sets", "id,name\n1,'Soul exchange'\n2,'Potions'\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,1,1001,7,30\n2,2,1007,1,3\n");
	}

	/// <summary>The enemy of each wave, on the grid cell given (row 4: a cell's column is its x, from -4.5 at column 0); the first
	/// wave's enemy drops its unit where firstWaveDrop is 1.</summary>
	static void WriteWaveEnemies(ServerFixture server, int firstWaveGrid, int firstWaveDrop = 0, int firstWaveEnemy = 201)
	{
		server.WriteTable("wave_enemies", "id,enemy_grid,wave_id,enemy_id,level,drop_set_id,drop_unit,reinforcement,fever,reinforcement_when_discreate,fill_reinforcement,boss\n"
			+ "1," + firstWaveGrid + ",1001," + firstWaveEnemy + ",1,NULL," + firstWaveDrop + ",0,0,0,0,0\n2,45,1002,201,1,NULL,0,0,0,0,0,0\n");
	}

	/// <summary>A placeholder prefab in the asset bundle file that the game loads from its content folder.</summary>
	static void Bundle(string file, params string[] children)
	{
		GameObject prefab = EngineHost.CreateAsset(Path.GetFileNameWithoutExtension(file));
		foreach (string path in children)
		{
			GameObject parent = prefab;
			foreach (string name in path.Split('/'))
			{
				Transform found = parent.transform.FindChild(name);
				parent = found != null ? found.gameObject : Child(parent, name);
			}
		}
		EngineHost.AddAssetBundle(SysGame.File.FileContentPath + "a/" + file, prefab);
	}

	/// <summary>The battle scene's root with the objects and serialized fields that its managers read.</summary>
	internal static GameObject BuildScene()
	{
		// The art in the asset bundles: the quest's background, its start demo, the unit and enemy models.
		Bundle("prefab/bg_main/pref_bg_main_0001.bin", "ground");
		Bundle("prefab/bg_demo/pref_bg_demo_0001.bin", "ground");
		Bundle("prefab/battle_demo/pref_battle_demo_0001.bin", "effect");
		Bundle("prefab/model_body/pref_model_b_0001.bin", "sk_root/j_cog");
		Bundle("prefab/model_body/pref_model_b_0002.bin", "sk_root/j_cog");
		EngineHost.AddResource("Effect", EngineHost.CreateAsset("Effect"));
		// A skill's cut-in and its effect.
		EngineHost.AddResource("UI/Battle/DRD/UiBattleSkillCutInDemo_01", EngineHost.CreateAsset("SkillCutIn"));
		EngineHost.AddResource("UI/Battle/Prefabs/UiBattleSkillCutInDemo_02_effect", EngineHost.CreateAsset("SkillCutInEffect"));
		// The battle's sound bundle: its BGM, and the enemy special shot's sound.
		SoundSetting bgm = ScriptableObject.CreateInstance<SoundSetting>();
		bgm.BGM = new AudioClip[] { new AudioClip { name = "BGM_Battle_0001" } };
		bgm.SE = new AudioClip[] { new AudioClip { name = "SE_Btl_Enm_SpecialShot" } };
		EngineHost.AddAssetBundle(SysGame.File.FileContentPath + "a/sound/bgm/bgm_battle_0001.bin", bgm);

		GameObject common = new GameObject("IntegrationUISystem");
		Fill(common, common.AddComponent<DRIntegrationUISystemManager>());

		GameObject root = new GameObject("BattleSceneRoot");
		root.SetActive(false);
		DRBattleUtility utility = root.AddComponent<DRBattleUtility>();
		GameObject ctrls = Child(root, "Controllers");
		Set(utility, "RefRootCtrlParentObj", ctrls);

		// The 3D cameras, each under its camera object.
		foreach (string n in new[] { "", "Middle", "Foreground", "Background" })
		{
			GameObject cameraObj = Child(root, "3D" + n + "Camera");
			Set(utility, "RefRoot3D" + n + "CameraObj", cameraObj);
			Set(utility, "RefRoot3D" + (n == "" ? "Default" : n) + "Camera", Add<Camera>(cameraObj, "Camera"));
		}

		// The damage skills' target icons, in a panel that the skill window hides.
		Set(utility, "RefRootTargetIconParentTrans", Child(Child(root, "TargetIconPanel"), "TargetIcons").transform);

		GameObject phase = Child(ctrls, "Phase");
		DRPhaseManager phaseMng = phase.AddComponent<DRPhaseManager>();
		foreach (Type t in new[] { typeof(DRQuestStartDemoPhaseCtrl), typeof(DRBattleStartPhaseCtrl), typeof(DRInitialWavePhaseCtrl), typeof(DRStandbyPhaseCtrl), typeof(DRWaitPhaseCtrl), typeof(DRActivePhaseCtrl), typeof(DRFeverModePhaseCtrl), typeof(DRIntervalPhaseCtrl), typeof(DRDeadlinePhaseCtrl), typeof(DRNextWavePhaseCtrl), typeof(DRContinuePhaseCtrl), typeof(DRTutorialContinuePhaseCtrl), typeof(DRResultPhaseCtrl) })
		{
			// Phase controls are saved disabled: the manager enables one at a time.
			Behaviour ctrl = (Behaviour)phase.AddComponent(t);
			ctrl.enabled = false;
			Set(phaseMng, t.Name.Substring(2), ctrl);
		}

		// The quest end demo, whose object holds the clear window.
		GameObject endDemo = Prefab(root, "QuestEndDemo", typeof(DRQuestEndDemo));
		Set(endDemo.GetComponent<DRQuestEndDemo>(), "DemoObject", Prefab(root, "ClearDemo", typeof(DRBattleClearWindowManager)));
		Set(phase.GetComponent<DRResultPhaseCtrl>(), "RefTestQuestEndDemoPf", endDemo);

		GameObject enemy = Child(ctrls, "Enemy");
		DREnemyManager enemyMng = enemy.AddComponent<DREnemyManager>();
		enemyMng.RefServantManager = enemy.AddComponent<DREnemyServantManager>();
		enemyMng.RefEnemyPopManager = enemy.AddComponent<DREnemyPopManager>();

		// The enemy prefab: its controller, model loader and commands.
		enemyMng.RefPrefLesserEnemysObj = EngineHost.CreateAsset("LesserEnemy");
		enemyMng.RefPrefLesserEnemysObj.AddComponent<DRCustomCharacterLoader>();
		Commands(enemyMng.RefPrefLesserEnemysObj.AddComponent<DRLesserEnemyCtrl>(), ("CmdIdle", typeof(DREnemyCmdIdle)), ("CmdWalk", typeof(DREnemyCmdWalk)), ("CmdDie", typeof(DREnemyCmdDie)),
			("CmdAttack", typeof(DREnemyCmdAttack)), ("CmdDeadlineBack", typeof(DREnemyCmdDeadLineBack)), ("CmdPlayerKill", typeof(DREnemyCmdPlayerKill)));

		enemyMng.RefPrefHPSlider = Prefab(root, "HPSlider", typeof(DREnemyHpSlider), typeof(TweenScale));

		GameObject player = Child(ctrls, "Player");
		DRPlayerManager playerMng = player.AddComponent<DRPlayerManager>();

		// The party's one unit: its controller, face icon, buttons and commands.
		GameObject players = Child(root, "Players");
		Set(utility, "RefRootPlayerParentObj", players);
		DRPlayerCtrl unit = Add<DRPlayerCtrl>(players, "Player00");
		unit.gameObject.AddComponent<DRCustomCharacterLoader>();
		unit.RefPlayerObj = unit.gameObject;
		Set(unit, "RefPlayerManagerObj", player);
		unit.RefFaceObj = Add<DRPlayerSkillGuage>(unit.gameObject, "Face").gameObject;
		unit.RefFaceObj.AddComponent<TweenScale>();
		unit.RefFaceObj.AddComponent<TweenColor>();
		DRPlayerActionSelect select = Add<DRPlayerActionSelect>(unit.gameObject, "Button");
		select.RefPlayerObj = unit.gameObject;
		select.RefButtonSkill = Add<DRUIPlayerSkillButton>(select.gameObject, "Skill");
		unit.RefPlayerUnitButtonObj = select.gameObject;
		unit.RefLevelLabelCtrl = Add<DRPlayerLevelLabelCtrl>(unit.gameObject, "Level");
		unit.RefActiveTimerSlider = Add<UISlider>(unit.gameObject, "ActiveTimer");
		Commands(unit, ("CmdIdle", typeof(DRPlayerIdleCmd)), ("CmdMove", typeof(DRPlayerMoveCmd)), ("CmdActivePhaseAttack", typeof(DRPlayerActivePhaseAttackCmd)),
			("CmdFinishedActive", typeof(DRPlayerFinishedActiveCmd)), ("CmdNextWaveMove", typeof(DRPlayerNextWaveMoveCmd)),
			("CmdDeadLineMove", typeof(DRPlayerDeadLineMoveCmd)), ("CmdSkillTriggerMove", typeof(DRPlayerSkillTriggerMoveCmd)), ("CmdQuestEndMove", typeof(DRPlayerQuestEndMoveCmd)), ("CmdDead", typeof(DRPlayerDeadCmd)));
		playerMng.RefPlayerCtrls = new[] { unit };
		playerMng.RefPlayerSkillSubUnitManager = Prefab(root, "SubUnits", typeof(DRPlayerSkillSubUnitManager));
		// The skill window, with its skill's panel, and the skill start prefab, with its heal.
		DRPlayerSkillWindow skillWindow = Add<DRPlayerSkillWindow>(unit.gameObject, "SkillWindow");
		Set(skillWindow, "RefSkillDataUIObj", Add<DRPlayerSkillData>(skillWindow.gameObject, "SkillData").gameObject);
		Add<DRSkillsDescriptionWindow>(skillWindow.gameObject, "Description");
		Set(unit, "RefSkillObj", skillWindow.gameObject);
		skillWindow.gameObject.SetActive(false);
		playerMng.RefPrefPlayerSkill = Prefab(root, "PlayerSkill", typeof(DRPlayerSkillStart));
		Set(playerMng.RefPrefPlayerSkill.GetComponent<DRPlayerSkillStart>(), "RefRecoverPf", Prefab(root, "RecoverSkill", typeof(DRPlayerChainSkillCtrl), typeof(DRPlayerSkillRecover)));

		ctrls.AddComponent<DRCollisionManager>();
		ctrls.AddComponent<DRShieldSkillManager>();
		ctrls.AddComponent<DRDefenseDownSkillManager>();
		ctrls.AddComponent<DREnemyBarrierManager>();
		ctrls.AddComponent<DRReinforceAttackManager>();
		ctrls.AddComponent<DRPlayerPenaltyManager>();
		ctrls.AddComponent<DRUtmostSkillManager>();
		ctrls.AddComponent<DRShotManager>();
		ctrls.AddComponent<DREnemySpecialShotManager>();
		ctrls.AddComponent<DRBattleMenuButtonActiveCtrl>();
		DRObjectRecycleManager recycle = Add<DRObjectRecycleManager>(ctrls, "Recycle");
		recycle.RefRecycleUnitModel = Prefab(root, "RecycleUnitModel", typeof(DRRecycleUnitModel));
		GameObject damageNumber = Prefab(root, "DamageNumber", typeof(UILabel));
		Set(recycle, "RefEnemyDamageObjectData", Enumerable.Range(0, 3).Select(i => new DRObjectRecycleManager.EnemyDamageObjectData { RefObject = damageNumber }).ToArray());
		// The drop item, and a dropped unit's icon, which flies to the unit drop target at the screen's top right.
		Set(recycle, "RefItemObjectData", new[] { new DRObjectRecycleManager.ItemObjectData { RefObject = Prefab(root, "DropItem", typeof(DRItemObserver), typeof(DRItemMoveComp), typeof(DRItemCreateComp), typeof(DRItemCollisionComp), typeof(DRItemInfluenceComp)) } });
		recycle.RefUnitSoulIcon = Prefab(root, "UnitSoulIcon", typeof(DRUIDropUnitCtrl));
		GameObject dropTarget = Child(Child(root, "Header"), "UnitDropTarget");
		dropTarget.transform.localPosition = new Vector3(250, 440, 0);
		Set(utility, "RefRootUnitDropTargetObj", dropTarget);
		// The battle item slots: the formation's first item goes in the first.
		DRBattleItemManager items = Add<DRBattleItemManager>(ctrls, "BattleItem");
		items.RefBattleItemCtrls = new[] { Add<DRBattleItemCtrl>(items.gameObject, "Slot0") };
		// The pause menu that the menu button opens, each of its panels with its slide.
		DRPauseCtrl pause = Add<DRPauseCtrl>(root, "Pause");
		DRBattlePauseManager menu = Add<DRBattlePauseManager>(pause.gameObject, "PauseMenu");
		menu.gameObject.SetActive(false);
		menu.PauseCtrl = pause;
		Set(pause, "RefPauseManager", menu);
		foreach (string panel in new[] { "MenuData", "OptionData", "ItemData", "SpecialClearingConditionsData", "GiveUpData" })
		{
			GameObject obj = Child(menu.gameObject, panel);
			Set(menu, panel, new DRBattlePauseManager.PauseUIData { RefPauseUIObj = obj, RefMoveUIController = obj.AddComponent<DRUIMoveSceneStart>() });
		}
		Add<DRHitComboManager>(ctrls, "HitCombo");
		// The battle's stopwatch, whose time the clear sends.
		Add<DRBattleStopwatchCtrl>(Add<DRBattleStopwatchManager>(root, "Stopwatch").gameObject, "Watch");
		// The battle UI that the managers and phases show and hide.
		Add<DRUIInfoBar>(root, "Health");
		Add<DRUIGaugeTrail>(root, "HealthTrail");
		// The party's damage and heal numbers, one label a digit.
		DRPlayerDamageLabel damageLabel = Add<DRPlayerDamageLabel>(root, "DamageLabel");
		Set(damageLabel, "RefDamageLabel", new DRPlayerDamageLabel.DamageLabel[6]);
		DRUIActiveSliderCtrl slider = Add<DRUIActiveSliderCtrl>(root, "ActiveSlider");
		slider.RefUIActiveSliderIcon = Add<UISprite>(slider.gameObject, "Icon").gameObject;
		slider.RefUIArrow = Add<UISprite>(slider.gameObject, "Arrow").gameObject;
		slider.RefUIHandIcon = Child(slider.gameObject, "Hand");
		Add<UISprite>(slider.RefUIHandIcon, "HandIcon").gameObject.AddComponent<TweenPosition>();
		// The enemy introduction, which the standby phase shows and hides (hidden until then).
		Add<DRIntroductionWaveManager>(root, "Introduction").gameObject.SetActive(false);
		Add<DRBGCtrl>(ctrls, "BG");
		Add<DRBackgroundMove>(root, "BGMove");
		Add<DRUIPlayerSkillButton>(Add<DRUIBattleUnitCommandCtrl>(root, "UnitCommand").gameObject, "SkillButton");
		Add<DRPlayerFaceIconCtrl>(root, "FaceIcons");
		// The continue screen that the continue phase shows; its top panel, with the continue buttons, shows once the game
		// over effect ends.
		DRContinueUIManager continueUI = Add<DRContinueUIManager>(root, "ContinueUI");
		GameObject top = Child(continueUI.gameObject, "Top");
		top.SetActive(false);
		continueUI.ContinueTopData = new DRContinueUIManager.ContinueUIData { RefContinueUIObj = top, RefMoveUIController = Add<DRUIMoveSceneStart>(top, "Slide"), RefBackButtonInput = Add<DRAndroidBackButtonInput>(top, "BackKey") };
		Add<DRContinueTopUIManager>(top, "Buttons");

		// The quest start demo prefab: its camera and its camera animation.
		GameObject demo = EngineHost.CreateAsset("QuestStartDemo");
		demo.AddComponent<Animation>().clip = new AnimationClip { name = "Demo" };
		demo.AddComponent<TweenAlpha>();
		Add<Camera>(demo, "Main Camera");
		Set(utility, "RefRootPrefQuestStartDemo", demo);

		FillTree(root, root);
		root.SetActive(true);
		return root;
	}

	readonly List<string> errors = new List<string>();
	readonly List<DRConstant.PhaseType> phases = new List<DRConstant.PhaseType>();

	/// <summary>
	/// The user takes quest 1 as the sortie screen sends it; then the battle scene loads as a scene load does and starts, with
	/// the logged exceptions collected.
	/// </summary>
	void StartBattle()
	{
		Assert.True(ServerFixture.Sortie(1));
		// The scene holds the party's one unit: no helper comes along.
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = null;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = null;
		Application.RegisterLogCallback((msg, stack, type) => { if (type == LogType.Exception) errors.Add(msg); });
		// The player's option: no enemy introductions before the waves.
		DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, "False");
		BuildScene().BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The user's 3 Potions (soul exchange 5) put in the formation's left slot as the item screen does: its formation button opens
	/// the formation pop-up, whose possession list selects the Potion and whose left slot takes it.
	/// </summary>
	static void BringPotions()
	{
		Assert.True(ServerFixture.ReceiveSoulExchange(5));
		GameObject screen = new GameObject("ItemListSceneRoot");
		screen.SetActive(false);
		DRItemListManager itemList = screen.AddComponent<DRItemListManager>();
		GameObject popUpPrefab = EngineHost.CreateAsset("ItemFormationPopUp");
		popUpPrefab.AddComponent<UIPanel>();
		DRItemFormationPopUp popUp = popUpPrefab.AddComponent<DRItemFormationPopUp>();
		Fill(screen, popUp);
		DRSelectItemData element = Add<DRSelectItemData>(popUp.RefPossessionItemListData.WrapContent.gameObject, "Item0");
		popUp.RefPossessionItemDataElementList.Add(element);
		popUp.RefFormationItemDataList.Add(Add<DRFormationItemData>(popUpPrefab, "Left"));
		FillTree(screen, popUpPrefab);
		Set(itemList, "RefItemFormationPopUpObj", popUpPrefab);
		Fill(screen, itemList);
		screen.SetActive(true);

		itemList.OnItemFormationButtonClick();
		DRItemFormationPopUp opened = UnityEngine.Object.FindObjectOfType<DRItemFormationPopUp>();
		opened.RefPossessionItemDataElementList[0].OnItemSelectButtonClick();
		opened.RefFormationItemDataList[0].OnItemIconButtonClick();
		UnityEngine.Object.Destroy(screen);
		EngineHost.Step();
	}

	/// <summary>Runs frames until the condition holds, recording each phase that DRPhaseManager goes through.</summary>
	bool Run(Func<bool> until)
	{
		for (int i = 0; i < 1200; i++)
		{
			DRConstant.PhaseType now = DRPhaseManager.Inst.NowPhase;
			if (phases.Count == 0 || phases[phases.Count - 1] != now)
			{
				phases.Add(now);
			}
			if (until())
			{
				return true;
			}
			EngineHost.Step();
		}
		return false;
	}

	/// <summary>Once the unit stands in its place in the wait phase, presses its attack button.</summary>
	void Attack()
	{
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait && DRPlayerManager.Inst.LinedUp()));
		DRPlayerManager.Inst.OnPressedPlayerAttack(DRPlayerManager.Inst.RefPlayerCtrls[0].gameObject);
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active));
	}

	/// <summary>Beats the two waves, or those from the given one: in each an attack, a hit on each enemy, then the unit command's
	/// change button ends the turn.</summary>
	void BeatTheWaves(int from = 0)
	{
		for (int wave = from; wave < 2; wave++)
		{
			Attack();
			foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos.ToArray())
			{
				info.Ctrl.TakeDamage(null, 1000, false, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false);
			}
			DRPlayerManager.Inst.RefCommandButtonCtrl.SendMessage("OnPressedButtonChange");
		}
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Result));
	}

	[Fact]
	public void A_quest_of_two_waves_goes_from_the_first_wave_through_the_next_wave_to_the_result_and_sends_its_dropped_unit()
	{
		// The first wave's enemy drops unit 13: the unit's icon flies to its target, which adds the unit to the battle's drops.
		WriteWaveEnemies(server, 45, 1);
		StartBattle();
		BeatTheWaves();
		Assert.Equal(new[] { "QuestStartDemo", "Start", "InitialWave", "Standby", "Wait", "Active", "Interval", "NextWave", "InitialWave", "Standby", "Wait", "Active", "Interval", "Result" }, phases.Select(p => p.ToString()));
		Assert.Equal(13, Assert.Single(DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList).DropUnit.UnitData.ID);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		// The clear window's button, once its text shows, sends the result, whose reply gives the user the unit and goes on to
		// the result scene.
		DRBattleClearWindowManager clear = UnityEngine.Object.FindObjectOfType<DRBattleClearWindowManager>();
		Assert.True(Run(() => clear.RefTextPrefab.activeSelf));
		clear.OnClearButtonClick();
		Assert.True(Run(() => DRSceneTransCtrl.Inst.NextSceneName == "BattleResultScene"));
		Assert.NotNull(DRTemporaryGameData.BattleClearResultData.ClearData);
		Assert.Equal(1L, Convert.ToInt64(ServerFixture.Scalar("SELECT COUNT(*) FROM user_units WHERE unit_id = 13")));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void The_battle_stopwatch_counts_no_more_time_than_the_battle_took()
	{
		// The time that the clear sends is counted in 100 ns ticks, as the clock on the wall counts them.
		System.Diagnostics.Stopwatch wall = System.Diagnostics.Stopwatch.StartNew();
		StartBattle();
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active));
		Assert.InRange(DRBattleStopwatchManager.Inst.GetPaintedTicks(), 1L, wall.Elapsed.Ticks);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void A_unit_tapped_in_the_wait_phase_shoots_and_its_shots_beat_the_wave()
	{
		// The first wave's enemy stands in column 0, in the line of the unit's straight shots.
		WriteWaveEnemies(server, 40);
		StartBattle();
		Attack();
		DREnemyCtrlBase enemy = DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl;
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.NextWave));
		Assert.True(enemy.InstanceData.Hp <= 0);
		Assert.Equal(new[] { "QuestStartDemo", "Start", "InitialWave", "Standby", "Wait", "Active", "Interval", "NextWave" }, phases.Select(p => p.ToString()));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void The_enemies_reaching_the_deadline_hurt_the_party_and_when_it_falls_the_battle_goes_to_continue()
	{
		StartBattle();
		// The enemies walk to the deadline: the wave's deadline damage takes 600 of the party's 1000 HP.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
		Assert.Equal(400, DRPlayerManager.Inst.PlayerHP);
		// The next time the party falls.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue));
		Assert.Equal(new[] { "QuestStartDemo", "Start", "InitialWave", "Standby", "Wait", "Active", "Deadline", "Standby", "Wait", "Active", "Deadline", "Continue" }, phases.Select(p => p.ToString()));
		Assert.Equal(0, DRPlayerManager.Inst.PlayerHP);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void The_deadline_damage_that_fells_the_party_sends_the_enemies_their_player_kill()
	{
		StartBattle();
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
		Assert.IsNotType<DREnemyCmdPlayerKill>(DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl.NowCmd);
		// The second deadline takes the party's last 400 HP.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Deadline && DRPlayerManager.Inst.PlayerHP == 0));
		Assert.IsType<DREnemyCmdPlayerKill>(DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl.NowCmd);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void A_potion_used_in_the_wait_phase_heals_its_user_attacks_until_the_turn_ends_and_the_battle_is_won()
	{
		BringPotions();
		StartBattle();
		// The enemies walk to the deadline: the party falls to 400 of its 1000 HP.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait && DRPlayerManager.Inst.LinedUp()));
		Assert.Equal(400, DRPlayerManager.Inst.PlayerHP);
		// The Potion's slot, then the skill window's activate button.
		DRBattleItemCtrl slot = DRBattleItemManager.Inst.RefBattleItemCtrls[0];
		Assert.Equal(3, slot.ItemAmount);
		slot.OnClick();
		DRPlayerManager.Inst.RefPlayerCtrls[0].PlayerSkillWindow.PushPlayerSkillActivateButton();
		Assert.True(Run(() => DRPlayerManager.Inst.PlayerHP > 400));
		Assert.Equal(500, DRPlayerManager.Inst.PlayerHP);
		Assert.Equal(2, slot.ItemAmount);
		// Its user gets its attack back: the enemy falls to a hit, and the turn ends when the unit's time runs out.
		Assert.True(Run(() => DRPlayerManager.Inst.RefPlayerCtrls[0].IsCanCalcActiveTime));
		DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl.TakeDamage(null, 1000, false, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false);
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.NextWave));
		BeatTheWaves(1);
		Assert.Equal(new[] { "QuestStartDemo", "Start", "InitialWave", "Standby", "Wait", "Active", "Deadline", "Standby", "Wait", "Active", "Interval", "NextWave", "InitialWave", "Standby", "Wait", "Active", "Interval", "Result" }, phases.Select(p => p.ToString()));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void After_a_continue_paid_in_stones_the_enemies_walk_back_and_the_quest_is_still_cleared()
	{
		// The user's 30 stones: the soul exchange's present, received.
		Assert.True(ServerFixture.ReceiveSoulExchange(4));
		StartBattle();
		// Two deadlines take the party's 1000 HP.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue));
		// The continue screen's top panel, once the game over effect ends: its continue button.
		GameObject top = UnityEngine.Object.FindObjectOfType<DRContinueUIManager>().ContinueTopData.RefContinueUIObj;
		Assert.True(Run(() => top.activeSelf));
		top.GetComponentInChildren<DRContinueTopUIManager>().OnContinueButtonClick();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
		Assert.Equal(29, DRData.DRDataManager.Instance.EconomyManager.MagicStones);
		// The enemy has walked back from the deadline past its first line.
		Assert.True(DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl.MyTransform.localPosition.z > 3.5f);
		BeatTheWaves();
		Assert.Equal(new[] { "QuestStartDemo", "Start", "InitialWave", "Standby", "Wait", "Active", "Deadline", "Standby", "Wait", "Active", "Deadline", "Continue", "Standby", "Wait", "Active", "Interval", "NextWave", "InitialWave", "Standby", "Wait", "Active", "Interval", "Result" }, phases.Select(p => p.ToString()));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void After_a_Potion_a_give_up_from_the_pause_menu_is_sent_and_leaves_its_scene_with_one_Potion_fewer()
	{
		BringPotions();
		StartBattle();
		// The enemies at the deadline take 600 of the party's 1000 HP, so the Potion may heal; in the next wait phase, its slot,
		// then the skill window's activate button.
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait && DRPlayerManager.Inst.LinedUp()));
		DRBattleItemManager.Inst.RefBattleItemCtrls[0].OnClick();
		DRPlayerManager.Inst.RefPlayerCtrls[0].PlayerSkillWindow.PushPlayerSkillActivateButton();
		Assert.Equal(2, DRBattleItemManager.Inst.RefBattleItemCtrls[0].ItemAmount);

		// The menu button, the menu's give-up button, then the give-up panel's button.
		DRPauseCtrl pause = UnityEngine.Object.FindObjectOfType<DRPauseCtrl>();
		pause.OnUIPause();
		DRBattlePauseManager menu = pause.GetComponentInChildren<DRBattlePauseManager>();
		menu.OnGiveUpButtonClick();
		Assert.True(Run(() => menu.GiveUpData.RefPauseUIObj.activeSelf));
		menu.OnQuestGiveUpButtonClick();
		Assert.True(Run(() => DRSceneTransCtrl.Inst.NextSceneName == "MainQuestCategoryScene"));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		// Given up, not cleared; the Potion used is gone from the client's table and the server's.
		Assert.Equal(0L, Convert.ToInt64(ServerFixture.Scalar("SELECT clear_count FROM user_quests WHERE quest_id = 1")));
		Assert.Equal(2L, Convert.ToInt64(ServerFixture.Scalar("SELECT amount FROM user_battle_items WHERE battle_item_id = 1")));
		Assert.True(server.StartAs(uuid));
		Assert.Equal(2L, Convert.ToInt64(ServerFixture.Scalar("SELECT amount FROM user_battle_items WHERE battle_item_id = 1")));
	}

	[Fact]
	public void An_enemy_special_shot_shown_by_its_enemy_model_stops_its_looping_sound_when_it_is_gone()
	{
		// The sound system reads its cue: one file, on the battle SE bus, looping until it is stopped.
		EngineHost.AddResource("Sound/Parameter/param_cue", new TextAsset("SE_Btl_Enm_SpecialShot,1,SE_Btl_Enm_SpecialShot,-1,4,false,false,0,1,500,-1,-1,0,128,false,4,0,false,1,0,1,0,0,0,-1,1,0,0"));
		UnityEngine.Object.Destroy(SysGame.Sound.gameObject);
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
		// The first wave's enemy 202, whose battle ability (drawn after a second of active phases) fires shot 2, a special
		// shot whose avatar is the enemy's own model.
		WriteWaveEnemies(server, 45, 0, 202);
		StartBattle();
		Attack();
		Assert.True(Run(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
		Attack();
		// The shot's sound starts as the shot does, and ends with the shot.
		GameObject sound = null;
		Assert.True(Run(() => (sound = GameObject.Find("SE_Btl_Enm_SpecialShot")) != null));
		DREnemySpecialShot shot = UnityEngine.Object.FindObjectOfType<DREnemySpecialShot>();
		Assert.True(sound.GetComponent<AudioSource>().isPlaying);
		Assert.True(Run(() => shot == null));
		Assert.True(Run(() => sound == null));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}
}
