/*
 * Pools a dropped object built from five components on the same GameObject: an observer plus move,
 * create, collision and influence parts. The constructor links them and leaves them all disabled
 * and the object inactive. Each InitSetting call runs Play, which enables, resets, sets up and,
 * when given a controller, assigns an owner, and then passes the same data to the four
 * non-observer parts. Despawn disables and parks the object; Destroy resets the parts, marks the
 * item destroyed and destroys the object, after which Despawn does nothing.
 */
using UnityEngine;


public class DRRecycleItem
{
	public DRRecycleItem(GameObject obj)
	{
		Item = obj;
		MyTransform = obj.transform;

		ItemObserver = obj.GetComponent<DRItemObserver>();
		ItemMove = obj.GetComponent<DRItemMoveComp>();
		ItemCreate = obj.GetComponent<DRItemCreateComp>();
		ItemCollision = obj.GetComponent<DRItemCollisionComp>();
		ItemInfluence = obj.GetComponent<DRItemInfluenceComp>();

		// Links run one way: create points back to this wrapper, move knows create, collision
		// knows move, and the observer is given move, create and influence.
		ItemCreate.ItemObject = this;
		ItemMove.SetItemCreate(ItemCreate);
		ItemCollision.SetItemMove(ItemMove);

		ItemObserver.Set(ItemMove, ItemCreate, ItemInfluence);

		ItemObserver.enabled = false;
		ItemMove.enabled = false;
		ItemCreate.enabled = false;
		ItemCollision.enabled = false;
		ItemInfluence.enabled = false;

		Item.SetActive(false);
	}

	public GameObject Item { get; protected set; }
	public Transform MyTransform { get; protected set; }
	public DRItemObserver ItemObserver { get; protected set; }
	public DRItemMoveComp ItemMove { get; protected set; }
	public DRItemCreateComp ItemCreate { get; protected set; }
	public DRItemCollisionComp ItemCollision { get; protected set; }
	public DRItemInfluenceComp ItemInfluence { get; protected set; }

	private bool IsDestroy = false;
	
	private void Play(DREnemyCtrlBase ctrl, DRPlayerCtrl actionPlayer = null)
	{
		Item.SetActive(true);
		ItemObserver.enabled = true;
		ItemMove.enabled = true;
		ItemCreate.enabled = true;
		ItemCollision.enabled = true;
		ItemInfluence.enabled = true;

		// Every part is reset before any part is set up, so no Setup sees state left over from
		// another part's previous drop.
		ItemMove.Reset();
		ItemCreate.Reset();
		ItemCollision.Reset();
		ItemInfluence.Reset();

		ItemMove.Setup();
		ItemCreate.Setup();
		ItemCollision.Setup();
		ItemInfluence.Setup();

		// With a null controller the parts are still enabled and set up, but none gets an owner.
		if (ctrl == null)
		{
			return;
		}

		ItemMove.SettingOwner(ctrl, null);
		// Only the create part receives actionPlayer; the others always get null.
		ItemCreate.SettingOwner(ctrl, actionPlayer);
		ItemCollision.SettingOwner(ctrl, null);
		ItemInfluence.SettingOwner(ctrl, null);
	}

	/// <summary> ドロップアイテム情報を設定 </summary>
	public void InitSettingItem(DREnemyCtrlBase ctrl, DRData.DRDataDrop master)
	{
		Play(ctrl);

		ItemMove.SettingItemMaster(master);
		ItemCreate.SettingItemMaster(master);
		ItemCollision.SettingItemMaster(master);
		ItemInfluence.SettingItemMaster(master);
	}

	public DRRecycleEffect GetEffect()
	{
		return ItemCreate.GetEffect();
	}

	/// <summary> ドロップユニット情報を設定 </summary>
	public void InitSettingUnit(DREnemyCtrlBase ctrl, DRBattleDropUnitData dropUnitData, DRPlayerCtrl player = null)
	{
		// This is the only path that forwards a player, and Play passes it to ItemCreate alone.
		Play(ctrl, player);

		ItemMove.SettingUnitMaster(dropUnitData);
		ItemCreate.SettingUnitMaster(dropUnitData);
		ItemCollision.SettingUnitMaster(dropUnitData);
		ItemInfluence.SettingUnitMaster(dropUnitData);
	}

	/// <summary> ドロップ装備情報を設定 </summary>
	public void InitSettingEquipment(DREnemyCtrlBase ctrl, DRData.DRDataEquipment equipMentData)
	{
		Play(ctrl);

		ItemMove.SettingEquipMaster(equipMentData);
		ItemCreate.SettingEquipMaster(equipMentData);
		ItemCollision.SettingEquipMaster(equipMentData);
		ItemInfluence.SettingEquipMaster(equipMentData);
	}

	/// <summary> ドロップするリザードセットを設定 </summary>
	public void InitSettingRewardSet(DREnemyCtrlBase ctrl, DRData.DRDataRewardSet rewardSetData)
	{
		Play(ctrl);

		ItemMove.SettingRewardMaster(rewardSetData);
		ItemCreate.SettingRewardMaster(rewardSetData);
		ItemCollision.SettingRewardMaster(rewardSetData);
		ItemInfluence.SettingRewardMaster(rewardSetData);
	}

	/// <summary> ドロップ<フィーバータイムゲージ> 情報を設定 /// </summary>
	public void InitSettingFever(DREnemyCtrlBase ctrl)
	{
		Play(ctrl);

		ItemMove.SettingFever();
		ItemCreate.SettingFever();
		ItemCollision.SettingFever();
		ItemInfluence.SettingFever();
	}

	public void Despawn()
	{
		// After Destroy every reference is null, so this guard keeps Despawn from touching them.
		if (IsDestroy)
		{
			return;
		}

		MyTransform.parent = DRObjectRecycleManager.Inst.transform;
		MyTransform.rotation = Quaternion.identity;

		ItemObserver.enabled = false;
		ItemMove.enabled = false;
		ItemCreate.enabled = false;
		ItemCollision.enabled = false;
		ItemInfluence.enabled = false;

		Item.SetActive(false);
	}

	public void Destroy()
	{
		// 復帰する際にアイテム情報が参照に残ってしまうとバグるので処理を追加しました
		ItemMove.Reset();
		ItemCreate.Reset();
		ItemCollision.Reset();
		ItemInfluence.Reset();

		// Set before the references are dropped, so any later Despawn returns at once.
		IsDestroy = true;

		ItemObserver = null;
		ItemMove = null;
		ItemCreate = null;
		ItemCollision = null;
		ItemInfluence = null;
		MyTransform = null;

		GameObject.Destroy(Item);
		Item = null;
	}
}
