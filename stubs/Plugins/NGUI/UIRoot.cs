// Stands in for the NGUI plug-in: UIRoot, UICamera and UIAnchor (the root of a UI, its camera and an anchor under it).
using UnityEngine;

/// <summary>The root of a UI with how it scales to the screen height.</summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

/// <summary>The camera that sends NGUI's events (OnClick, OnPress...) to objects on the layers of its mask; there is no touch input here.</summary>
public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;
}

/// <summary>Keeps its object at a side of the screen; there is no screen here, so it stays where it was put.</summary>
public class UIAnchor : MonoBehaviour
{
}
