/*
 * Spawns a list of 2D prefabs, each either after its own wait time or after the previous entry's
 * object is gone, and ends once everything it made has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRDecorateCreateMultiplePrefab2DCommon : DRCreatePrefab2DCommonBase
{
	/// <summary>
	/// Seconds since the first LatterAction; it grows after the checks, so the first call sees 0
	/// and entries with WaitTime 0 spawn at once.
	/// </summary>
	float LocalWaitTime;
	bool IsPlayed;
	List<GameObject> CreatedObjects = new List<GameObject>();

	[System.Serializable]
	public class CreateInfoForArray : CreateInfo
	{
		public float WaitTime;
		[HideInInspector]
		public bool IsCreated;
		[System.NonSerialized]
		public GameObject CreatedObj;
		public bool IsPrevObjDestroyed;
	}

	/// <summary>
	/// Each entry records IsCreated and CreatedObj at run time, so an entry spawns at most once.
	/// </summary>
	[SerializeField]
	CreateInfoForArray[] DataArray;

	public CreateInfoForArray[] GetCreateInfo()
	{
		return DataArray;
	}

	protected override void LatterAction ()
	{
		for (int i = 0; i < DataArray.Length; i++) {

			if (DataArray[i].IsCreated) {
				continue;
			}

			if (DataArray[i].IsPrevObjDestroyed) {

				int prevIdx = i > 0 ? i - 1 : 0;

				// A chained entry waits until its predecessor has spawned at all before checking
				// whether that object is gone.
				if (!DataArray[prevIdx].IsCreated) {
					continue;
				}

				// Each entry keeps the object it created, so prevIdx refers to the array entry.
				if (DataArray[prevIdx].CreatedObj == null) {
					AddCreatedObject(DataArray[i]);
				}
			} else {
				if (LocalWaitTime >= DataArray[i].WaitTime) {
					AddCreatedObject(DataArray[i]);
				}
			}
		}
		// Ends once at least one object has been made, every timed entry has been made and every made object is gone.
		if (IsEnd()) {
			End();
		}
		LocalWaitTime += Time.deltaTime;
	}

	void AddCreatedObject(CreateInfoForArray data)
	{
		GameObject addObj = CreateObj(data);
		// A negative DestroyTime leaves the object alive until something else destroys it, which
		// also holds off the end.
		if (data.DestroyTime >= 0) {
			Destroy(addObj, data.DestroyTime);
		}
		CreatedObjects.Add(addObj);
		data.CreatedObj = addObj;
		data.IsCreated = true;
		IsPlayed = true;
	}

	bool IsEnd()
	{
		bool t_end = true;
		if (!IsPlayed) {
			return false;
		}
		foreach (var data in DataArray) {
			if (!data.IsCreated && !data.IsPrevObjDestroyed) {
				return false;
			}
		}
		foreach (var item in CreatedObjects) {
			if (item != null) {
				t_end = false;
				break;
			}
		}
		return t_end;
	}
}
