/*
 * Keeps a particle effect facing a camera by inserting a pivot object above it and rotating that
 * pivot on each update. The camera is looked up by name or by tag and then cached.
 */
using UnityEngine;

public class ParticleMeshBillboard : A_ParticleMeshEffect {
	
	public enum ReferenceCameraType {
		ByName,
		ByTag
	}
	
	public string			CameraName = "PlayerCamera";
	
	public ReferenceCameraType referenceCameraType;

	private Camera			billboardCamera;

	private GameObject		billboardObject;

	protected override void AwakeEffect() {
		//Create Pivot GameObject to Rotate Particle
		billboardObject = new GameObject();
		billboardObject.name = this.transform.gameObject.name + "_billboard";
		billboardObject.transform.position = this.transform.position;
		billboardObject.transform.parent = this.transform.parent;

		// With the effect reparented under the pivot, rotating the pivot turns the effect with it.
		this.transform.parent = billboardObject.transform;
	}

	protected override void UpdateEffect() {
		if(!FindCamera()) {
			Destroy(this.gameObject);
			return;
		}

		// The target is the pivot position minus the camera's forward direction. This points the
		// pivot's forward opposite the camera's view direction and matches its up to the camera's
		// up.
		billboardObject.transform.LookAt(billboardObject.transform.position + billboardCamera.transform.rotation * Vector3.back, billboardCamera.transform.rotation * Vector3.up);
	}
	
	private bool FindCamera() {
		if(billboardCamera != null) return true;

		GameObject cameraObject;
		// With ByTag, CameraName is used as the tag.
		if(referenceCameraType == ReferenceCameraType.ByTag) {
			cameraObject = GameObject.FindWithTag(CameraName);
		}
		else {
			cameraObject = GameObject.Find(CameraName);
		}
		billboardCamera = cameraObject != null ? cameraObject.camera : null;

		if(billboardCamera == null) return false;

		return true;
	}
}
