/*
 * Sends the tutorial gacha request, passing the player's current gold. The shared request and
 * result handling come from DRUnitGachaCommunicationBase.
 */
using UnityEngine;
using static DRConstant;
using DRData;



public class DRTutorialGachaCommunication : DRUnitGachaCommunicationBase
{
	public DRTutorialGachaCommunication() : base( ECommunicationType.PostTutorialGachaResult )
	{
		
	}

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		( network as DRPostTutorialGachaResultNetworkCtrl ).Init( DRData.DRDataManager.Instance.EconomyManager.Gold, eventData );
	}
}
