/*
 * Fills the field with Width × Height square prefabs, positioned from the battle field data and
 * tinted white.
 */
using UnityEngine;
using DRData;

public class DRFieldCreater : MonoBehaviour
{
	public int Width;
	public int Height;

	public GameObject RefFieldSquaresParent;
	public GameObject RefPrefFieldSquare;

	private void OnStartScene()
	{
		// The data array is read as [row, column], so Height and Width must not exceed its two
		// dimensions; squares without a UISprite child keep their prefab colour.
		DRDataBattleField[, ] datas = DRDataManager.Instance.MiscManager.BattleFields;
		for (int h = 0; h < Height; ++h)
		{
			for (int w = 0; w < Width; ++w)
			{
				GameObject go = DRUtility.Instantiate(RefPrefFieldSquare, RefFieldSquaresParent.transform);
				go.transform.localPosition = datas[h, w].Pos;
				UISprite sp = go.GetComponentInChildren<UISprite>();
				if (sp == null) continue;
				sp.color = Color.white;
			}
		}
	}
}
