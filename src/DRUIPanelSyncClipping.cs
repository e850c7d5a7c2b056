/*
 * Keeps a node panel's clip region aligned with a scrolling list panel. It recomputes the region
 * every LateUpdate, after all Update calls for the frame have run.
 */
using UnityEngine;

/// <summary>
/// リストの項目がListを超過しているか
/// </summary>
public class DRUIPanelSyncClipping : MonoBehaviour
{
	[SerializeField]
	private UIPanel refListPanel;
	[SerializeField]
	private UIPanel refNodePanel;
	[SerializeField]
	private float listOriginPosY;
	[SerializeField]
	private float fixedClipRangeY;
	[SerializeField]
	private float drawRange = 480.0f;
	
	// Update is called once per frame
	void LateUpdate ()
	{
		FixedClipping();
	}

	public void InitListPanel(UIPanel listPanel){
		refListPanel = listPanel;
	}

	/// <summary>
	/// 親位置を調停して固定する
	/// </summary>
	private void FixedClipping ()
	{
		float listClipRangeY = ClipRangeY;
		// Outside the ±drawRange window, the node panel keeps its previous clipping untouched.
		if (listClipRangeY >= -drawRange && listClipRangeY <= drawRange) {
			refNodePanel.clipping = refListPanel.clipping;
			refNodePanel.baseClipRegion = new Vector4 (refListPanel.baseClipRegion.x, listClipRangeY - fixedClipRangeY, refListPanel.baseClipRegion.z, refListPanel.baseClipRegion.w);
			refNodePanel.clipSoftness = new Vector2 (refListPanel.clipSoftness.x, refListPanel.clipSoftness.y);
		}
	}

	/// <summary>
	/// 基準位置からのクリッピング値
	/// </summary>
	/// <value>The size of the clip range.</value>
	private float ClipRangeY {
		get {
			// Example: list region y 0 and w 400, local y -100 and listOriginPosY 50 give 0 -
			// (-50) + 200 = 250.
			return refListPanel.baseClipRegion.y - (transform.localPosition.y + listOriginPosY)+ refListPanel.baseClipRegion.w / 2 ;
		}
	}
}
