/*
 * Fills the popup's description label with a localized message containing the parts count required
 * to raise the sortie number.
 */
using DRData;

public class DRReleaseNewSortiePartySlotPopUp : DRPopUpWindowBase
{
    public UILabel                            RefDescriptionLabel       = null;


    public void Initialize()
    {
        RefDescriptionLabel.text      = Localization.Format("Quest_Release_New_Sortie_Party_Slot", new object[] { DRDataManager.Instance.ParameterManager.UserParameters.SortieNumberUpRequirePartsCount.ToString() });
    }
}
