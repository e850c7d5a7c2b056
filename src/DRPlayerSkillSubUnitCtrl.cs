/*
 * Moves one extra unit model along a two-leg path. The constructor spawns it at StartPos.
 * PrepareStart aims it at DstPos with the first speed, and the Go coroutine steps toward the
 * target each frame. PrepareFinish succeeds only once the unit has reached DstPos; it retargets
 * EndPos with the final speed, and Go(true) destroys the model on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRPlayerSkillSubUnitCtrl
{
    private DRDataActiveSkillActionPlayer.SubUnit Data { get; set; }

    private Vector3 Destination { get; set; }

    private Vector3 Direction { get; set; }

    private float Speed { get; set; }

    private GameObject Unit { get; set; }

    public DRPlayerSkillSubUnitCtrl(DRDataActiveSkillActionPlayer.SubUnit data)
    {
        Data = data;

        var prefab = DRObjectRecycleManager.Inst.GetUnitModel(Data.BaseUnitId);
        // Without a prefab, Unit stays null, so Go ends at once and PrepareFinish returns false.
        if (prefab == null)
        {
            return;
        }

        Unit = DRUtility.Instantiate(prefab, DRBattleUtility.Inst.RefPlayerParentObj.transform);
        Unit.transform.localPosition = Data.StartPos;
    }

    public bool PrepareFinish()
    {
        // Unity's Vector3 comparison allows tiny differences. A unit still on its first leg is not
        // sent off.
        if (Unit == null || Unit.transform.localPosition != Data.DstPos)
        {
            return false;
        }
        Destination = Data.EndPos;
        Speed = Data.FinalSpeed;
        Direction = Data.FinalDirection;
        return true;
    }

    public void PrepareStart()
    {
        Destination = Data.DstPos;
        Speed = Data.FirstSpeed;
        Direction = Data.FirstDirection;
    }

    public IEnumerator Go(bool final = false)
    {
        if (Unit == null)
        {
            yield break;
        }

        while (Unit.transform.localPosition != Destination)
        {
            // Example: a speed of 10 and a frame of 0.02 s move the unit 0.2 units. MoveTowards
            // lands exactly on Destination when the step covers the rest.
            var step = Speed * Time.deltaTime;
            Unit.transform.localPosition = Vector3.MoveTowards(Unit.transform.localPosition, Destination, step);
            // The facing is recomputed from depth on every step, then turned by Data.Angle around
            // the local up axis.
            Unit.transform.localRotation = DRBattleUtility.Inst.EnemyAngle(Unit.transform.localPosition.z, Unit.transform.localRotation.z);
            Unit.transform.Rotate(Vector3.up * Data.Angle, Space.Self);
            yield return null;
        }

        if (final)
        {
            Object.Destroy(Unit);
        }
    }
}
