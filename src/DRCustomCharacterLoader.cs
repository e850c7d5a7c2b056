using System.Text;
using UnityEngine;

/// <summary>
/// キャラクターモデルの組み立て。情報（Load）を受けて、モデルの根を作り本体のプレハブを読み込ませ（ReLoad）、
/// 出来たら同じオブジェクトのコンポーネントに OnGenerateFinished(モデル) を送る。
/// </summary>
public class DRCustomCharacterLoader : MonoBehaviour
{
	/// <summary> 組み立てる情報 </summary>
	public DRCustomCharacterInfo CharacterInfo { get; private set; }
	/// <summary> 組み立てたモデル </summary>
	public GameObject Character { get; private set; }

	/// <summary>
	/// 組み立てる情報を受け取る
	/// </summary>
	public void Load(DRCustomCharacterInfo info)
	{
		CharacterInfo = info;
	}

	/// <summary>
	/// 受け取った情報でモデルを組み立て直す
	/// </summary>
	public void ReLoad()
	{
		if (CharacterInfo == null)
		{
			return;
		}
		if (Character != null)
		{
			Destroy(Character);
			Character = null;
		}

		// モデルの根。本体のプレハブは読み込めたらこの下に入る
		GameObject model = new GameObject(CharacterInfo.ModelName);
		Transform modelTrans = model.transform;
		modelTrans.parent = transform;
		modelTrans.localPosition = Vector3.zero;
		modelTrans.localRotation = Quaternion.identity;
		modelTrans.localScale = Vector3.one;
		model.layer = gameObject.layer;

		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefUnitModelBody,
			new StringBuilder(CharacterInfo.ModelBodyID.ToString("D4")), modelTrans, OnLoadedBody);

		Character = model;
		CharacterInfo.SetWeaponTypes(model);
		SendMessage("OnGenerateFinished", model, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 本体が読み込めたら武器の種類を決め直す
	/// </summary>
	private void OnLoadedBody(GameObject body)
	{
		if (CharacterInfo != null && Character != null)
		{
			CharacterInfo.SetWeaponTypes(Character);
		}
	}
}
