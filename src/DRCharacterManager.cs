using UnityEngine;

/// <summary>
/// キャラクター（プレイヤー側・敵側）をまとめて管理するマネージャーの基底
/// </summary>
public class DRCharacterManager : MonoBehaviour
{
	/// <summary> 自身のTransform </summary>
	public Transform MyTransform { get; protected set; }

	/// <summary> バトルのコントローラー群の親オブジェクト </summary>
	public GameObject CtrlsObj { get; protected set; }

	/// <summary>
	/// シーン開始の通知
	/// </summary>
	protected virtual void OnStartScene()
	{
		MyTransform = transform;
		CtrlsObj = MyTransform.parent != null ? MyTransform.parent.gameObject : gameObject;
	}

	protected virtual void Update()
	{
	}
}
