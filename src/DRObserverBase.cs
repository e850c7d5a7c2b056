/*
 * Holds one content value and broadcasts it under the message name each subclass supplies.
 */
using UnityEngine;

public abstract class DRObserverBase<T> : MonoBehaviour where T : class
{
	private T content;

	protected abstract string ModifiedMessageMethod { get; }

	public T Content
	{
		get { return content; }
		set
		{
			content = value;
			// Every assignment broadcasts, even of the same value, and having no receivers is not
			// an error.
			gameObject.BroadcastMessage(ModifiedMessageMethod, content, SendMessageOptions.DontRequireReceiver);
		}
	}
}
