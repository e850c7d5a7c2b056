using UnityEngine;
using System;

/*! @brief ユニットパラメーター表示
*/
public class DRUnitParamterUIManager : MonoBehaviour
{
	#region メンバー変数.
	/// <summary>
	/// ユニット能力値の表示ラベル
	/// </summary>
	public UILabel RefParameterDataLabel;

	/// <summary>
	/// ドーピング能力値の表示ラベル
	/// </summary>
	public UILabel	RefDopingValueLabel;

	/// <summary>
	/// ユニットのパラメーターラベル文字の色
	/// </summary>
	public Color ParameterLabelColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// ユニットのドーピングラベル文字の色
	/// </summary>
	public Color DopingLabelColor    = new Color(0.0f, (70.0f / 255.0f), 1.0f, 1.0f);

	/// <summary>
	/// 数字切り替えが完了しているかどうか
	/// </summary>
	public bool SwitchViewFinish = true;

	/// <summary>
	/// 数字を同時にスタートさせるかどうかのフラグ
	/// </summary>
	public bool SimultaneousSwitchStart = false;
	
	/// <summary>
	/// ドーピング能力値
	/// </summary>
	public int DopingValue;

	/// <summary>
	/// パラメーター能力値
	/// </summary>
	private int ParameterValue;

	/// <summary>
	/// ドーピング補正値
	/// </summary>
	private int DopingCorrectionValue;

	/// <summary>
	/// 能力値切り替え状態
	/// </summary>
	private bool IsDopingView = true;

	/// <summary>
	/// 能力値切り替え用アニメーション
	/// </summary>
	private TweenAlpha	ParameterDataLabelTweenAlpha;



	#endregion メンバー変数.

	// Use this for initialization
	void Start ()
	{
		// The setting methods can run before Start, so each one fills this cache itself and Start
		// only fills it when it is still empty.
		if(null == ParameterDataLabelTweenAlpha)
		{
			// 能力値アニメーションのキャッシュ
			ParameterDataLabelTweenAlpha = RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}
	}

	void OnDisable()
	{
		// The tween is cached only in Start or the setting methods, so it may still be null when
		// the object is disabled before any of these has run.
		if (null != ParameterDataLabelTweenAlpha && ParameterDataLabelTweenAlpha.enabled)
		{
			// 非表示処理が走ったときにドーピングが表示中だと仮にずれたときに小回りが効かない
			// もう能力値に戻しておくように処理
			ParameterDataLabelTweenAlpha.ResetToBeginning();
		}
	}

	/// <summary>
	/// 図鑑モンスターのパラメーター設定
	/// </summary>
	/// <param name="parameterValue">Parameter value.</param>
	public void SettingPictorialBookParamterData(int parameterValue)
	{
		if(null == ParameterDataLabelTweenAlpha)
		{
			// ステータスパラメーターアニメーションのキャッシュ
			ParameterDataLabelTweenAlpha = RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}

		ParameterValue = parameterValue;
		DopingValue = 0;
		DopingCorrectionValue = 0;

		// ドーピングコンポーネントは停止
		ParameterDataLabelTweenAlpha.enabled = false;

		// ドーピング補正値のラベルに関してはドーピング補正がないので文字を消去
		RefDopingValueLabel.text = string.Empty;

		// ステータスパラメータの設定を行う
		SettingParameterLabel();
	}

	/// <summary>
	/// パーティ編成アイコンユニットのパラメーター設定
	/// </summary>
	public void SettingPlayerUnitParameterData(int parameterValue, int dopingValue, int dopingCorrectionValue)
	{
		// Both incoming doping arguments are overwritten with zero, so DopingValue stays 0 and
		// this method always takes the plain-parameter branch below.
		dopingValue = 0;
		dopingCorrectionValue = 0;
		
		if(null == ParameterDataLabelTweenAlpha)
		{
			// ステータスパラメーターアニメーションのキャッシュ
			ParameterDataLabelTweenAlpha = RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}

		ParameterValue = parameterValue;
		DopingValue = dopingValue;
		DopingCorrectionValue = dopingCorrectionValue;

		// Zero or negative doping shows only the stat value with the fade stopped; a positive
		// value starts on the doping text and fades back.
		if(DopingValue <= 0)
		{
			ParameterDataLabelTweenAlpha.enabled = false;
			
			// ドーピングの文字を空白で
			RefDopingValueLabel.text = string.Empty;

			// ステータスパラメータ
			SettingParameterLabel();
		}
		else
		{
			ParameterDataLabelTweenAlpha.enabled = true;

			// ドーピング時には文字にＤｏ(n)と表示
			RefDopingValueLabel.text = Localization.Get("Common_Now_Doping").Replace("{0}", DopingValue.ToString());

			// ドーピング時はドーピング数値から先にスタート
			StartUnitDopingValueLabel();
		}

	}

