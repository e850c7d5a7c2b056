/*
 * Tracks the one utmost skill in use across the scene. InitializeActiveUtmostSkill first ends any
 * previous skill, then records the new skill and owner and, for the two field kinds, creates the
 * field object and registers it with DRCollisionManager. FinishUtmostSkill reverses this: it
 * deactivates and unregisters each field and clears every reference, and it also runs when the
 * scene finishes. Update advances only the skill-gain field, using the player-shot time group.
 */
using UnityEngine;

/// <summary>
/// 奥義の管理。攻撃中のユニットの奥義がフィールド型なら攻撃の間だけフィールドを張る。
/// （クリーンヒット・タイマー遅延・リソース変換はダメージや撃破の処理が直接参照する）
/// </summary>
public class DRUtmostSkillManager : MonoBehaviour
{
	public static DRUtmostSkillManager Inst { get; private set; }

	/// <summary> 発動中の奥義 </summary>
	public DRData.DRDataUtmostSkill ActiveUtmostSkill { get; private set; }
	/// <summary> 奥義を使っているユニット </summary>
	public DRPlayerCtrl SkillOwner { get; private set; }

	public DRUtmostSkillSkillGainFieldCtrl SkillGainField { get; private set; }
	public DRUtmostSkillDamageAmplifyFieldCtrl DamageAmplifyField { get; private set; }

	void Awake()
	{
		Inst = this;
	}

	void OnFinishScene()
	{
		FinishUtmostSkill();
	}

	/// <summary>
	/// 攻撃開始時に攻撃するユニットの奥義を発動する
	/// </summary>
	public void InitializeActiveUtmostSkill(DRData.DRDataUtmostSkill utmostSkill, DRPlayerCtrl owner)
	{
		// Ending first means a second activation never leaves an earlier field registered with the
		// collision manager.
		FinishUtmostSkill();

		ActiveUtmostSkill = utmostSkill;
		SkillOwner = owner;

		// Other skill kinds store only the skill and owner, and no field object is created for
		// them.
		switch (utmostSkill.Kind)
		{
			case DRData.EUtmostSkillType.SkillGainField:
				SkillGainField = new DRUtmostSkillSkillGainFieldCtrl((DRData.DRDataUtmostSkillSkillGainField)utmostSkill, owner);
				DRCollisionManager.Inst.AddSkillGainField(SkillGainField);
				break;
			case DRData.EUtmostSkillType.DamageAmplifyField:
				DamageAmplifyField = new DRUtmostSkillDamageAmplifyFieldCtrl((DRData.DRDataUtmostSkillDamageAmplifyField)utmostSkill, owner);
				DRCollisionManager.Inst.AddDamageAmplifyField(DamageAmplifyField);
				break;
		}
	}

	/// <summary>
	/// 攻撃終了時に奥義を終える
	/// </summary>
	public void FinishUtmostSkill()
	{
		if (SkillGainField != null)
		{
			SkillGainField.Finish();
			// The collision manager may already be gone at scene end, so unregistering is skipped
			// when it is null.
			if (DRCollisionManager.Inst != null)
			{
				DRCollisionManager.Inst.RemoveSkillGainField(SkillGainField);
			}
			SkillGainField = null;
		}
		if (DamageAmplifyField != null)
		{
			DamageAmplifyField.Finish();
			if (DRCollisionManager.Inst != null)
			{
				DRCollisionManager.Inst.RemoveDamageAmplifyField(DamageAmplifyField);
			}
			DamageAmplifyField = null;
		}
		ActiveUtmostSkill = null;
		SkillOwner = null;
	}

	void Update()
	{
		if (SkillGainField != null)
		{
			SkillGainField.Update(DRTime.deltaTime[(int)DRTime.Group.PlayerShot]);
		}
	}
}
