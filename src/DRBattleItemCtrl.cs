/*
 * Tracks one battle item slot. Setup fills it from the formation, and ConsumeOneItem takes one
 * item and starts the item's cool time. Update counts the cool time down with the player unit time
 * group's delta and refreshes the amount label and cooldown fill each frame. OnClick starts item
 * skill selection only when the slot is usable, no fever is caught and the phase is Wait or
 * Active.
 */
using UnityEngine;

/// <summary>
/// バトル中のアイテムスロット一つ。持ち込んだ個数とクールタイムを管理し、
/// 押されたら使えるときだけアイテムのスキル選択を始める。
/// </summary>
public class DRBattleItemCtrl : MonoBehaviour
{
	/// <summary> 残り個数 </summary>
	[SerializeField]
	private UILabel RefAmountLabel;
	/// <summary> クールタイムのゲージ（残りの割合で塗る） </summary>
	[SerializeField]
	private UISprite RefCooldownSprite;
	/// <summary> アイテムのアイコン </summary>
	[SerializeField]
	private UITexture RefIconTexture;

	/// <summary> スロットのアイテム（空ならnull） </summary>
	public DRData.DRDataBattleItem BattleItemData { get; private set; }
	/// <summary> 残り個数 </summary>
	public int ItemAmount { get; private set; }
	/// <summary> 持ち込んだ個数 </summary>
	public int InitialAmount { get; private set; }
	/// <summary> クールタイムの残り（秒） </summary>
	public float CooldownDuration { get; private set; }

	/// <summary> 使った個数 </summary>
	public int UsedAmount { get { return InitialAmount - ItemAmount; } }

	/// <summary> 今使えるか </summary>
	public bool IsUsable
	{
		// A slot is usable only with an item, at least one left and a finished cool time, so an
		// empty slot is never usable.
		get { return BattleItemData != null && ItemAmount > 0 && CooldownDuration <= 0.0f; }
	}

	/// <summary>
	/// 編成のアイテムをスロットに入れる
	/// </summary>
	public void Setup(DRData.DRDataBattleItemManager.FormationItem formationItem)
	{
		// A null formation item leaves an empty slot with zero amounts, so UsedAmount stays 0.
		BattleItemData = formationItem != null ? formationItem.Item : null;
		InitialAmount = formationItem != null ? formationItem.Amount : 0;
		ItemAmount = InitialAmount;
		CooldownDuration = 0.0f;
		if (BattleItemData != null && RefIconTexture != null)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, BattleItemData, RefIconTexture);
		}
		RefreshUI();
	}

	/// <summary>
	/// 中断復帰：残り個数とクールタイムを戻す
	/// </summary>
	public void Resume(int itemAmount, float cooldownDuration)
	{
		ItemAmount = itemAmount;
		CooldownDuration = cooldownDuration;
		RefreshUI();
	}

	/// <summary>
	/// アイテムを一つ使い、クールタイムを始める
	/// </summary>
	public void ConsumeOneItem()
	{
		if (ItemAmount <= 0)
		{
			return;
		}
		ItemAmount--;
		CooldownDuration = BattleItemData.CoolTime;
		RefreshUI();
	}

	/// <summary>
	/// スロットが押された：使えるならアイテムのスキル選択へ
	/// </summary>
	public void OnClick()
	{
		if (!IsUsable || DRPlayerManager.Inst.CatchedFever)
		{
			return;
		}
		DRConstant.PhaseType phase = DRPhaseManager.Inst.NowPhase;
		if (phase != DRConstant.PhaseType.Wait && phase != DRConstant.PhaseType.Active)
		{
			return;
		}
		DRPhaseManager.Inst.StartBattleItemSelect(this);
	}

	void Update()
	{
		if (CooldownDuration <= 0.0f)
		{
			return;
		}
		// The value is clamped at zero, so IsUsable turns true and Update stops refreshing once
		// the cool time ends. For example, 0.05 s left and a 0.1 s delta gives 0.
		CooldownDuration = Mathf.Max(0.0f, CooldownDuration - DRTime.deltaTime[(int)DRTime.Group.PlayerUnit]);
		RefreshUI();
	}

	private void RefreshUI()
	{
		if (RefAmountLabel != null)
		{
			RefAmountLabel.text = ItemAmount.ToString();
		}
		if (RefCooldownSprite != null)
		{
			float coolTime = BattleItemData != null ? BattleItemData.CoolTime : 0.0f;
			// The fill is the remaining share of the cool time: 3 s left of a 10 s cool time gives
			// 0.3. A zero cool time shows no fill.
			RefCooldownSprite.fillAmount = (coolTime > 0.0f) ? CooldownDuration / coolTime : 0.0f;
		}
	}
}
