/*
 * Base class for gacha requests. A caller passes its success callback to the public
 * StartCommunication. The subclass override sends the request and, once it has stored the result,
 * calls SuccessCommunication, which invokes that callback.
 */
using UnityEngine;
using System;
using static DRConstant;




public abstract class DRGachaCommunicationBase
{
	protected ECommunicationType communicationType = ECommunicationType.Unknown;

	private Action successFunc = null;


	public DRGachaCommunicationBase(ECommunicationType communicationType)
	{
		this.communicationType = communicationType;
	}

	protected abstract void StartCommunication();

	public void StartCommunication(Action successFunc)
	{
		// The callback is stored before the request starts. Passing null makes
		// SuccessCommunication throw on Invoke.
		this.successFunc = successFunc;

		this.StartCommunication();
	}
	
	protected void SuccessCommunication()
	{
		this.successFunc.Invoke();
	}
}
