/// <summary>
/// Runs the retire confirmation popup. Awake maps Yes to DoRetire and No to PpContinue, and the
/// Android back button acts as No. When settings are built, child labels named Label4Exp and
/// Label5Gold receive the player's exp and money. Every soul sprite is hidden, then one is shown
/// per unit. The default original popup settings are returned with centering off, the popup's own
/// UIPanel, and an offset of 50 downward.
/// </summary>
public class DRUIPopUpRetire : DRUIPopUpContinueBase
{
    public System.Collections.Generic.List<UISprite> UnitSoulSpriteList = new System.Collections.Generic.List<UISprite>();
    public DRUIPopUpRetire()
    {

    }

    void Awake()
    {
        this.StateYes = global::DRUIContinuePopUpManager.EState.DoRetire;
        this.StateNo = global::DRUIContinuePopUpManager.EState.PpContinue;
    }

    private void Update()
    {
        if (base.IsPushingAndroidBackButton())
        {
            OnClickButtonNo();
        }
    }

    protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(UnityEngine.GameObject popUpObj)
    {
        UnityEngine.Transform[] Trans = popUpObj.GetComponentsInChildren<UnityEngine.Transform>();
        // GetComponentsInChildren without includeInactive searches the popup and its active
        // descendants, so labels on inactive children are not filled.
        foreach (UnityEngine.Transform t in Trans)
        {
            if (t.name == "Label4Exp")
            {
                UILabel label = t.GetComponent<UILabel>();
                label.text = DRPlayerManager.Inst.RefPlayerExp.ToString();
            }
            if (t.name == "Label5Gold")
            {
                UILabel label = t.GetComponent<UILabel>();
                label.text = DRPlayerManager.Inst.RefMoney.ToString();
            }
        }

        for (int i = 0; i < UnitSoulSpriteList.Count; i++)
        {
            UnitSoulSpriteList[i].gameObject.SetActive(false);
        }

        // The first N sprites are shown, where N is the unit count. For example, with 3 units and
        // 5 sprites, indexes 0 to 2 are visible. The list must hold at least as many sprites as
        // there are units.
        for (int i = 0; i < DRPlayerManager.Inst.GetUnitDataList.Count; i++)
        {
            UnitSoulSpriteList[i].gameObject.SetActive(true);
        }

        DRPopUpOriginalBox.Settings settingData = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settingData.CenterPanel = false;
        settingData.Panel = popUpObj.GetComponent<UIPanel>();
        settingData.Location = new UnityEngine.Vector2(0.0f, -50.0f);
        return settingData;
    }

}