	/// <summary>
	/// 能力値を切り替えする.
	/// </summary>
	public void StartUnitLabelView()
	{
		// 能力値を切り替える
		if(IsDopingView)
		{
			// パラメーターを表示する
			StartUnitParamterLabel();
		}
		else
		{
			// ドーピングの表示
			StartUnitDopingValueLabel();
		}
	}

	/// <summary>
	/// ドーピング能力値の表示
	/// </summary>
	protected void StartUnitDopingValueLabel()
	{
		SwitchViewFinish = false;
		IsDopingView = true;

		// A zero doping value falls back to the plain stat and registers no callback, which ends
		// the alternation.
		if(0 >= DopingValue)
		{
			// ドーピングの値がまだ存在しないのでパラメーターを表示する
			SettingParameterLabel();
		}
		else
		{
			SettingDopingLabel();

			// 表示の切り替え（パラメータの方に戻す方）
			SwitchUnitDataLabel("StartUnitParamterLabel");
		}
	}

	/// <summary>
	/// パラメーターの表示
	/// </summary>
	protected void StartUnitParamterLabel()
	{
		SwitchViewFinish = false;
		IsDopingView = false;
		
		SettingParameterLabel();

		// The fade is set to call the doping view when it finishes, so the two labels alternate
		// for as long as DopingValue is positive.
		if(0 < DopingValue)
		{
			// 表示の切り替え（ドーピングの方に遷移する）
			SwitchUnitDataLabel("StartUnitDopingValueLabel");
		}
	}

	/// <summary>
	/// ユニットのパラメーターラベルの表示を設定する.
	/// </summary>
	protected void SettingParameterLabel()
	{
		// カラーチェンジング
		RefParameterDataLabel.color = ParameterLabelColor;
		RefParameterDataLabel.text = ParameterValue.ToString();
	}

	/// <summary>
	/// ユニットのドーピングラベルの表示を設定する.
	/// </summary>
	protected void SettingDopingLabel()
	{
		// カラーチェンジング
		RefParameterDataLabel.color = DopingLabelColor;
		// The doping text reuses the "Common_Now_Doping" pattern but fills it with the correction
		// value, while the separate doping label shows the doping count.
		RefParameterDataLabel.text = Localization.Get("Common_Now_Doping").Replace("{0}", DopingCorrectionValue.ToString());
	}

	/// <summary>
	/// ユニットのパラメーターラベルの表示を切り替えアニメーションを開始する.
	/// </summary>
	/// <param name="callWhenFinished">Call when finished.</param>
	protected void SwitchUnitDataLabel(string callWhenFinished)
	{
		// 切り替えアニメーションがついていない場合は、アニメーションは行わない
		if(null == ParameterDataLabelTweenAlpha)
		{
			return;
		}
		
		if(!SimultaneousSwitchStart)
		{
			// With SimultaneousSwitchStart set, no finish callback is registered, so the two views
			// do not chain into each other and the switch stops after one fade.
			ParameterDataLabelTweenAlpha.eventReceiver = this.gameObject;
			ParameterDataLabelTweenAlpha.callWhenFinished = callWhenFinished;
		}
	
		// アニメーション再生開始
		ParameterDataLabelTweenAlpha.ResetToBeginning();
		ParameterDataLabelTweenAlpha.enabled = true;
		ParameterDataLabelTweenAlpha.Play(true);
	}

	/// <summary>
	/// ユニットのパラメーター及びドーピングラベル切り替えアニメーションを終了する.
	/// </summary>
	private void FinishUnitDataLabelView()
	{
		// Called by name through the tween's callWhenFinished, so it has no direct callers.
		SwitchViewFinish = true;
	}
}
