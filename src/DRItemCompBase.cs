/*
 * Shared base for the components of a pooled drop item. It holds the enemy that dropped the item,
 * the unit that caused the drop and the payload: drop master, unit, equipment, reward or fever.
 * The Setting* methods are virtual so subclasses can react when a payload is assigned. Reset
 * clears everything before the object is reused.
 */
using UnityEngine;

/// <summary>
/// ドロップアイテムを構成するコンポーネント（移動・生成・当たり判定・効果）の基底。
/// 落とした敵と、アイテム・ユニット・装備・報酬・フィーバーのどれを運ぶかを共有する。
/// </summary>
public class DRItemCompBase : MonoBehaviour
{
	protected Transform _myTransform;
	public Transform MyTransform
	{
		get
		{
			// Caches transform on first access; Start and Setup also refresh the cache.
			if (_myTransform == null)
			{
				_myTransform = transform;
			}
			return _myTransform;
		}
	}

	/// <summary> アイテムを落とした敵 </summary>
	public DREnemyCtrlBase Owner { get; protected set; }
	/// <summary> アイテムを落とさせたユニット（スキルで落とした時など） </summary>
	public DRPlayerCtrl ActionPlayer { get; protected set; }
	/// <summary>
	/// Not stored; it is read through DRPlayerManager.Inst on every access, and DRItemCollisionComp
	/// checks it for null before use.
	/// </summary>
	public DRPlayerManager PlayerManager { get { return DRPlayerManager.Inst; } }

	/// <summary> ドロップアイテムのマスタ </summary>
	public DRData.DRDataDrop RefItemMaster { get; protected set; }
	/// <summary> ドロップユニット </summary>
	public DRBattleDropUnitData RefUnitMaster { get; protected set; }
	/// <summary> ドロップ装備 </summary>
	public DRData.DRDataEquipment RefEquipMaster { get; protected set; }
	/// <summary> ドロップ報酬 </summary>
	public DRData.DRDataRewardSet RefRewardMaster { get; protected set; }
	/// <summary> フィーバーのドロップか </summary>
	public bool IsFever { get; protected set; }

	protected virtual void Start()
	{
		_myTransform = transform;
	}

	/// <summary> 使い回す前に前回の内容を消す </summary>
	public virtual void Reset()
	{
		// Every reference and the fever flag are cleared, so a reused item carries no payload
		// until a Setting* method runs again. DRItemCollisionComp treats a null RefItemMaster
		// without IsFever as nothing to collect.
		Owner = null;
		ActionPlayer = null;
		RefItemMaster = null;
		RefUnitMaster = null;
		RefEquipMaster = null;
		RefRewardMaster = null;
		IsFever = false;
	}

	/// <summary> 使い始めの準備 </summary>
	public virtual void Setup()
	{
		_myTransform = transform;
	}

	public virtual void SettingOwner(DREnemyCtrlBase owner, DRPlayerCtrl actionPlayer)
	{
		Owner = owner;
		ActionPlayer = actionPlayer;
	}

	public virtual void SettingItemMaster(DRData.DRDataDrop master)
	{
		RefItemMaster = master;
	}

	public virtual void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
	{
		RefUnitMaster = dropUnitData;
	}

	public virtual void SettingEquipMaster(DRData.DRDataEquipment dropEquipData)
	{
		RefEquipMaster = dropEquipData;
	}

	public virtual void SettingRewardMaster(DRData.DRDataRewardSet dropRewardData)
	{
		RefRewardMaster = dropRewardData;
	}

	public virtual void SettingFever()
	{
		IsFever = true;
	}
}
