/*
 * Drives a battle loading screen. Two icon groups bob in opposite directions on a 0.2-second
 * repeating timer. A slider eases toward the fraction of loaded work, and a label shows that
 * fraction as a percentage. Callers grow the total with AddLoadMaxValue and report progress with
 * AddLoadedValue or, at most once, AddLoadedSound; each report recomputes the gauge target, and
 * Update smooths toward it every frame.
 */
using UnityEngine;

/// <summary>
/// バトルの読み込みアイコン
/// </summary>
public class DRBattleLoadIconCtrl : MonoBehaviour
{
	// 補間値
	private const float Interpolate = 0.5f;

	[SerializeField] private Transform RefOddParent;
	[SerializeField] private Transform RefEvenParent;
	[SerializeField] private UISlider RefGaugeSlider;
	[SerializeField] private UILabel RefProgressLabel;

	private bool IsMoveOddUp = false; // アイコンの上下移動
	private bool IsLoadedSound = false; // サウンドロード済みか

	private float MaxValue = 0; // MAX値
	private float LoadedValue = 0; // ロード済み値
	private float GaugeTargetValue = 0;

	private static readonly Vector3 MoveValue = new Vector3(0, 4, 0);

	private void Awake()
	{
		InvokeRepeating("Move", 0.2f, 0.2f);
	}

	private void Update()
	{
		if ( Mathf.Abs(RefGaugeSlider.value - GaugeTargetValue) < 0.01f )
		{
			RefGaugeSlider.value = GaugeTargetValue;
		}
		else
		{
			// Each frame closes half of the remaining gap: from 0.2 toward 0.6 the value goes to
			// 0.4, then 0.5, and so on, snapping to the target once within 0.01.
			RefGaugeSlider.value = RefGaugeSlider.value * Interpolate + GaugeTargetValue * Interpolate;
		}
		RefProgressLabel.text = string.Format(Localization.Get("Loading_Progress"), (RefGaugeSlider.value * 100).ToString("F2"), "100");
	}

	// アイコン移動
	private void Move()
	{
		if( IsMoveOddUp )
		{
			RefOddParent.localPosition += MoveValue;
			RefEvenParent.localPosition -= MoveValue;
		}
		else
		{
			RefOddParent.localPosition -= MoveValue;
			RefEvenParent.localPosition += MoveValue;
		}

		IsMoveOddUp = !IsMoveOddUp;
	}

	private void OnDestroy()
	{
		// Stops the repeating Move timer started in Awake.
		CancelInvoke( "Move" );
	}

	// スライダーの値設定
	private void SetSliderValue()
	{
		// While no total has been added yet, the target is left unchanged, which avoids a division
		// by zero.
		if ( MaxValue > 0 )
		{
			GaugeTargetValue = LoadedValue / MaxValue;
		}
	}

	// 満タンに設定
	private void SetMax()
	{
		RefGaugeSlider.value = GaugeTargetValue = 1;
	}

	// 最大値追加
	public void AddLoadMaxValue( float val )
	{
		MaxValue += val;
	}

	// ロード済みの追加
	public void AddLoadedValue( float val )
	{
		LoadedValue += val;

		// 全ロード完了
		if ( LoadedValue >= MaxValue )
		{
			SetMax();
		}
		else
		{
			SetSliderValue();
		}
	}

	// サウンドロード済みにする
	public void AddLoadedSound( float val )
	{
		// Later calls are ignored, so the sound amount is counted at most once.
		if( IsLoadedSound )
		{
			return;
		}

		LoadedValue += val;
		SetSliderValue();
		IsLoadedSound = true;
	}
}
