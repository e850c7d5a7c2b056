using UnityEngine;

/// <summary>
/// シンプルアップデート
/// </summary>
public class DRDecorateSimpleUpdate : DRDecorateBase
{
	[SerializeField]
	protected float WaitTime;

	public float GetWaitTime()
	{
		return WaitTime;
	}
	
	public float TimeCounter
    {
        get;
        set;
    }

    void Update ()
    {
		UpdateDecorate();
	}

	/// <summary>
	/// 装飾
	/// </summary>
	protected virtual void UpdateDecorate()
	{
		//後処理
		if (TimeCounter >= WaitTime)
		{
			LatterAction();
		}
		//前処理
		else
		{
			FormerAction();
		}

		//時間更新
		TimeCounter += Time.deltaTime;
	}

	/// <summary>
	/// 前処理
	/// </summary>
	protected virtual void FormerAction()
	{
		
	}
	
	/// <summary>
	/// 後処理
	/// </summary>
	protected virtual void LatterAction()
	{
		
	}
}
