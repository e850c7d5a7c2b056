/*
 * After the wait, scales the parent object with a TweenScale that the first LatterAction call adds
 * to it. The tween runs from the parent's current scale or FromScale to ToScale over Duration.
 * Each later call checks the tween and, once it is missing or disabled, destroys it and calls End.
 */
using UnityEngine;

/// <summary>
/// 親のObjectを拡大/縮小させる
/// </summary>
public class DRDecorateScalingParentObject : DRDecorateSimpleUpdate
{
	public Vector3 FromScale = new Vector3( 1, 1, 1 );
	public Vector3 ToScale   = new Vector3( 1, 1, 1 );
	public bool IsUseCurrentScale;
	public float Duration;

	private TweenScale TweenTemp;
	
	private bool IsPlay = false;

	//TweenScalingでやっても良いが、色々と制御を加えるかもしれないので実装しておく
	private void _Init()
	{
		TweenTemp = transform.parent.gameObject.AddComponent<TweenScale>();
		if(IsUseCurrentScale)
		{
			TweenTemp.from = transform.parent.localScale;
		}
		else
		{
			TweenTemp.from = FromScale;
		}
		TweenTemp.to = ToScale;
		TweenTemp.duration = Duration;
		IsPlay = true;
	}

	protected override void LatterAction()
	{
		//初期化がなされていない場合は初期化
		if(!IsPlay)
		{
			_Init();
		}
		
		//Tweenがなくなったら
		if(TweenTemp == null || !TweenTemp.enabled)
		{
			//Tweenの削除
			Destroy(TweenTemp);
			End();
		}
	}
}
