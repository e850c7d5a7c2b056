/*
 * Shows a count over a maximum. Init must run first to set Max and the "/max" text. SetCount then
 * colours the count red with a white outline above Max, and white with a black outline at or below
 * it.
 */
using UnityEngine;

//プレゼントBOXリスト数管理
public class DRPresentBoxListItemCount : MonoBehaviour{
	[SerializeField] private UILabel		RefCountLabel	= null;		//現在数
	[SerializeField] private UILabel		RefMaxLabel		= null;		//最大量

	private int Max = 0;

	//初期化
	public void Init( int max ){
		Max = max;
		RefMaxLabel.text = "/" + Max.ToString();
	}
	
	//カウント設定
	public void SetCount( int count ){
		RefCountLabel.text = count.ToString();
		ChangeColor( count );
	}

	private void ChangeColor( int count ){
		if( count > Max ){
			RefCountLabel.color = Color.red;	//現在値のみ赤に
			RefCountLabel.effectColor = Color.white;
		} else {
			RefCountLabel.color = Color.white;
			RefCountLabel.effectColor = Color.black;
		}
	}
}
