/*
 * Card for one starter party. InitializeUnitData records the party type, looks up the group in the
 * unit manager and fills in the leader's name, element, class icon and class name, full art and
 * the member faces. The leader texture is sized 128 by 128 while loading, and RefreshLeader,
 * passed as the load callback, sets it to 512 by 512. When the manager is missing or the group
 * lookup returns null, no visuals are changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public class DRUserCharacterSelectUnitData : MonoBehaviour
{
	public UITexture RefUnitLeaderTexture;
	public UILabel RefUnitLeaderLabel;
	public UISprite RefUnitLeaderAttribute;
	public UISprite RefUnitLeaderClass;
	public UILabel RefUnitLeaderClassName;
	public List<UITexture> RefPartyMemberTextures;
	public DRData.DRDataInitialUnitGroup UnitGroupData;			//!< 編成データ

	private DRData.EInitialUnitsType UnitsType;

	public DRData.EInitialUnitsType UnitType { get { return UnitsType; } }

	public void InitializeUnitData(DRData.EInitialUnitsType Type)
	{
		UnitsType = Type;

		// 初期パーティのデータを取得
		DRData.DRDataUnitManager UnitManager = DRData.DRDataManager.Instance.UnitManager;
		if (UnitManager != null)
		{
			UnitGroupData = UnitManager.GetInitialUnitGroupDict(UnitsType);
			if (UnitGroupData != null)
			{
				RefUnitLeaderLabel.text = UnitGroupData.LeaderUnit.Name;
				RefUnitLeaderAttribute.spriteName = DRCommonUIUtility.GetElementSpriteName(UnitGroupData.LeaderUnit.Element);
				DRCommonUIUtility.SetUnitClassIcon(UnitGroupData.LeaderUnit.Class, RefUnitLeaderClass);
				DRCommonUIUtility.SetUnitClassName(UnitGroupData.LeaderUnit.Class, RefUnitLeaderClassName);
				RefUnitLeaderTexture.SetDimensions(128, 128);
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFull, UnitGroupData.LeaderUnit, RefUnitLeaderTexture, this.RefreshLeader);

				// Member texture i shows UnitList[i + 1], skipping index 0; e.g. three textures
				// read entries 1 to 3, so UnitList needs one more entry than there are textures.
				for (int i = 0; i < RefPartyMemberTextures.Count; ++i)
				{
					if (i < RefPartyMemberTextures.Count - 1)
					{
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitGroupData.UnitList[i + 1], RefPartyMemberTextures[i]);
					}
					else
					{
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitGroupData.UnitList[i + 1], RefPartyMemberTextures[i]);
					}
				}
			}
		}
	}

	//!< リーダーのリロード
	/// <summary>
	/// Textureをサイズを512基準に戻します
	/// </summary>
	protected void RefreshLeader()
	{
		RefUnitLeaderTexture.SetDimensions(512, 512);
	}
}
