/*
 * Loads and manages the quest's layered 3D backgrounds and makes the deadline effect blink.
 * ChangeBG starts five asset-bundle loads from one four-digit path and stores four of the returned
 * holders in BgObj. It then runs CheckLoaded, which waits for the holders and the start-demo
 * effect to get children before calling LoadFinished. LoadFinished swaps each holder for its
 * loaded child on the 3DBackground layer and hands three of them to DRBackgroundMove. Once
 * IsEndInitializeSetting is set, Update pulses the _TintColor alpha of the renderer lists built in
 * OnStartScene while an enemy is near the deadline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// DreamQuest背景周りのコントローラー
/// </summary>
public class DRBGCtrl : MonoBehaviour
{
	// パス
	private const string FilePath = "BG/";

	/// <summary>
	/// Assigned in OnStartScene; OnFinishScene does not clear it.
	/// </summary>
	public static DRBGCtrl Inst { get; protected set; }

	/// <summary>
	/// 3D要素を描画するための奥行きを提供するカメラのGameObject
	/// </summary>
	[SerializeField]
	protected GameObject RefCameraDepth;

	// 各種プレハブの親ノード
	[SerializeField]
	protected GameObject RefBGParent;

	// BG番号デバッグ用
	[SerializeField]
	protected int RefDebugBGNumber;


	/// <summary>
	/// BG3つの大本を動かすスクリプト
	/// </summary>
	[SerializeField]
	protected DRBackgroundMove RefDeadLineBgMove;


	// 以下3つは明示的にスクリプト上で入れてください
	/// <summary>
	/// デッドラインドローコール削減用の加算ブレンド用GameObject
	/// </summary>
	[SerializeField]
	protected GameObject RefDeadLineForAddBlend;

	/// <summary>
	/// デッドラインドローコール削減用のブレンド用GameObject
	/// 現在は未使用でダミー
	/// </summary>
	[SerializeField]
	protected GameObject RefDeadLineForBlend;

	/// <summary>
	/// デッドラインのバック部分GameObject
	/// </summary>
	[SerializeField]
	protected GameObject RefDeadLineBack;

	/// <summary>
	/// デッドラインドローコール削減用で
	/// 外部からSendMessage("OnDeadlineDraw", SendMessageOptions.DontRequireReceiver) するかどうか
	/// アウトゲーム立ち絵などでデッドラインをドローコールしがちなどの場合にtrueを設定する
	/// この場合、Spriteを使っている大本のクラスでイベント設定しているスクリプトはバッチが効かないので削除が必要
	/// </summary>
	public bool bDeadLineDrawCallEvent;

	/// <summary>
	/// デッドラインのアルファをリセットするかどうか
	/// アルファリセット時は内部で参照している値を初期化する必要がある
	/// </summary>
	bool IsResetDeadlineAlpha = false;

	/// <summary>
	/// Four slots indexed by BgObjType (0 Main, 1 DeadLine, 2 Back, 3 Demo), sized from the enum's
	/// name count so a new member grows the array. CheckLoaded and ChangeBGLayer read every slot.
	/// </summary>
	GameObject[] BgObj = new GameObject[System.Enum.GetNames(typeof(BgObjType)).Length];


	/// <summary>
	/// デットラインプリセットの参照するRender
	/// </summary>
	public List<Renderer> DeadlineRenderers
	{
		get;
		protected set;
	}

	/// <summary>
	/// デッドラインの点滅の内部で使用しているRadian
	/// </summary>
	float Rad;

	/// <summary>
	/// デッドラインの点滅の内部で使用しているブレンドアルファ
	/// </summary>
	float AddBlinkAlpha;

	/// <summary>
	/// デッドラインの点滅の加速率
	/// </summary>
	public float DeadlineBlinkSpeedRate
	{
		get;
		protected set;
	}

	/// <summary>
	/// デッドラインの明滅エフェクト発生範囲(単位:メートル)
	/// </summary>
	[SerializeField]
	protected float DeadLineBlinkStartMeter = 3.0f;

	/// <summary>
	/// デッドラインの点滅の方向
	/// 1で増加
	/// -1で減少
	/// </summary>
	public float DeadlineBlinkDir
	{
		get;
		protected set;
	}

	/// <summary>
	/// Reused buffer for the zero-padded background id; CreateCoverBG loads from whatever ChangeBG
	/// last wrote here.
	/// </summary>
	StringBuilder BgAssetPath = new StringBuilder();

	/// <summary>
	/// 背景アセットバンドルの種類
	/// </summary>
	enum ModelType
	{
		ModelType_Default,		// 通常
		ModelType_Start			// スタート時
	}

	/// <summary>
	/// 各背景の種類
	/// </summary>
	enum BgObjType
	{
		BgObjType_Main,		// 一番近い背景
		BgObjType_DeadLine,	// デッドラインに重なる背景
		BgObjType_Back,		// 一番奥の背景
		BgObjType_Demo		// スタート演出用
	}

	/// <summary>
	/// 背景のロードが終わっているか
	/// </summary>
	public bool IsEndInitializeSetting
	{
		get;
		private set;
	}

	/// <summary>
	/// デッドラインの明滅のために参照する背景のレンダラー
	/// </summary>
	public List<Renderer> DeadlineBackRenderers
	{
		get;
		protected set;
	}


	/// <summary>
	/// スタート演出で使うエフェクト
	/// </summary>
	public GameObject QuestDemoEffect
	{
		get;
		private set;
	}

	/// <summary>
	/// ゲームが開始されてクエストのシーンになったとき
	/// </summary>
	void OnStartScene()
	{
		Inst = this;

		// デッドラインレンダラー取得
		if (DeadlineRenderers == null)
		{
			DeadlineRenderers = new List<Renderer>();
			// The lists are built only while still null, so a later OnStartScene on the same
			// instance reuses the renderers gathered the first time.
			Renderer[] Renderers = this.RefDeadLineForAddBlend.GetComponentsInChildren<Renderer>();
			// Renderer配列をコレクションにコピー
			foreach (Renderer renderer in Renderers)
			{
				DeadlineRenderers.Add(renderer);
			}
		}

		// デッドラインのバック部分のレンダラー取得
		if (DeadlineBackRenderers == null)
		{
			DeadlineBackRenderers = new List<Renderer>();
			Renderer[] Renderers = this.RefDeadLineBack.GetComponentsInChildren<Renderer>();
			// Renderer配列をコレクションにコピー
			foreach (Renderer val in Renderers)
			{
				DeadlineBackRenderers.Add(val);
			}
		}

		// Start hidden: alpha 0 on both lists, blinking upward at the initial step of 0.04 per
		// frame.
		SetDeadlineAlpha(0);

		DeadlineBlinkDir = 1;
		AddBlinkAlpha = 0.04f;
		IsResetDeadlineAlpha = false;
	}

	/// <summary>
	/// ゲームシーンが終わったので解放処理
	/// </summary>
	void OnFinishScene()
	{
		// 解放
		foreach (GameObject Obj in BgObj)
		{
			// After ChangeBGLayer these slots hold the extracted backgrounds, not the original
			// load holders, so the visible objects are what gets destroyed.
			Destroy(Obj);
		}
		if (QuestDemoEffect != null)
		{
			Destroy(QuestDemoEffect);
		}

		// デッドラインの各パラメータをリセット
		IsResetDeadlineAlpha = false;
		SetDeadlineAlpha(0);
		// Stops Update from blinking until a new load completes.
		IsEndInitializeSetting = false;
	}

	private void Update()
	{
		// 撮影モード中は行わない
		// セットアップが終わっていない場合はしない
		if (DRBattleUtility.IsShotViewerMode == true ||
			IsEndInitializeSetting == false)
			return;

		BlinkDeadline();
	}

	//オフセットのリセット
	public void ResetOffset()
	{
		if (BgObj[(int)BgObjType.BgObjType_Main] != null)
		{
			// Restores the depth spacing ChangeBG applies: front at z 30, deadline at 0, back at
			// -30, demo at the origin.
			BgObj[(int)BgObjType.BgObjType_Main].transform.localPosition = new Vector3(0.0f, 0.0f, 30.0f);
		}
		if (BgObj[(int)BgObjType.BgObjType_DeadLine] != null)
		{
			BgObj[(int)BgObjType.BgObjType_DeadLine].transform.localPosition = new Vector3(0, 0.0f, 0.0f);
		}
		if (BgObj[(int)BgObjType.BgObjType_Back] != null)
		{
			BgObj[(int)BgObjType.BgObjType_Back].transform.localPosition = new Vector3(0.0f, 0.0f, -30.0f);
		}
		if (BgObj[(int)BgObjType.BgObjType_Demo] != null)
		{
			BgObj[(int)BgObjType.BgObjType_Demo].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// BGを差し替える
	/// </summary>
	public void ChangeBG(GameObject obj)
	{
		// Always reloads the quest's configured BGID; the argument is not read.
		ChangeBG(DRPhaseManager.Inst.QuestData.BGID);
	}

	/// <summary>
	/// BGを差し替える
	/// </summary>
	public void ChangeBG(int bgId)
	{
		BgAssetPath.Length = 0;
		// Zero-padded to four digits, e.g. id 7 gives "0007"; the same path feeds all five loads
		// below.
		BgAssetPath.Append(bgId.ToString("D4"));

		GameObject BG = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefBG, BgAssetPath, RefBGParent.transform, null);		//通常背景ロード

		// 座標をずらす
		Vector3 localPos = BG.transform.localPosition;
		// y is zeroed on each layer and the three copies are spread 30 units apart in z (+30, 0,
		// -30), matching the 90-unit wrap DRBackgroundMove uses.
		localPos.y = 0.0f;
		localPos.z += 30.0f;
		BG.transform.localPosition = localPos;


		//ローディング開始演出用背景
		GameObject QuestStartDemo = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefDemoBG, BgAssetPath, RefBGParent.transform, null);

		//平地ボスだったら描画から消す。
		if (BG.name.ToCharArray()[12] == '1')
		{
			// Decided by the thirteenth character of the loaded object's name; index 12 must exist
			// or this throws.
			NGUITools.SetActive(RefCameraDepth, false);
		}
		else
		{
			NGUITools.SetActive(RefCameraDepth, true);
		}

		// デッドラインの背景
		GameObject BG2 = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefBG, BgAssetPath, RefBGParent.transform, null);
		localPos = BG2.transform.localPosition;
		localPos.y = 0.0f;
		BG2.transform.localPosition = localPos;

		// 奥の背景
		GameObject BG3 = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefBG, BgAssetPath, RefBGParent.transform, null);
		localPos = BG3.transform.localPosition;
		localPos.y = 0.0f;
		localPos.z -= 30.0f;
		BG3.transform.localPosition = localPos;

		// 解放対象のオブジェクト群
		BgObj[(int)BgObjType.BgObjType_Main] = BG;
		BgObj[(int)BgObjType.BgObjType_DeadLine] = BG2;
		BgObj[(int)BgObjType.BgObjType_Back] = BG3;
		// All four slots must be filled here because CheckLoaded dereferences each one.
		BgObj[(int)BgObjType.BgObjType_Demo] = QuestStartDemo;

		// 演出用オブジェクト
		QuestDemoEffect = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefStartDemo, BgAssetPath, RefBGParent.transform, null);

		// 各背景が読み込まれるまで監視するコルーチンを動かす
		StartCoroutine(CheckLoaded());
	}

	/// <summary>
	/// 演出用BG作成
	/// </summary>
	public void CreateCoverBG(GameObject parent)
	{
		if (BgObj[(int)BgObjType.BgObjType_Demo] != null)
			return;

		// Only created when the demo slot is empty, parented under the caller's object instead of
		// RefBGParent.
		BgObj[(int)BgObjType.BgObjType_Demo] = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefDemoBG, BgAssetPath, parent.transform, null);
	}

	/// <summary>
	/// ドリームクエスト背景のロードが終了した
	/// </summary>
	public void LoadFinished(GameObject obj)
	{
		// Must run before the hand-off below, since it replaces the holder objects with their
		// loaded children and DRBackgroundMove needs the final transforms.
		ChangeBGLayer();

		RefDeadLineBgMove.SetFrontBg(BgObj[(int)BgObjType.BgObjType_Main]);
		RefDeadLineBgMove.SetCenterBg(BgObj[(int)BgObjType.BgObjType_DeadLine]);
		RefDeadLineBgMove.SetBackBg(BgObj[(int)BgObjType.BgObjType_Back]);

		DRPhaseManager.Inst.AddLoadedValue(DRConstant.BattleLoadBgValue);
		IsEndInitializeSetting = true;
	}

	/// <summary>
	/// 演出用のエフェクトシーケンスが終了した
	/// </summary>
	public void OnFinishedStartDemo()
	{
		Destroy(BgObj[(int)BgObjType.BgObjType_Demo]);
	}

	/// <summary>
	/// デッドラインを初期値へ戻す
	/// </summary>
	public void ResetDeadline()
	{
		SetDeadlineAlpha(0);
	}

	/// <summary>
	/// 指定された背景オブジェクトを返す
	/// </summary>
	public GameObject GetBgObject(int id)
	{
		// No range check; valid ids are 0 to 3 in BgObjType order.
		return BgObj[id];
	}

	/// <summary>
	/// 演出
	/// </summary>
	public void PlayDemoEffect(DRQuestDemoCreator.DemoType Type)
	{
		// Skipped until the effect's content has loaded under it, so early calls are silently
		// dropped.
		if (QuestDemoEffect != null && QuestDemoEffect.transform.childCount > 0)
		{
			QuestDemoEffect.BroadcastMessage("OnPlayDemo", Type);
		}
	}

	/// <summary>
	/// 演出停止
	/// </summary>
	public void StopDemoEffect(DRQuestDemoCreator.DemoType Type)
	{
		if (QuestDemoEffect != null && QuestDemoEffect.transform.childCount > 0)
		{
			QuestDemoEffect.BroadcastMessage("OnStopDemo", Type);
		}
	}

	/// <summary>
	/// デッドラインのドローコールを最適化しているが
	/// この最適化したGameObjectをアクティブにするか
	/// 現段階では一瞬オブジェクトをActive = falseにすると表示されないバグ対応です。
	/// </summary>
	public void SetDeadlineActive( bool isActive)
	{
		// Toggles both the additive deadline object and the back part together;
		// RefDeadLineForBlend is left untouched.
		RefDeadLineForAddBlend.SetActive( isActive);
		RefDeadLineBack.SetActive( isActive);
	}

	/// <summary>
	/// 各背景が読み込まれるまで見張る
	/// </summary>
	IEnumerator CheckLoaded()
	{
		// 不正な利用が行われても各段階で条件が揃わないので勝手に先へ進まないようになっている

		while (true)
		{
			// 各背景の読み込みが終わっているか監視
			int Count = 0;
			for (int i = 0; i < BgObj.Length; ++i)
			{
				// A slot counts as loaded once its holder has at least one child; the first child
				// is what ChangeBGLayer later extracts.
				if (BgObj[i].transform.childCount != 0)
				{
					++Count;
				}
			}

			// すべての背景の読み込みが終わっているなら終了
			if (Count == BgObj.Length)
			{
				break;
			}

			yield return 0;
		}


		// スタート演出用BGの読み込みが終わるまで待つ
		while (null == QuestDemoEffect)
		{
			// Waits for the effect reference and then for its content, since the object can exist
			// before its child arrives.
			yield return 0;
		}

		while (0 == QuestDemoEffect.transform.childCount)
		{
			yield return 0;
		}

		// ロードが終わったので必要な情報を設定
		LoadFinished(null);

		yield break;
	}

	/// <summary>
	/// 画面の横に表示されているデッドラインを明滅させる
	/// </summary>
	private void BlinkDeadline()
	{
		// Quietly does nothing until the managers and the current wave exist, and while the game
		// is paused (timeScale 0).
		if (DREnemyManager.Inst == null || DRPhaseManager.Inst == null)
		{
			return;
		}

		if (DeadlineRenderers == null || DeadlineBackRenderers == null)
		{
			return;
		}

		// null チェック
		if (DRPhaseManager.Inst.NowWaveData == null)
		{
			return;
		}

		if (Time.timeScale <= 0.0f)
		{
			return;
		}

		// ボーナスステージ中はデッドラインは出さない
		if (DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusRareMonster ||
			DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusSweep)
		{
			return;
		}

		// 表示されている敵がいない場合はデッドラインを消して処理無し
		if (DREnemyManager.Inst.WaveInfo.AppearedCount + DREnemyManager.Inst.WaveInfo.AppearedPopCount == 0)
		{
			// Forces the effect off when no enemy is on screen.
			SetDeadlineAlpha(0.0f);
			return;
		}

		// 各敵の中でデッドラインからもっとも近い敵を探す

		float? NearestMeter = null;

		// 邪魔物部分
		if (DREnemyManager.Inst.DownEndCtrl != null)
		{
			// Distance is the enemy's z minus a size-based offset, so larger enemies count as
			// closer to the deadline.
			NearestMeter = DREnemyManager.Inst.DownEndCtrl.transform.localPosition.z - DRUtility.SizeToScaleDeadlineY(DREnemyManager.Inst.DownEndCtrl.EnemyUnitData.Size);
		}

		// 出現中の敵全部チェック
		foreach (DREnemyManager.EnemyCtrlInfo i in DREnemyManager.Inst.WaveInfo.AppearedPopInfos)
		{
			float ZPos = i.Ctrl.transform.localPosition.z - DRUtility.SizeToScaleDeadlineY(i.Ctrl.EnemyUnitData.Size);
			if (NearestMeter != null)
			{
				// 設定済みメートル値が指定メートルより大きい場合は飛ばす
				if (NearestMeter <= ZPos)
				{
					continue;
				}
			}
			// Keeps the smallest value seen: a later enemy replaces the current one only when its
			// adjusted z is strictly lower.
			NearestMeter = ZPos;
		}



		// 対象となる敵がいる場合
		if (NearestMeter != null)
		{
			// ちょっとだけ補正する
			float Len = NearestMeter.Value - DRConstant.FieldDeadlinePositionZ;

			// ラインの中心を基準に3メートル手前までしか色を付けない
			if (Len > DeadLineBlinkStartMeter)
			{
				// When enemies move back out of range, alpha and step are reset once and the flag
				// prevents repeating it every frame.
				if (IsResetDeadlineAlpha == true)
				{
					SetDeadlineAlpha(0.0f);
					AddBlinkAlpha = 0.04f;
					IsResetDeadlineAlpha = false;
				}
				return;
			}

			IsResetDeadlineAlpha = true;

			// The step grows each frame while in range, so blinking speeds up the longer an enemy
			// stays near.
			AddAlpha();

			// ディレクションを使用してアルファ値を増減させる
			float AddValue = AddBlinkAlpha * DeadlineBlinkDir;

			// Both updates use the same AddValue; a direction flip made by the back update only
			// takes effect on the next frame.
			AddAlphaDeadlineBack(AddValue);
			AddAlphaDeadline(AddValue);

			if (bDeadLineDrawCallEvent)
			{
				DRUtility.RootBroadcastMessage("OnDeadlineDraw", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void SetDeadlineAlpha(float alpha)
	{
		if (DeadlineRenderers == null)
		{
			return;
		}

		// deadlineを所持しているGameObjectのShaderパラメータ操作
		foreach (Renderer i in DeadlineRenderers)
		{
			// Reading Renderer.material gives each renderer its own material instance, so only
			// these renderers change.
			Color Param = i.material.GetColor("_TintColor");
			Param.a = alpha;
			i.material.SetColor("_TintColor", Param);
		}

		foreach (Renderer i in DeadlineBackRenderers)
		{
			Color Param = i.material.GetColor("_TintColor");
			Param.a = alpha;
			i.material.SetColor("_TintColor", Param);
		}
	}

	/// <summary>
	/// バックグラウンドのレイヤーチェンジ
	/// </summary>
	void ChangeBGLayer()
	{
		// 3Dバックグラウンド用レイヤーを取得
		int LayerIndex = LayerMask.NameToLayer("3DBackground");

		for (int i = 0; i < BgObj.Length; ++i)
		{
			// アセットバンドルとして作ってある本来の背景を取り出す
			GameObject BG = BgObj[i].transform.GetChild(0).gameObject;

			// 本来使用したい場所に移動
			BG.transform.parent = BgObj[i].transform.parent;

			// ロードしてきた親オブジェクトは破棄する
			Destroy(BgObj[i]);
			// Destroy is deferred to the end of the frame, so the slot is repointed at the
			// extracted object immediately.
			BgObj[i] = BG;

			// レイヤの設定
			BgObj[i].gameObject.layer = LayerIndex;

			// 子要素のレイヤーも変更する
			Transform[] ChildTransformComponents = BgObj[i].GetComponentsInChildren<Transform>();
			for (int j = 0; j < ChildTransformComponents.Length; ++j)
			{
				ChildTransformComponents[j].gameObject.layer = LayerIndex;
			}
		}
	}

	private void AddAlpha()
	{
		// The step rises from 0.04 by 0.02 per second and is capped at 0.1, so it reaches its
		// maximum after 3 seconds in range.
		if (AddBlinkAlpha < 0.1f)
		{
			AddBlinkAlpha += (Time.deltaTime * 0.02f);
			if (AddBlinkAlpha >= 0.1f)
			{
				AddBlinkAlpha = 0.1f;
			}
		}
	}

	/// <summary>
	/// デッドラインの背景のアルファを加算する
	/// </summary>
	/// <param name="addValue">加算する値</param>
	private void AddAlphaDeadlineBack(float addValue)
	{
		// Limits the direction to one flip per call even if several renderers hit a bound; with an
		// empty list the direction never changes.
		bool bBlinkDir = true;

		// 背景の加算ブレンド
		foreach (Renderer i in DeadlineBackRenderers)
		{
			Color Param = i.material.GetColor("_TintColor");
			Param.a += addValue;

			// ディレクションが更新していない間なら方向転換(Max・Minチェック)
			if (1.0f <= Param.a || 0 >= Param.a)
			{
				if (bBlinkDir)
				{
					DeadlineBlinkDir *= -1;
					bBlinkDir = false;
				}
			}

			// 範囲チェック
			Param.a = (Param.a > 1.0f) ? 1.0f : ((Param.a < 0) ? 0 : Param.a);

			Color SetColor = Param;
			i.material.SetColor("_TintColor", SetColor);
		}
	}

	private void AddAlphaDeadline(float addValue)
	{
		// デッドラインの加算ブレンド
		foreach (Renderer i in DeadlineRenderers)
		{
			// Follows the direction driven by the back renderers and only clamps to the 0 to 1
			// range.
			Color Param = i.material.GetColor("_TintColor");
			Param.a += addValue;

			// 範囲チェック
			Param.a = (Param.a > 1.0f) ? 1.0f : ((Param.a < 0) ? 0 : Param.a);

			i.material.SetColor("_TintColor", Param);
		}
	}
}
