/*
 * Shows a tip image. Initialize pads the id to four digits, so 7 gives
 * texture/tips/tex_tips_0007.bin, and loads it into the texture asynchronously.
 */
using UnityEngine;
using System.Text;

public class DRTipsPopUp : DRPopUpWindowBase
{
	[SerializeField] private UITexture RefTipsTexture;
	
	public void Initialize( int tipsTextureID ){
		StringBuilder path = new StringBuilder();
		path.Append ("texture/tips/tex_tips_");
		path.Append (tipsTextureID.ToString( "D4" ));
		path.Append (".bin");

		//assetBundleからtips画像をテクスチャにセットする
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexPathImageIcon, path.ToString(), RefTipsTexture );
	}
	
	public void OnCloseButtonClick(){
		ClosePopUpWindow();
	}
}
