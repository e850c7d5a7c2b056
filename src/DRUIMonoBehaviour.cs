using UnityEngine;

public class DRUIMonoBehaviour : MonoBehaviour {

	public void Log (object message)
	{
	}

	/// <summary>
	/// BroadcastMessage - to the current SceneManager Object
	/// </summary>
	/// <param name='sender'>
	/// Sender - for Debug.Message
	/// </param>
	/// <param name='methodName'>
	/// Method name.
	/// - methodName can only be functions with zero or one parameters.
	/// </param>
	/// <param name='options'>
	/// Options.
	/// </param>
	static public void BroadcastMessage(Object sender, string methodName, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
	{
		BroadcastLog(sender, methodName);
		// Reaches the current scene object and all its children. With DontRequireReceiver as the
		// default, a misspelled method name is silently ignored.
		DRSceneManager.Inst.NowSceneObj.BroadcastMessage(methodName, options);
	}

	/// <summary>
	/// BroadcastMessage - to the current SceneManager Object
	/// </summary>
	/// <param name='sender'>
	/// Sender - for Debug.Message
	/// </param>
	/// <param name='methodName'>
	/// Method name.
	/// - methodName can only be functions with zero or one parameters.
	/// </param>
	/// <param name='parameter'>
	/// Parameter.
	/// - not Array or Some Structural data.
	/// - Argument Only Ref Type or Value Type.
	/// - for One Parameter function
	/// </param>
	/// <param name='options'>
	/// Options.
	/// </param>
	static public void BroadcastMessage(Object sender, string methodName, object parameter, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
	{
		BroadcastLog(sender, methodName);
		// Same routing as the overload above. The parameter is handed to each receiver's method as
		// its single argument.
		DRSceneManager.Inst.NowSceneObj.BroadcastMessage(methodName, parameter, options);
	}
	
	static private void BroadcastLog(Object sender, string methodName)
	{
	}
}
