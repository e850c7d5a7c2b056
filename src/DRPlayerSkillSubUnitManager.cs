/*
 * Owns the sub-unit controllers for a skill. Init finishes any previous set and builds a
 * controller for each entry. Start launches the first leg of every controller. Finish launches the
 * final leg only for controllers that have reached their first destination.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRPlayerSkillSubUnitManager : MonoBehaviour
{
    private List<DRPlayerSkillSubUnitCtrl> Ctrls = new List<DRPlayerSkillSubUnitCtrl>();

    public void Finish()
    {
        foreach (var ctrl in Ctrls)
        {
            if (ctrl.PrepareFinish())
            {
                StartCoroutine(ctrl.Go(true));
            }
        }
    }

    public void Init(List<DRDataActiveSkillActionPlayer.SubUnit> subunits)
    {
        // Units from the previous set that are resting at DstPos are sent off and destroyed. Those
        // still moving are not sent off.
        Finish();
        Ctrls.Clear();

        foreach (var subunit in subunits)
        {
            var ctrl = new DRPlayerSkillSubUnitCtrl(subunit);
            Ctrls.Add(ctrl);
        }
    }

    /// <summary>
    /// As a public Start on a MonoBehaviour, Unity also calls this once on its own, before the
    /// first Update.
    /// </summary>
    public void Start()
    {
        foreach (var ctrl in Ctrls)
        {
            ctrl.PrepareStart();
            StartCoroutine(ctrl.Go());
        }
    }
}
