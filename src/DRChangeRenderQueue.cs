/*
 * Sets the material render queue of each listed object to TargetRenderQueue whenever this
 * component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
/// UIPanelのRenderQueueを変更をする
///</summary>
/// Ex. HeaderのUI等でUIPanelが重複してしまう場合
public class DRChangeRenderQueue : MonoBehaviour
{
	public int TargetRenderQueue = 3000;
	public List<GameObject> RefTargetObjectList = new List<GameObject>();

	private void OnEnable(){
		for (int i = 0; i < RefTargetObjectList.Count; i++) {
			// Reapplied on every enable, not just once.
			RefTargetObjectList[i].renderer.material.renderQueue = TargetRenderQueue;
		}
	}
}
