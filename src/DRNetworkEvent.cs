/*
 * Holds the callbacks a caller can attach to a network operation: success, failure, purchase
 * outcomes and notice, retry or fatal popup actions. Every variant inherits the popup callbacks
 * from the base class and adds its own outcome callbacks with the signature that outcome needs.
 * Each member is a multicast delegate that stays null until assigned, so it can hold several
 * handlers through +=.
 */
using UnityEngine;

[System.Serializable]
public class DRNetworkEvent<T> : DRNetworkEventBase
{
	/// <summary>
	/// The generic variant hands the typed result T to the success handler.
	/// </summary>
	public delegate void SuccessEvent(T t);
	public SuccessEvent OnSuccess;
}

[System.Serializable]
public class DRNetworkEventBase
{
	public delegate void OnClickEvent();
	public OnClickEvent OnClickNoticePopUpButton;

	public delegate void OnCloseEvent();
	public OnCloseEvent OnCloseNoticePopUp;

	/// <summary>
	/// The retry button reuses the parameterless OnClickEvent type declared for the notice popup.
	/// </summary>
	public OnClickEvent OnClickRetryButton;

	public OnCloseEvent OnCloseRetryPopUp;

	public OnCloseEvent OnCloseFatalPopUp;
}

[System.Serializable]
public class DRNetworkEventDefault : DRNetworkEventBase
{
	public delegate void SuccessEvent();
	private SuccessEvent _OnSuccess;
	public SuccessEvent OnSuccess
	{
		get { return _OnSuccess;}
		set { _OnSuccess = value; }
	}
}

[System.Serializable]
public class DRNetworkEventFailed : DRNetworkEventDefault
{
	public delegate void FailedEvent();
	private FailedEvent _OnFailed;
	public FailedEvent OnFailed
	{
		get { return _OnFailed; }
		set { _OnFailed = value; }
	}
}

[System.Serializable]
public class DRNetworkEventPurchase : DRNetworkEventBase
{
	public delegate void CompleteEvent();
	private CompleteEvent _OnSuccess;
	private CompleteEvent _OnCancel;
	private CompleteEvent _OnDeferred;
	public CompleteEvent OnSuccess
	{
		get { return _OnSuccess; }
		set { _OnSuccess = value; }
	}
	public CompleteEvent OnCancel
	{
		get { return _OnCancel; }
		set { _OnCancel = value; }
	}
	public CompleteEvent OnDeferred
	{
		get { return _OnDeferred; }
		set { _OnDeferred = value; }
	}
}

public class DRNetworkEventFriend : DRNetworkEventBase
{
	public delegate void CompleteEvent();
	private CompleteEvent _OnSuccess;
	/// <summary>
	/// Kept apart from OnSuccess so the own-friend-limit case can be handled on its own.
	/// </summary>
	private CompleteEvent _OnFailedOwnFriendMax;
	public CompleteEvent OnSuccess
	{
		get { return _OnSuccess; }
		set { _OnSuccess = value; }
	}
	public CompleteEvent OnFailedOwnFriendMax
	{
		get { return _OnFailedOwnFriendMax; }
		set { _OnFailedOwnFriendMax = value; }
	}
}

[System.Serializable]
public class DRNetworkEventQuestResume : DRNetworkEventDefault
{
	/// <summary>
	/// The failure handler receives a DRConstant.EQuestResumeState value.
	/// </summary>
	public delegate void FailedEvent(DRConstant.EQuestResumeState state);
	private FailedEvent _OnFailed;
	public FailedEvent OnFailed
	{
		get { return _OnFailed; }
		set { _OnFailed = value; }
	}
}
