/*
 * Builds a character model under this object: Load stores the info, and ReLoad destroys the
 * current model and asks the asset bundle loader for the body prefab named by the model body ID.
 * OnLoadedBody then adopts the loaded body as the model. Load must be called before ReLoad, or
 * ReLoad does nothing.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// キャラクターモデルの組み立て。情報（Load）を受けて本体のプレハブを読み込ませ（ReLoad）、
/// 読み込めたらそれをモデルにして、同じオブジェクトのコンポーネントに OnGenerateFinished(モデル) を送る。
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
		// The old model is destroyed before the new load starts, so the reload replaces the model
		// rather than adding a second one.
		if (Character != null)
		{
			Destroy(Character);
			Character = null;
		}

		// 本体のプレハブを読み込む。読み込めたらそれがモデルになる（OnLoadedBody）
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefUnitModelBody,
			new StringBuilder(CharacterInfo.ModelBodyID.ToString("D4")), transform, OnLoadedBody);
	}

	/// <summary>
	/// 本体が読み込めたら、読み込み用の親から出してモデルにし、武器の種類を決めて知らせる
	/// </summary>
	private void OnLoadedBody(GameObject body)
	{
		// A failed load gives a null body, which leaves Character null and sends no notification.
		if (CharacterInfo == null || body == null)
		{
			return;
		}
		// The body arrives under a parent holder. It is moved under this transform with its local
		// transform reset, and the empty holder is then destroyed.
		GameObject holder = body.transform.parent.gameObject;
		Transform modelTrans = body.transform;
		modelTrans.parent = transform;
		modelTrans.localPosition = Vector3.zero;
		modelTrans.localRotation = Quaternion.identity;
		modelTrans.localScale = Vector3.one;
		body.name = CharacterInfo.ModelName;
		body.layer = gameObject.layer;
		Destroy(holder);

		Character = body;
		// Weapon types are set before the message is sent, so receivers of OnGenerateFinished get
		// info that already has them.
		CharacterInfo.SetWeaponTypes(body);
		SendMessage("OnGenerateFinished", body, SendMessageOptions.DontRequireReceiver);
	}
}
