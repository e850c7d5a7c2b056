/*
 * Holds the values needed to build a character model. All of them are set once by the constructor
 * and read-only from outside. The two weapon types are the only values that change later: they
 * start as the basic motion and are updated by SetWeaponTypes once a model has been built.
 * ModelName derives the body asset name from ModelBodyID.
 */
using UnityEngine;
using DRData;

/// <summary>
/// キャラクターモデルを組み立てるための情報（クラス・属性・大きさ・モデル・骨格・顔など）。
/// 武器の種類（アニメーション名に使う）はモデルを組み立てた時に決まる。
/// </summary>
public class DRCustomCharacterInfo
{
	/// <summary> 武器を持たないモデルの武器の種類（基本モーション） </summary>
	public const string BasicWeaponType = "bsc";

	public EClass Class { get; private set; }
	public EElement Element { get; private set; }
	public EUnitSize Size { get; private set; }
	public int Rank { get; private set; }
	public int ModelBodyID { get; private set; }
	public int SkeletonID { get; private set; }
	/// <summary> 固有の顔テクスチャの番号（-1なら初期の顔） </summary>
	public int FaceTextureID { get; private set; }
	public int BodyTextureID { get; private set; }
	public int HeadTextureID { get; private set; }
	public bool IsModelCasting { get; private set; }
	public bool IsHumanoid { get; private set; }

	/// <summary> ズドン（ショット）の時の武器の種類 </summary>
	public string ShotWeaponType { get; private set; }
	/// <summary> 攻撃の時の武器の種類 </summary>
	public string AttackWeaponType { get; private set; }

	public DRCustomCharacterInfo(EClass classType, EElement element, EUnitSize size, int rank, int modelBodyID, int skeletonID,
		int faceTextureID, int bodyTextureID, int headTextureID, bool isModelCasting, bool isHumanoid)
	{
		Class = classType;
		Element = element;
		Size = size;
		Rank = rank;
		ModelBodyID = modelBodyID;
		SkeletonID = skeletonID;
		FaceTextureID = faceTextureID;
		BodyTextureID = bodyTextureID;
		HeadTextureID = headTextureID;
		IsModelCasting = isModelCasting;
		IsHumanoid = isHumanoid;
		// Both weapon types default to the basic motion, so names built from them are valid before
		// SetWeaponTypes runs.
		ShotWeaponType = BasicWeaponType;
		AttackWeaponType = BasicWeaponType;
	}

	/// <summary> モデルの名前（chr_本体番号） </summary>
	public string ModelName
	{
		// D4 pads to at least four digits, so 12 gives chr_0012, while 12345 stays chr_12345.
		get { return "chr_" + ModelBodyID.ToString("D4"); }
	}

	/// <summary>
	/// 組み立てたモデルの武器（"wpn_種類" という名前の子）から武器の種類を決める。
	/// 二つあれば一つ目がショット用、二つ目が攻撃用。無ければ基本モーション。
	/// </summary>
	public void SetWeaponTypes(GameObject model)
	{
		// Both types are reset first, so a later call with a model that has no weapons does not
		// keep the previous model's types.
		ShotWeaponType = BasicWeaponType;
		AttackWeaponType = BasicWeaponType;
		if (model == null)
		{
			return;
		}
		int found = 0;
		// Inactive children are included, and so is the model's own transform. Matches are taken
		// in the order GetComponentsInChildren returns them.
		foreach (Transform child in model.GetComponentsInChildren<Transform>(true))
		{
			if (!child.name.StartsWith("wpn_"))
			{
				continue;
			}
			// The four-character prefix is dropped, so a child named wpn_abc gives abc.
			string weapon = child.name.Substring(4);
			// The first match sets both types, so a single weapon serves both shot and attack. A
			// second match overrides only the attack type and ends the loop, and any later matches
			// are ignored.
			if (found == 0)
			{
				ShotWeaponType = weapon;
				AttackWeaponType = weapon;
			}
			else
			{
				AttackWeaponType = weapon;
				break;
			}
			found++;
		}
	}
}
