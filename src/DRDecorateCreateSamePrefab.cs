/*
 * Spawns the base prefab once for each entry as elapsed time reaches that entry's WaitTime.
 */
using UnityEngine;

public class DRDecorateCreateSamePrefab : DRDecorateCreatePrefabBase
{
	[System.Serializable]
	protected class SetDatas : SetData
	{
		public float	WaitTime;
		[HideInInspector]
		public bool		IsEnd;
	}

	[SerializeField]
	SetDatas[] Datas;

	float LocalWaitTime;
	int CreateCount;

	protected override void LatterAction ()
	{
		LocalWaitTime += Time.deltaTime;
		for (int i = 0; i < Datas.Length; i++) {
			if (Datas[i].IsEnd) {
				continue;
			}
			if (LocalWaitTime >= Datas[i].WaitTime) {
				Datas[i].IsEnd = true;
				++CreateCount;
				// The entry that brings the count to the array length is the last creation,
				// whatever its position in the array.
				Create(Datas[i], CreateCount==Datas.Length? true : false);
			}
		}
	}

}
