using UnityEngine;

/// <summary>
/// UIPanelのRenderQueueを変更をする
/// </summary>
/// Ex. Headerのスキルポイントのbulletですが UIPanelが重複してしまい背景色が拾われてしまうとき
public class RenderQueueModifier : MonoBehaviour
{
	public int queue = 3000;
	
	void Start ()
	{
		// Objects without a renderer are skipped. Otherwise queue is assigned.
		if (!gameObject.renderer)
		{
			return;
		}

		// 変更したい数値
		gameObject.renderer.material.renderQueue = queue;
	}
}
