/*
 * Sends a ticket gacha request for units, using the ticket gacha ID and draw count given to the
 * constructor. DRUnitGachaCommunicationBase starts the network control and stores the units and
 * presents that come back.
 */
using UnityEngine;
using static DRConstant;
using DRData;



public class DRTicketGachaCommunication : DRUnitGachaCommunicationBase
{
    private long ticketGachaId = 0;
    private int count = 0;

	public DRTicketGachaCommunication( long ticketGachaId, int count ) : base( ECommunicationType.PostGachaTicketResult )
	{
        this.ticketGachaId = ticketGachaId;
        this.count = count;
    }

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
    {
        (network as DRPostGachaTicketResultNetworkCtrl).Init(this.ticketGachaId, this.count, eventData);
    }
}
