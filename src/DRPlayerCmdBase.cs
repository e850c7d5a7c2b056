/*
 * Base for player commands: on start it keeps the controller cast to DRPlayerCtrl and that
 * player's object transform for subclasses to read.
 */
using UnityEngine;

public abstract class DRPlayerCmdBase : DRCharacterCmdBase {
    public DRPlayerCtrl PlayerCtrl { get; protected set; }
    public Transform PlayerTrans { get; protected set; }
    public override void OnStartCmd(DRCharacterCtrlBase ctrl) {
        base.OnStartCmd(ctrl);
        PlayerCtrl = ctrl as DRPlayerCtrl;
        PlayerTrans = PlayerCtrl.PlayerObjTrans;
    }

    public override void OnFinishCmd() {
        base.OnFinishCmd();
    }
}
