/*
 * Plays a cut-in after the wait. It instantiates RefScrollObj under the battle's middle UI panel
 * and slides it in, holds it, then slides it out, using three TweenPosition components chained
 * through their delays. Positions come from Position flags: offsets of one screen width sideways
 * and part of the screen height up or down, added to this object's local position. The first
 * LatterAction call builds the tweens through Init. Each later call ends the decorator once no
 * TweenPosition on the instance is enabled, and OnDestroy destroys the instance.
 */
using UnityEngine;

public class DRDecoratePlayCutIn : DRDecorateSimpleUpdate
{
	//演出時間
	//--------------------
	//入場
	private const float StartDuration = 0.3f;
	//ブレイク
    public float Duration = 3.0f;
	//退場
	private const float EndDuration = 0.3f;

	//オブジェクト
	public GameObject RefScrollObj = null;

	//滑りタイプ
	public enum Position
	{
		//0初期
		Center		= 0,
		//1右
        Right		= (1 << 0),
		//2左
		Left		= (1 << 1),
		//4上
        Top			= (1 << 2),
		//8下
        Bottom		= (1 << 3),
		//5右上
		TopRight	= (1 << 2) | (1 << 0),
		//6左上
		TopLeft		= (1 << 2) | (1 << 1),
		//9右下
		BottomRight	= (1 << 3) | (1 << 0),
		//10左下
		BottomLeft	= (1 << 3) | (1 << 1),
	}

	//←入場タイプ
	public Position FromPosition = Position.Right;
	//ブレイク位置
	public Position CenterPosition = Position.Center;
	//退場→タイプ
	public Position ToPosition = Position.Left;
	
	//演出用オブジェクトのインスタンス
	private GameObject 		ScrollObj	= null;
	//初期化したかどうか
	private bool 			IsPlay		= false;
	//入場演出
	private TweenPosition 	StartTween	= null;
	//ブレイク演出
	private TweenPosition 	MainTween	= null;
	//退場演出
	private TweenPosition 	EndTween	= null;

	//最初から最後まで
	// 入場→ブレイク→退場
	//or 入場→退場
	//イージングを入れる(有効にしていなくても行いたい)
	public bool EnableEasing = true;

	/// <summary>
	///　座標の取得(時間がないので簡単に)
	/// <summary>
	private Vector3 GetPosition(Position type)
	{
		Vector3 target = new Vector3(0,0,0);

		//width 640 from 1024*768
		//height 960
		float Wf = DRConstant.DefaultScreenWidth;
		float Hf = DRConstant.DefaultScreenHeight;
		
		// Right wins over Left and Top over Bottom if both bits are set, and Center (0) passes no
		// test, giving the base position itself. Example: TopRight (5) gives (Wf, Hf*0.5-100, 0)
		// plus localPosition.
		if ((type & Position.Right) == Position.Right)
		{
			target += new Vector3(Wf, 0, 0);
		}
		else if ((type & Position.Left) == Position.Left)
		{
			target += new Vector3(-Wf, 0, 0);
		}

		if ((type & Position.Top) == Position.Top)
		{
			// The vertical offsets are not symmetric: Top sits 100 below half the height, Bottom
			// 190 above minus half the height.
			target += new Vector3(0, (Hf * 0.5f) - 100, 0);
		}
		else if ((type & Position.Bottom) == Position.Bottom)
		{
			target +=  new Vector3(0, -(Hf * 0.5f) + 190, 0);
		}

		//相対座標に変換
		Vector3 basicPos = transform.localPosition;
		// Offsets are taken relative to this decorator's localPosition, not to the spawned object.
		target += basicPos;

		return target;
	}

	/// <summary>
	/// 入場
	/// </summary>
	private void InitStartTween()
	{
		StartTween	 			= ScrollObj.AddComponent<TweenPosition>();
		StartTween.duration 	= StartDuration;
		StartTween.from 		= GetPosition(FromPosition);
		StartTween.to 			= GetPosition(CenterPosition);
	}

	/// <summary>
	/// ブレイク
	/// </summary>
	private void InitMainTween()
	{
		MainTween				= ScrollObj.AddComponent<TweenPosition>();
		// Reads StartTween.duration, so InitStartTween must run first; the hold begins when the
		// entry ends.
		MainTween.delay			= StartTween.duration;
		MainTween.duration 		= Duration;
		MainTween.from 			= GetPosition(CenterPosition);
		MainTween.to 			= GetPosition(CenterPosition);
	}

	/// <summary>
	/// 退場
	/// </summary>
	private void InitEndTween()
	{
		EndTween				= ScrollObj.AddComponent<TweenPosition>();
		// The exit starts after entry plus hold: with the default Duration of 3.0 it starts at 3.3
		// s and finishes at 3.6 s.
		EndTween.delay			= MainTween.duration + StartTween.duration;
		EndTween.duration 		= EndDuration;
		EndTween.from 			= GetPosition(CenterPosition);
		EndTween.to 			= GetPosition(ToPosition);
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		//プレハブから生成
		ScrollObj = DRUtility.Instantiate(RefScrollObj, DRBattleUtility.Inst.Ref2DMiddleUIPanel.transform);
		InitStartTween();
		InitMainTween();
		InitEndTween();

		// Pushes the entry start and the exit end 100 units further out along their direction from
		// center. If FromPosition or ToPosition equals CenterPosition, the difference is zero,
		// normalizes to zero, and nothing moves.
		StartTween.from = StartTween.from + ((StartTween.from - MainTween.from).normalized*100);
		EndTween.to		= EndTween.to + ((EndTween.to - MainTween.from).normalized*100);

		//イージングオンの場合は
		//一定の場所で折り返すように変更して
		if(EnableEasing)
		{
			// With easing, the entry stops 25 units short of center on its own side, the hold
			// drifts to 25 units past center toward the exit, and the exit starts from there, so
			// the motion never stops. Example, Right to Left with the base at the origin and width
			// W: entry (W+100,0,0)→(25,0,0), hold →(-25,0,0), exit →(-W-100,0,0).
			StartTween.to	= MainTween.from + ((StartTween.from - MainTween.from).normalized*25);
			MainTween.from 	= StartTween.to;
			MainTween.to	= MainTween.from + ((EndTween.to - MainTween.from).normalized*25);
			EndTween.from	= MainTween.to;
		}
	}

	/// <summary>
	/// 後処理
	/// </summary>
	protected override void LatterAction()
	{
		if(IsPlay)
		{
			bool isEnd = true;
			
			// Checks every TweenPosition on ScrollObj, not only the three stored ones; any enabled
			// one keeps the cut-in running.
			TweenPosition [] tweenPosition = ScrollObj.GetComponents<TweenPosition>();
			for(int i = 0; i < tweenPosition.GetLength(0); ++i)
            {
                if( tweenPosition[i].enabled )
				{
					isEnd = false;
					break;
				}
			}

			if(isEnd)
			{
            	End();
			}
		}
		else
		{
    	    // IsPlay is set together with Init, so the object is instantiated once even though
    	    // LatterAction runs every frame after the wait.
    	    IsPlay = true;
			Init();
		}
	}

	void OnDestroy()
    {
		Destroy(ScrollObj);
    }

	/// <summary>
	/// 終了時間を取得する
	/// </summary>
	private float GetEndTime()
	{
		return Duration + StartDuration + EndDuration;
	}
}
