/*
 * MonoBehaviour that preloads the unit models used by shots. It collects gun lists either from the
 * players' shot-change skills or from every enemy's HP-division abilities. It spawns one
 * DRRecycleUnitModelCtrl for each distinct positive base unit id, checks each frame until no
 * controller is loading, and then fills UnitModels by base unit id. Loading starts true and ends
 * false; OnDestroy destroys every spawned controller object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DRRecycleUnitModel : MonoBehaviour
{
	private GameObject RecycleUnitModelCtrlObj;
	private List<DRRecycleUnitModelCtrl> RecycleUnitModelCtrls = new List<DRRecycleUnitModelCtrl>();
	public bool Loading = true;
	public Dictionary<long, GameObject> UnitModels { get; private set; }

	public void LoadUnitModels(GameObject recycleUnitModelCtrlObj)
	{
		// Each load call replaces the dictionary, while controllers from earlier calls stay in
		// RecycleUnitModelCtrls.
		UnitModels = new Dictionary<long, GameObject>();
		RecycleUnitModelCtrlObj = recycleUnitModelCtrlObj;
		StartCoroutine(LoadUnitModelsForShot());
	}

	public void LoadEnemyUnitModels(GameObject recycleUnitModelCtrlObj)
	{
		UnitModels = new Dictionary<long, GameObject>();
		RecycleUnitModelCtrlObj = recycleUnitModelCtrlObj;
		StartCoroutine(LoadEnemyUnitModelsForShot());
	}

	public void OnDestroy()
	{
		foreach (var ctrl in RecycleUnitModelCtrls)
		{
			GameObject.Destroy(ctrl.gameObject);
		}
	}

	private IEnumerator LoadUnitModelsForShot()
	{
		if(!DRPlayerManager.Inst)
		{
			yield break;
		}

		// Shared by every gun-list coroutine, so an id found by any of them is spawned only once.
		var baseUnitIds = new List<long>();
		foreach (var ctrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			var shotChange = ctrl.ShotChangeSkillData();
			if (shotChange == null)
			{
				continue;
			}

			StartCoroutine(LoadUnitModelsByGunList (shotChange.GunSet.GunList, baseUnitIds));
		}

		// Checks once per frame and stays true while any listed controller reports Loading; an
		// empty list ends the wait after one frame.
		while (Loading)
		{
			yield return null;
			bool loadingModel = false;
			foreach (var ctrl in RecycleUnitModelCtrls)
			{
				loadingModel |= ctrl.Loading;
			}
			Loading = loadingModel;
		}

		foreach (var ctrl in RecycleUnitModelCtrls)
		{
			if (ctrl.UnitModel != null)
			{
				UnitModels[ctrl.BaseUnitId] = ctrl.UnitModel;
			}
		}
	}

	private IEnumerator LoadEnemyUnitModelsForShot()
	{
		if(!DREnemyManager.Inst)
		{
			yield break;
		}

		var baseUnitIds = new List<long>();
		foreach(DREnemyCtrlBase ctrl in DREnemyManager.Inst.AllEnemies)
		{
			foreach(var hpAbility in ctrl.EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList)
			{
				var abilityList = hpAbility.AbilityList;
				if(abilityList == null)
				{
					continue;
				}
				foreach(var ability in abilityList)
				{
					var gunSet = ability.GunSet;
					if(gunSet == null)
					{
						continue;
					}

					StartCoroutine(LoadUnitModelsByGunList(gunSet.GunList, baseUnitIds));
				}
			}
		}

		while (Loading)
		{
			yield return null;
			bool loadingModel = false;
			foreach (var ctrl in RecycleUnitModelCtrls)
			{
				loadingModel |= ctrl.Loading;
			}
			Loading = loadingModel;
		}

		foreach (var ctrl in RecycleUnitModelCtrls)
		{
			if (ctrl.UnitModel != null)
			{
				UnitModels[ctrl.BaseUnitId] = ctrl.UnitModel;
			}
		}
	}



	private IEnumerator LoadUnitModelsByGunList(List<DRData.DRDataGun> guns, List<long> baseUnitIds)
	{
		foreach (var gun in guns)
		{
			var avatar = gun.Shot.Avatar;
			if(avatar == null)
			{
				continue;
			}
			var baseUnitId = avatar.BaseUnitId;
			// Ids of zero or below, and ids already queued, are skipped.
			if (baseUnitId <= 0 || baseUnitIds.Contains(baseUnitId))
			{
				continue;
			}
			baseUnitIds.Add(baseUnitId);


			var unitModelCtrlObj = DRUtility.Instantiate (
				RecycleUnitModelCtrlObj, 
				DRBattleUtility.Inst.RefPlayerParentObj.transform);
		
			var unitModelCtrl = unitModelCtrlObj.GetComponent<DRRecycleUnitModelCtrl> ();
			unitModelCtrl.Init (baseUnitId);
			unitModelCtrl.LoadUnitModel ();
			RecycleUnitModelCtrls.Add (unitModelCtrl);
			// Yields a frame after each spawn, so each gun list adds at most one controller per
			// frame.
			yield return null;
		}
	}
}
