/*
 * Once the inherited wait has elapsed, flags the skill user as unison and shot-changed in a single
 * step, then destroys this object. State 0 is the only state handled.
 */
using UnityEngine;

// ユニゾンスキル-----------------------------------------------
public class DRPlayerSkillUnison : DRPlayerSkillShotChange
{
	#region Property
	public DRData.DRDataActiveSkillActionPlayerUnison SkillUnionData { get; protected set; }
	#endregion

	private void Update()
	{
		ActTime += Time.deltaTime;

		switch (State) {
			case 0:
				if (ActTime >= WaitTime) {
					SkillUser.IsUnison = true;
					SkillUser.IsShotChange = true;

					Destroy(gameObject);
				}
				break;
		}
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
		// The cast result is only stored; Update does not read it.
		SkillUnionData = skill as DRData.DRDataActiveSkillActionPlayerUnison;
	}
}
