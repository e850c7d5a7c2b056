/*
 * Backs one arousal ability icon. Initialize must run before any click: it stores the manager,
 * index, ability data and lock flag, and shows the lock sprite and number. A click makes the
 * manager move its window arrow to this icon's index and then open the window for this ability
 * with its lock state.
 */
using UnityEngine;

public class DRUnitDetailArousalAbilityData : MonoBehaviour
{
    [SerializeField]
    GameObject RefIconButtonObj;
    [SerializeField]
    UISprite RefIconSprite;
    [SerializeField]
    UILabel RefNumberLabel;
    [SerializeField]
    UISprite RefLockIconSprite;

    DRUnitDetailArousalAbilityManager ArousalAbilityManager;
    
    int IconIndex;
    DRData.DRDataArousalAbility ArousalAbilityData;

    bool IsLock;     

    public void Initialize(DRUnitDetailArousalAbilityManager manager, int iconIndex, int number, DRData.DRDataArousalAbility arousalAbility, bool isLock)
    {
        ArousalAbilityManager = manager;
        IconIndex = iconIndex;
        ArousalAbilityData = arousalAbility;
        IsLock = isLock;
        RefLockIconSprite.gameObject.SetActive(IsLock);          
        RefNumberLabel.text = number.ToString();
    }

	public void OnAbilityIconClick()
	{
		this.ArousalAbilityManager.RefreshWindowArrow(this.IconIndex, false);
		this.ArousalAbilityManager.SwitchArousalAbilityWindow(this.ArousalAbilityData, this.IsLock);
	}
}
