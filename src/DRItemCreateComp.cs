/*
 * Gives a drop item its visible effect and handles its end. Each Setting* override stores the
 * payload through the base class and spawns a pooled effect under the item. Unit, equipment and
 * reward drops also get a UI icon that starts at the dropping enemy's screen position. The item
 * ends through Catch, through an OnArrive*UI message when the icon lands, or through a direct
 * UseEnd call. UseEnd despawns the effect and returns the object to its pool at most once per
 * Setup.
 */
using UnityEngine;

/// <summary>
/// ドロップアイテムの見た目（エフェクト）を出し、取られた時・消える時の後始末をする。
/// ユニット・装備・報酬はUIへ飛んでいくアイコンも出し、着いたら終わる。
/// </summary>
public class DRItemCreateComp : DRItemCompBase
{
	/// <summary> このアイテムの使い回し用オブジェクト </summary>
	public DRRecycleItem ItemObject { get; set; }

	/// <summary> アイテムの見た目 </summary>
	private DRRecycleEffect Effect;
	/// <summary> 取られたか、消えたか </summary>
	public bool IsUseEnd { get; private set; }
	/// <summary> UIへ飛んでいくアイコン（ユニット・装備・報酬） </summary>
	private GameObject DropIcon;

	public DRRecycleEffect GetEffect()
	{
		return Effect;
	}

	public override void Reset()
	{
		base.Reset();
		// Returns any effect left from the previous use before the pooled object is reused.
		DespawnEffect();
	}

	public override void Setup()
	{
		base.Setup();
		IsUseEnd = false;
	}

	public override void SettingItemMaster(DRData.DRDataDrop master)
	{
		base.SettingItemMaster(master);
		CreateEffect(master.EffectID, DRObjectRecycleManager.ItemType.Item);
	}

	public override void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
	{
		base.SettingUnitMaster(dropUnitData);
		// Unit, equipment and reward drops request effect ID 0 of their own ItemType, not an ID
		// from master data.
		CreateEffect(0, DRObjectRecycleManager.ItemType.Unit);
		CreateDropIcon(DRObjectRecycleManager.Inst.RefUnitSoulIcon);
	}

	public override void SettingEquipMaster(DRData.DRDataEquipment dropEquipData)
	{
		base.SettingEquipMaster(dropEquipData);
		CreateEffect(0, DRObjectRecycleManager.ItemType.Equip);
		CreateDropIcon(DRObjectRecycleManager.Inst.RefEquipIcon);
	}

	public override void SettingRewardMaster(DRData.DRDataRewardSet dropRewardData)
	{
		base.SettingRewardMaster(dropRewardData);
		CreateEffect(0, DRObjectRecycleManager.ItemType.Reward);
		CreateDropIcon(DRObjectRecycleManager.Inst.RefRewardIcon);
	}

	public override void SettingFever()
	{
		base.SettingFever();
		CreateEffect((int)DRConstant.ChatchItemEffectType.Fever - 1, DRObjectRecycleManager.ItemType.Item);
	}

	/// <summary>
	/// UIのアイコンが着いた（アイコンからのBroadcastMessage）：アイコンを消してアイテムを終える
	/// </summary>
	protected void OnArriveUnitUI()
	{
		ArriveDropIcon();
	}

	protected void OnArriveEquipUI()
	{
		ArriveDropIcon();
	}

	protected void OnArriveRewardUI()
	{
		ArriveDropIcon();
	}

	/// <summary>
	/// ユニットに取られた：取得エフェクトを出して消える
	/// </summary>
	public void Catch(DRPlayerCtrl playerCtrl)
	{
		if (IsUseEnd)
		{
			return;
		}
		if (RefItemMaster != null && DRObjectRecycleManager.Inst != null)
		{
			// The obtain effect comes from the drop master, so drops with a null RefItemMaster end
			// without one.
			DRRecycleEffect catchEffect = DRObjectRecycleManager.Inst.GetItemEffect(RefItemMaster.ObtainEffectID, DRObjectRecycleManager.ItemType.ItemCatch);
			if (catchEffect != null)
			{
				// The effect is parented to the catching unit so it follows that unit. Without a
				// unit it stays under the item's parent, at the item's position.
				Transform parent = playerCtrl != null ? playerCtrl.MyTransform : MyTransform.parent;
				catchEffect.Setup(DRTime.Group.Item, parent, MyTransform.position);
				catchEffect.Play();
			}
		}
		UseEnd();
	}

	/// <summary>
	/// アイテムの役目が終わった（取られた・画面外に出た）：見た目を消してプールに返す
	/// </summary>
	public void UseEnd()
	{
		if (IsUseEnd)
		{
			return;
		}
		// Setting IsUseEnd before despawning turns later Catch, UseEnd or icon-arrival calls into
		// no-ops until Setup runs again.
		IsUseEnd = true;
		DespawnEffect();
		if (ItemObject != null)
		{
			ItemObject.Despawn();
		}
	}

	private void CreateEffect(int effectId, DRObjectRecycleManager.ItemType type)
	{
		// Any previous effect is despawned first, so an item holds at most one effect.
		DespawnEffect();
		if (DRObjectRecycleManager.Inst == null)
		{
			return;
		}
		Effect = DRObjectRecycleManager.Inst.GetItemEffect(effectId, type);
		if (Effect != null)
		{
			Effect.Setup(DRTime.Group.Item, MyTransform, MyTransform.position);
			Effect.Play();
		}
	}

	/// <summary>
	/// 落とした敵の位置からRefUnitDropTargetObjへ飛んでいくアイコンを出す（このアイテムが持ち主）
	/// </summary>
	private void CreateDropIcon(GameObject iconPf)
	{
		// Owner must already be set through SettingOwner, because the icon starts at the dropping
		// enemy's world position converted to screen space. The icon receives this GameObject,
		// which is how its OnArrive*UI messages reach this component.
		DropIcon = DRUtility.Instantiate(iconPf, DRBattleUtility.Inst.Ref2DItemParentObj.transform);
		DropIcon.GetComponent<DRUIDropItemCtrl>().Init(gameObject, DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Owner.MyTransform.position));
	}

	private void ArriveDropIcon()
	{
		Destroy(DropIcon);
		DropIcon = null;
		UseEnd();
	}

	private void DespawnEffect()
	{
		if (Effect != null)
		{
			Effect.Despawn();
			Effect = null;
		}
	}
}
