/*
 * Sends a paid rare gacha request. It uses the rare gacha table and consume type currently
 * selected in DRTemporaryGameData.GachaTopData, plus the draw count given to the constructor. The
 * shared request and result handling come from DRUnitGachaCommunicationBase.
 */
using UnityEngine;
using static DRConstant;
using DRData;



public class DRRareGachaCommunication : DRUnitGachaCommunicationBase
{
    private int count = 0;

    public DRRareGachaCommunication(int count) : base(ECommunicationType.PostGachaPaidResult)
    {
        this.count = count;
    }

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
    {
        // With no table selected the control is never initialized, so no request data is set here.
        if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData == null)
        {
            return;
        }

        long gachaid = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.ID;
        // The consume type, rings or magic stones, is set in the shared game data by the use
        // select popup before the request starts.
        EGachaConsumptionAmountConsumeType consumeType = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType;

        (network as DRPostGachaPaidResultNetworkCtrl).Init(gachaid, consumeType, this.count, eventData);
    }
}
