/*
 * Each frame turns this object toward the view of the object named lookObjectName: its forward
 * points opposite that object's forward, and its up matches that object's up.
 */
using UnityEngine;

public class AutoBillboard : MonoBehaviour {

	private Transform	lookObject;
	public string		lookObjectName = string.Empty;
	
	void Start () {
		lookObject	= GameObject.Find( lookObjectName ).transform;
	}
	
	void Update () {
		if(lookObject == null) {
			return;
		}
		transform.LookAt(transform.position + lookObject.transform.rotation*Vector3.back,lookObject.transform.rotation*Vector3.up);
	}
}
