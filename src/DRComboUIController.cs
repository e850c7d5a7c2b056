/*
 * Controls the combo HUD. It shows or hides the counter, clamps the count and passes it to
 * DRComboCounter, spawns a pooled charge effect, and restarts tween sets; it also drives the gauge
 * tiling, the combo-shot label and the glow. Initialize caches this transform, and PlaySetCouter
 * only positions the effect through that cache outside shot-viewer mode, so Initialize should run
 * first.
 */
using UnityEngine;
using DRData;

public class DRComboUIController : MonoBehaviour
{
	public GameObject RefBokkoCounterObj;
	public GameObject RefBokkomboLabelObj;
	public UISprite RefBokkomboSprite;
	public DRComboCounter RefComboCounter;
	public UITweener[] RefSetCounterTweens;
	public UITweener[] RefBokkomboTweens;
	public DRComboUVComponent RefComboUVComp;
	public GameObject RefComboGlow;
	public Transform RefSetCounterParent;


	private Transform _setCouterEffect;
	private Transform _setMaxCouterEffect;
	private Transform _myTransform;

	public void Initialize()
	{
		RefBokkoCounterObj.SetActive(false);
		RefBokkomboLabelObj.SetActive(false);
		RefComboGlow.SetActive(false);
		_myTransform = transform;
	}

	/// <summary>
	/// ボッコェールのタウィーン終了時に呼ばれる
	/// </summary>
	public void OnFinishedBokkomboLabelFade()
	{
		RefBokkomboLabelObj.SetActive(false);
	}

	/// <summary>
	/// Link入力時にゲージを徐々に減らす
	/// </summary>
	public void SetComboGauge(float v)
	{
		// A gauge value of zero or less hides the whole counter object instead of updating the
		// tiling; positive values become the second tiling component.
		if (v <= 0.0f)
		{
			RefBokkoCounterObj.SetActive(false);
			return;
		}
		
		RefComboUVComp.SettingTiling(1.0f, v);
	}

	/// <summary>
	/// ボッコカウンターをセットして開始
	/// </summary>
	public void StartSetCounter(int setCounter)
	{
		if (0 == setCounter)
		{//countが0なら無条件で消す
			RefBokkoCounterObj.SetActive(false);
			return;
		}
		else
		{
			// Counts at or above the display maximum are shown as one less than
			// DRConstant.ComboDisplayMaxCount.
			setCounter = (DRConstant.ComboDisplayMaxCount <= setCounter) ? DRConstant.ComboDisplayMaxCount - 1 : setCounter;
			
			if (false == RefBokkoCounterObj.activeSelf)
			{
				RefBokkoCounterObj.SetActive(true);
			}
			RefComboCounter.SetComboCounter(setCounter);

			// The switch tests the clamped value, so multiples of 20 trigger the max effect only
			// when the clamp lets them through.
			switch (setCounter)
			{
				case 20:
				case 40:
				case 60:
				case 80:
				case 100:
					PlaySetCouter(true);
					break;
				default:
					PlaySetCouter(false);
					break;
			}
			
			PlayTweens(RefSetCounterTweens);
		}
	}

	/// <summary>
	/// Bokkomboの演出開始
	/// </summary>
	public void StartBokkombo(EComboShotType type)
	{
		RefBokkomboLabelObj.SetActive(true);
		// The sprite name is built from the enum's integer value appended to the shared number
		// prefix.
		RefBokkomboSprite.spriteName = "Battle_BokkoNum" + ((int)type).ToString();

		PlayTweens(RefBokkomboTweens);
	}

	/// <summary>
	/// 次のリンクでボッコ可能かどうか
	/// </summary>
	public void SetComboGlow(bool isActive)
	{
		RefComboGlow.SetActive(isActive);
	}

	private void PlayTweens(UITweener[] tweens)
	{
		// Each tween is enabled and reset before Play, so a tween already running restarts from
		// its first frame.
		foreach (var curr in tweens)
		{
			curr.enabled = true;
			curr.ResetToBeginning();
			curr.Play(true);
		}
	}







	private void PlaySetCouter(bool maxEffect)
	{
		// The effect comes from the recycle manager's pool. In shot-viewer mode it is placed at
		// the dummy object; otherwise it is placed here only once Initialize has cached
		// _myTransform. Scale is then forced to 1 whichever branch ran.
		var effect = DRObjectRecycleManager.Inst.GetComboShotEffect(	(maxEffect ? DRObjectRecycleManager.ComboShotEffectID.ChargeMaxEffect : DRObjectRecycleManager.ComboShotEffectID.ChargeEffect));
        if (DRBattleUtility.IsShotViewerMode) {
            effect.Setup(DRTime.Group.PlayerUnit, RefSetCounterParent, DRBattleUtility.Inst.DummyObj.transform.position, DRBattleUtility.Inst.DummyObj.transform.rotation);
        }
        else if (_myTransform != null) {
            effect.Setup(DRTime.Group.PlayerUnit,		RefSetCounterParent, _myTransform.position, _myTransform.rotation);
        }
        effect.MyTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		effect.Play(false);
	}
}
