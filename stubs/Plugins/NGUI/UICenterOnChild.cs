// Stands in for the NGUI plug-in: UICenterOnChild, which moves a scroll view so that one child sits at the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void OnEnable()
	{
		Recenter();
	}

	/// <summary>
	/// Centres the child nearest to the panel's centre. While the scroll view has momentum, the
	/// nearest child on the side the content is moving from is taken; the momentum is then spent.
	/// </summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 momentum = sv.currentMomentum;
		sv.currentMomentum = Vector3.zero;

		Transform best = null, bestAhead = null;
		float bestDist = float.MaxValue, bestAheadDist = float.MaxValue;
		for (int i = 0, imax = transform.childCount; i < imax; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 p = UIScrollView.PositionIn(t, sv.transform);
			Vector3 d = new Vector3(sv.canMoveHorizontally ? p.x - clip.x : 0f, sv.canMoveVertically ? p.y - clip.y : 0f, 0f);
			float dist = d.sqrMagnitude;
			if (dist < bestDist) { bestDist = dist; best = t; }
			// Content moving right (positive momentum) brings in what lies to the left: the
			// child ahead is on the side opposite to the momentum.
			if (momentum != Vector3.zero && Vector3.Dot(d, momentum) < 0f && dist > 0.01f && dist < bestAheadDist)
			{
				bestAheadDist = dist;
				bestAhead = t;
			}
		}
		if (bestAhead != null) best = bestAhead;
		if (best != null) CenterOn(best);
	}

	/// <summary>Moves the scroll view so that the target sits at its panel's centre, then calls onFinished.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || sv == null || sv.panel == null) return;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 p = UIScrollView.PositionIn(target, sv.transform);
		Vector3 offset = new Vector3(sv.canMoveHorizontally ? p.x - clip.x : 0f, sv.canMoveVertically ? p.y - clip.y : 0f, 0f);
		sv.MoveRelative(-offset);
		mCenteredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}
