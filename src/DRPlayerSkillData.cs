/*
 * Fills a skill detail panel from one player active skill, or from a battle item when an item name
 * is passed. It sets the name, cost, caption and use-button text, and chooses which tag labels are
 * shown. The random-skill step runs last because it can hide the summon and combo tags set before
 * it.
 */
using System;

using UnityEngine;

using DRData;

public class DRPlayerSkillData : MonoBehaviour
{
	public UILabel RefSkillNameLabel;
	public UILabel RefSkillEffectCaptionLabel;
	public UILabel RefUseSkillCountLabel;
	public GameObject RefGodSummonLabelObj;
	public UILabel RefSkillUseLabel;
	public GameObject RefComboAsLabelObj;
	public GameObject RefRandomSkillLabelObj;
	public GameObject RefSelectSkillLabelObj;

	GameObject skillWindowObj;
	
	public void InitializeSkillData(DRData.DRDataActiveSkillPlayer skill, int cost, string battleItemName = null)
	{
		// A null skill leaves every label as it was.
		if(skill == null)
		{
			return;
		}

		if(battleItemName != null)
		{
			RefSkillNameLabel.text = battleItemName;
			// Items show no cost line.
			RefUseSkillCountLabel.enabled = false;
			RefSkillUseLabel.text = Localization.Get("Battle_Item_Use_Button");
		}
		else
		{
			RefSkillNameLabel.text = skill.Name;
			RefUseSkillCountLabel.enabled = true;
			// Keeps the first six characters of the label's current text as a prefix and appends
			// the cost. The text must have at least six characters, or Substring throws.
			RefUseSkillCountLabel.text = RefUseSkillCountLabel.text.Substring(0, 6) + cost.ToString();
			RefSkillUseLabel.text = Localization.Get("Battle_Skill_Use_Button");
		}

		// An empty description leaves the caption's previous text.
		if(skill.Description != null && skill.Description != string.Empty)
		{
			// Turns literal backslash-n sequences into real line breaks.
			RefSkillEffectCaptionLabel.text = skill.Description.Replace("\\n", "\n");
		}
		var action = skill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
		if(action != null && action.IsSummon && !action.DisableSummonImage)
		{
			RefGodSummonLabelObj.SetActive(true);
		}
		else
		{
			RefGodSummonLabelObj.SetActive(false);
		}
		
		activateComboAsLabel(skill.IsComboSkill());
		activateRandomSkillLabel(skill.IsRandomSkill(), skill.IsSelectableSkill());
	}

	void activateComboAsLabel(bool isComboSkill)
	{
		if(isComboSkill)
		{
			RefComboAsLabelObj.SetActive(true);
		}
		else
		{
			RefComboAsLabelObj.SetActive(false);
		}
	}
	void activateRandomSkillLabel(bool isRandomSkill, bool isSelectableSkill)
	{
		if(isRandomSkill)
		{
			// Random skills show either the random tag or the selectable tag, never both, and hide
			// the summon and combo tags.
			RefRandomSkillLabelObj.SetActive(!isSelectableSkill);
			RefSelectSkillLabelObj.SetActive(isSelectableSkill);
			RefGodSummonLabelObj.SetActive(false);
			RefComboAsLabelObj.SetActive(false);
		}
		else
		{
			RefRandomSkillLabelObj.SetActive(false);
			RefSelectSkillLabelObj.SetActive(false);
		}
	}
}
