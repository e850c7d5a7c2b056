/*
 * Base for components that fill a UI widget of type T from a group of enemy controllers.
 * RefContent falls back to a component on the same object, both in Awake and again at the start of
 * each sync, so subclasses can use it once the base call returns.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class DRIntroductionWaveUISyncCompBase<T> : MonoBehaviour
		where T : MonoBehaviour
{
	public T			RefContent;

	//=========================================================================
	protected DRIntroductionWaveUISyncCompBase()
	{
	}

	//=========================================================================
	private void Awake()
	{
		RefContent = (RefContent != null) ? RefContent : GetComponent<T>();
	}

	//=========================================================================
	protected virtual void OnIntroductionWaveSync(List<DREnemyCtrlBase> ctrls)
	{
		RefContent = (RefContent != null) ? RefContent : GetComponent<T>();
	}
}
