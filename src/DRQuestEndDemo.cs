/*
 * Runs the quest-end presentation. StartDemo disables the given camera, broadcasts CreateCoverBG,
 * instantiates the demo prefab under the 2D middle panel and schedules voice coroutines for every
 * player. Update then advances a timer while IsDemo is set. It fires the background filter effect
 * once after CreateFillterTime, and resets the background offset and starts the loop effect once
 * after ResetOffsetTime. When Anim stops playing, Update calls EndDemo. Callers poll IsEndDemo and
 * call Destroy, and OnDestroy also removes the instantiated demo object.
 */
using UnityEngine;
using System.Collections;

public class DRQuestEndDemo : MonoBehaviour
{
	[SerializeField]
	private Animation	Anim				= null;
	[SerializeField]
	private GameObject	DemoObject			= null;
	private Camera		GameCamera			= null;
	private GameObject	CreatedDemoObj		= null;
	[SerializeField]
	private float		CreateFillterTime	= 0.5f;		// フィルター効果を出すまで
	[SerializeField]
	private float		ResetOffsetTime		= 1.0f;		// リセットし始めるまで

	// 制御用
	private float		CurrentTime			= 0;
	private bool		IsPlayFillterEffect	= false;
	private bool		IsPlayLoopEffect	= false;
	/// <summary>
	/// Starts true, so Update runs the timers whenever the component is active, even before
	/// StartDemo. Only EndDemo clears it.
	/// </summary>
	private bool		IsDemo				= true;

	// 更新
	private void Update()
	{
		if ( IsDemo == false ) { return; }
		if ( Anim == null )
		{
			return;
		}
		// EndDemo does not return, so the rest of this frame's timer checks still run. Update
		// stops from the next frame on.
		if ( Anim.isPlaying == false )
		{
			EndDemo();
		}
		CurrentTime += Time.deltaTime;
		// The flags make each effect fire once. With the defaults 0.5 and 1.0, the filter fires on
		// the first frame past 0.5 s and the loop on the first frame past 1.0 s.
		if ( CurrentTime > CreateFillterTime && IsPlayFillterEffect == false )
		{
			DRBGCtrl.Inst.PlayDemoEffect( DRQuestDemoCreator.DemoType.WaveEndEffect );
			IsPlayFillterEffect	=	true;
		}
		if ( CurrentTime > ResetOffsetTime && IsPlayLoopEffect == false )
		{
			DRBGCtrl.Inst.ResetOffset();
			DRBGCtrl.Inst.PlayDemoEffect( DRQuestDemoCreator.DemoType.WaveEndLoopEffect );
			IsPlayLoopEffect	=	true;
		}
	}

	// デモ開始
	public void StartDemo( Camera gameCamera )
	{
		GameCamera	= gameCamera;
		GameCamera.camera.enabled	= false;
		// 背景ダミージャケット
		DRBattleUtility.Inst.BroadcastMessageForControllers( "CreateCoverBG", gameObject, SendMessageOptions.DontRequireReceiver );
		// 制御用
		IsDemo	=	true;
		// 生成
		CreatedDemoObj	= DRUtility.Instantiate( DemoObject, DRBattleUtility.Inst.Ref2DMiddleUIPanel.transform );
	
	
		// ボイス再生用
		System.Collections.Generic.List<DRPlayerCtrl>	questVoiceList	=	new System.Collections.Generic.List<DRPlayerCtrl>();	// 次元クエストのあるボイスを持っているユニットのリスト
	
		// プレイアブルユニットをチェック
		foreach ( DRPlayerCtrl temp in DRPlayerManager.Inst.RefPlayerCtrls )
		{
			// 次元チェック
			if ( 0 < temp.UnitData.PlayerUnitBase.GetVoiceList( DRData.EVoiceType.QuestClear ).Count )
			{
				// 次元クエストがある場合
				questVoiceList.Add( temp );
				// Units with QuestClear voices get no cheer here. They are handled after one of
				// them is chosen.
				continue;			// 次元クエストのボイスの方だけは最後にすべて鳴らす
			}
			// 時間計算
			float wait	= Random.Range( 0, 20 ) / 10.0f;
			// 再生ボイス
			StartCoroutine( PlayVoice( null, temp, wait ) );
		}
	
		//	次元クエストでボイスを鳴らすユニットを決める
		DRPlayerCtrl	voicePlayer	=	null;
		if ( 0 < questVoiceList.Count )
		{
			// One unit with a QuestClear voice is picked uniformly at random.
			voicePlayer	=	questVoiceList[ Random.Range( 0, questVoiceList.Count ) ];
		}
	
		// 次元クエストボイス
		foreach ( DRPlayerCtrl temp in questVoiceList )
		{
			DRData.DRDataVoice voiceData	=	temp.UnitData.PlayerUnitBase.GetVoiceRandom( DRData.EVoiceType.QuestClear );	// ボイスと次元クエストのエフェクト設定を読込
			// Only the chosen unit plays its quest voice, with no delay. The others may cheer
			// instead.
			if ( temp == voicePlayer )
			{
				// ボイスを鳴らす
				StartCoroutine( PlayVoice( voiceData, temp, 0.0f ) );
			}
			else
			{
				// 次元クエストのエフェクトを出すがボイスは鳴らさない
				if ( voiceData.HasVoiceID	==	true )
				{
					// Integer Random.Range(0, 20) yields 0 to 19, so the wait is 0.0 to 1.9
					// seconds in 0.1 steps.
					float wait	=	Random.Range( 0, 20 ) / 10.0f;
					StartCoroutine( PlayVoice( null, temp, wait ) );
				}
			}
		}
	
		// The flags are cleared so both effects fire again after this start. CurrentTime itself is
		// not reset.
		IsPlayFillterEffect	= false;
		IsPlayLoopEffect	= false;
	}

	// デモ終了
	public void EndDemo()
	{
		IsDemo	= false;
	}
	// 破棄
	public void Destroy()
	{
		GameObject.Destroy( gameObject );
	}

	// ゲッター
	public bool IsEndDemo()
	{
		return !IsDemo;
	}

	//破棄時に演出を消す
	private void OnDestroy()
	{
		// Takes the prefab instance created in StartDemo down with this component.
		GameObject.Destroy( CreatedDemoObj );
	}

	// 少し遅れて再生
	private IEnumerator PlayVoice( DRData.DRDataVoice voiceData, DRPlayerCtrl player, float wait )
	{
		yield return new WaitForSeconds( wait );
		// A null voiceData means the generic cheer. Otherwise the unit voice plays only when the
		// battle voice option allows it.
		if ( player != null )
		{
			if ( voiceData != null )
			{
				// バトルからの再生かつ音声設定が「あり」の時
				if ( DRBattleUtility.Inst.IsPlayVoiceFromReductionOption == true )
				{
					// 鳴らす
					SysGame.Sound.PlayUnitVoice( voiceData, player.Model );
				}
			}
			else
			{
				// 歓声
				SysGame.Sound.PlayVoicePlayer( DRData.EVoiceType.None, "VO_Ply_NextWave_Cheer", player.Model, player.UnitData );
			}
		}
	}
}
