/*
 * Sends the exchange request for the item the player picked in the gacha top exchange list.
 * OnClickExchangeButton stores the chosen entry, and StartCommunication later sends the fragment
 * soul exchange or the ring exchange depending on which data the entry holds. On success, the
 * returned presents list is broadcast to this object and its children with a message named after
 * the kind of exchange.
 */
using UnityEngine;
using static DRConstant;
using DRData;
using System.Collections.Generic;

public class DRGachaTopExchangeCommunicationController : DRUIMonoBehaviour
{
	private DRGachaTopExchangeDataListCreator.ExchangeData reward = null;

	private void OnClickExchangeButton( DRGachaTopExchangeDataListCreator.ExchangeData data )
	{
		// This must be called before StartCommunication. Otherwise reward is still null when
		// StartCommunication reads it.
		this.reward = data;
    }

	public void StartCommunication()
	{
		// An entry with both fragment soul and ring data, or with neither, sends no request.
		if( this.reward.FragmentSoulData != null && this.reward.RingData == null )
		{
			DRPutUserFragmentSoulExchangeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserFragmentSoulExchange) as DRPutUserFragmentSoulExchangeNetworkCtrl;
			DRNetworkEvent<List<DRDataPresent>> networkEvent = new DRNetworkEvent<List<DRDataPresent>>();
			networkEvent.OnSuccess = OnSuccessFragmentSoulExchange;
			networkCtrl.Init( this.reward.FragmentSoulData.ID, networkEvent );
		}
		else if( this.reward.FragmentSoulData == null && this.reward.RingData != null )
		{
			DRPutUserRingExchangeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserRingExchange) as DRPutUserRingExchangeNetworkCtrl;
			DRNetworkEvent<List<DRDataPresent>> networkEvent = new DRNetworkEvent<List<DRDataPresent>>();
			networkEvent.OnSuccess = OnSuccessRingExchange;
			networkCtrl.Init( this.reward.RingData.ID, networkEvent );
		}
	}

	private void OnSuccessFragmentSoulExchange( List<DRData.DRDataPresent> list )
	{
		// DontRequireReceiver lets the message go out even when no child handles it.
		BroadcastMessage( base.gameObject, DRGachaSceneConstants.SuccessFragmentSoulExchangeCommunicationMessage, list, SendMessageOptions.DontRequireReceiver );
	}

	private void OnSuccessRingExchange( List<DRData.DRDataPresent> list )
	{
		BroadcastMessage( base.gameObject, DRGachaSceneConstants.SuccessRingExchangeCommunicationMessage, list, SendMessageOptions.DontRequireReceiver );
	}
}
