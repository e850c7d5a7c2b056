/*
 * Runs an equipment ticket gacha request and stores the equipment it returns. It derives from
 * DRGachaCommunicationBase: the public StartCommunication(Action) stores the caller's callback and
 * calls the override below. On success, the equipment is saved to
 * DRTemporaryGameData.GachaResultData before that callback runs.
 */
using UnityEngine;
using DRData;



public class DREquipmentTicketGachaCommunication : DRGachaCommunicationBase
{
	private long ticketId = 0;
	private int count = 0;

	public DREquipmentTicketGachaCommunication( long ticketId, int count ) : base( DRConstant.ECommunicationType.PostGachaTicketResult )
	{
		this.ticketId = ticketId;
		this.count = count;
	}
	
	protected override void StartCommunication()
	{
		// Records the equipment list in GachaResultData before the request is sent, ahead of the
		// result that SetEquipmentGacha stores later.
		DRTemporaryGameData.GachaResultData.SetPreCommunicationEquipmentRecordsList();

		NetworkBase network = DRCommunicationManager.StartCommunication(this.communicationType);
		DRNetworkEvent<DRPostGachaResultNetworkData> eventData = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		( network as DRPostGachaTicketResultNetworkCtrl ).Init( this.ticketId, this.count, eventData );
		// The success handler stores resultData.Equipments and then calls the base
		// SuccessCommunication, which runs the callback given to StartCommunication.
		eventData.OnSuccess = SuccessCommunication;
	}

	private void SuccessCommunication( DRPostGachaResultNetworkData resultData )
	{
		DRTemporaryGameData.GachaResultData.SetEquipmentGacha( resultData.Equipments );

		this.SuccessCommunication();
	}
}
