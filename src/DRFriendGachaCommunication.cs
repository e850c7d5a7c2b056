/*
 * Sends the friend point gacha request for a given gacha table. The constructor keeps the draw
 * count, the time service flag, the table and an optional notice popup callback.
 * DRUnitGachaCommunicationBase starts the network control and sets its success handler, then calls
 * InheritanceStartCommunication here. That method passes the table ID, count and flag to the
 * control and attaches the notice popup callback to the same event.
 */
using UnityEngine;
using static DRConstant;
using DRData;




public class DRFriendGachaCommunication : DRUnitGachaCommunicationBase
{
    private int             count           = 0;
    private bool            isTimeService   = false;
	private DRDataGachaTable gachaTable = null;
	private DRNetworkEventBase.OnClickEvent clickNoticePopUpFunc = null;

    /// <summary>
    /// clickNoticePopUpFunc may be left null. It is stored as given, and the constructor's debug
    /// log prints all three values.
    /// </summary>
    public DRFriendGachaCommunication(int count, bool isTimeService, DRDataGachaTable gachaTable, DRNetworkEventBase.OnClickEvent clickNoticePopUpFunc = null)
        : base(ECommunicationType.PostGachaFreeResult)
    {
        this.count          = count;
        this.isTimeService  = isTimeService;
		this.gachaTable = gachaTable;
		this.clickNoticePopUpFunc = clickNoticePopUpFunc;

		Debug.Log( "count = " + count + " isTimeService = " + isTimeService + " clickNoticePopUpFunc = " + clickNoticePopUpFunc );
    }

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		( network as DRPostGachaFreeResultNetworkCtrl ).Init( this.gachaTable.ID, this.count, this.isTimeService, eventData );
		// This runs after the base class has set OnSuccess, so the event carries both the success
		// handler and this popup handler.
		eventData.OnClickNoticePopUpButton = this.clickNoticePopUpFunc;
	}
}
