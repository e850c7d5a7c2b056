/*
 * Shows a unit's trusty progress toward the next rank. Init reads the selected unit and the rows
 * for its current and next rank, then sets the remaining-points label and the bar's x scale.
 * SetBar also swaps the bar sprite for the unit's rank.
 */
using UnityEngine;
using DRData;

public class DRTrustyGauge : MonoBehaviour
{
	#region SerializeField field

	[SerializeField] private Transform _foregroundBar;
	[SerializeField] private UILabel _label;

	#endregion

	#region private field

	private DRData.DRDataPlayerUnitInstance _unitData;
	
	#endregion
	
	#region public method
	
	public void Init()
	{
		_unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		DRDataTrusty currentTrustyData = DRData.DRDataManager.Instance.TableManager.GetCurrentTrusty(_unitData.Trusty);
		DRDataTrusty nextTrustyData = DRData.DRDataManager.Instance.TableManager.GetNextTrusty(_unitData.Trusty);

		// When the next rank equals the current one there is no higher rank, so the label is
		// blanked and the bar filled.
		if(nextTrustyData.ID == currentTrustyData.ID)
		{
			// 最大値
			SetLabel(-1);
			SetBar(1);
		}
		else
		{
			SetLabel(nextTrustyData.Point - _unitData.Trusty);
			// ゲージの割合の算出
			int nextTrustyDeltaPoint = nextTrustyData.Point - currentTrustyData.Point;
			int deltaPoint = _unitData.Trusty - currentTrustyData.Point;
			
			// The fill is progress within the current rank band: with the current rank at 100, the
			// next at 300 and trusty at 150, the fill is 50 / 200 = 0.25, and the label shows 150
			// remaining.
			SetBar((float)deltaPoint / (float)nextTrustyDeltaPoint);
		}
	}

	#endregion
	
	#region private method
	
	private void SetLabel(int point)
	{
		// -1 is the value Init passes at the top rank.
		if(point == -1)
		{
			_label.text = string.Empty;
		}
		else
		{
			_label.text = "あと " + point.ToString();
		}
	}
	
	private void SetBar(float scale)
	{
		// バーを伸ばす
		var localScale = _foregroundBar.localScale;
		localScale.x = scale;
		_foregroundBar.localScale = localScale;
		
		// 画像の変更
		_foregroundBar.GetComponent<UISprite>().spriteName = GetBarImageName();
	}
	
	private string GetBarImageName()
	{
		return DRData.DRDataManager.Instance.TableManager.GetTrustyRank(_unitData.Trusty).barImageName();
	}
	
	#endregion
}
