/*
 * Shared flow for gacha requests that return units. It prepares the not-owned unit list, starts
 * the network control for the type given to the constructor and sets the success handler. Then the
 * subclass's InheritanceStartCommunication initializes the control. On success, the units and
 * presents are stored in GachaResultData before the caller's callback runs.
 */
using UnityEngine;
using static DRConstant;
using DRData;




public abstract class DRUnitGachaCommunicationBase : DRGachaCommunicationBase
{
	public DRUnitGachaCommunicationBase(ECommunicationType communicationType) : base( communicationType ){ }

	protected abstract void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData);
	
	protected override void StartCommunication()
	{
		// The not-owned unit list is set before the request goes out, ahead of the units that
		// SetUnitGacha stores on success.
		this.InitNotHaveUnitIdList();

		NetworkBase network = DRCommunicationManager.StartCommunication(this.communicationType);
		DRNetworkEvent<DRPostGachaResultNetworkData> eventData = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		// OnSuccess is set before the subclass initializes the control, so a subclass can add more
		// handlers to the same event.
		eventData.OnSuccess = SuccessCommunication;
		this.InheritanceStartCommunication(network, eventData);
	}
	
	private void SuccessCommunication( DRPostGachaResultNetworkData resultData )
	{
		DRTemporaryGameData.GachaResultData.SetUnitGacha(resultData.Units);
		DRTemporaryGameData.GachaResultData.SetPresents(resultData.Presents);

        this.SuccessCommunication();
	}

    private void InitNotHaveUnitIdList()
    {
		DRTemporaryGameData.GachaResultData.SetNotHaveUnitIdList();
    }
}
