using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルに登場するキャラクター（プレイヤーユニット・敵）のコントローラーの基底。
/// コマンドスタック、モデル、アニメーション、描画色を管理する。
/// </summary>
public class DRCharacterCtrlBase : MonoBehaviour
{
	#region プロパティ
	/// <summary> 自身のTransform </summary>
	public Transform MyTransform { get; protected set; }
	/// <summary> コントローラー群の親オブジェクト </summary>
	public GameObject CtrlsObj { get; protected set; }
	/// <summary> モデルのTransform </summary>
	public Transform ModelTrans { get; protected set; }
	/// <summary> キャラクターマネージャー </summary>
	public DRCharacterManager Manager { get; set; }

	/// <summary> コマンドリスト </summary>
	protected Stack<DRCharacterCmdBase> CmdList = new Stack<DRCharacterCmdBase>();
	/// <summary> コマンドリスト </summary>
	public Stack<DRCharacterCmdBase> RefCmdList
	{
		get { return CmdList; }
	}

	/// <summary> 最後に積んだコマンドを得る </summary>
	public DRCharacterCmdBase NowCmd
	{
		get
		{
			if (CmdList != null && 0 < CmdList.Count)
			{
				return CmdList.Peek();
			}
			return null;
		}
	}

	/// <summary> キャラクターのアニメーションの管理 </summary>
	public DRCharacterAnimationCtrl AnimCtrl { get; protected set; }
	/// <summary> 表情アニメーションの管理 </summary>
	public DRFacialAnimationCtrl FacialAnimCtrl { get; protected set; }

	/// <summary> ズドンのタイミングでの武器タイプ </summary>
	public string ShotWeaponType { get; protected set; }
	/// <summary> 攻撃のタイミングでの武器タイプ </summary>
	public string AttackWeaponType { get; protected set; }

	/// <summary> 当たり判定の半径 </summary>
	public float SphereRadius { get; protected set; }

	/// <summary> 描画変更用 </summary>
	public List<Renderer> RefRenderers { get; protected set; }
	/// <summary> モデルが使う共有マテリアル </summary>
	protected List<Material> CachedSharedMaterials = new List<Material>();
	#endregion

	/// <summary>
	/// プレイヤーかどうか
	/// </summary>
	public virtual bool IsPlayer()
	{
		return false;
	}

	/// <summary>
	/// シーン開始の通知
	/// </summary>
	protected virtual void OnStartScene()
	{
		MyTransform = transform;
		if (CmdList == null)
		{
			CmdList = new Stack<DRCharacterCmdBase>();
		}
	}

	/// <summary>
	/// シーン終了の通知
	/// </summary>
	protected virtual void OnFinishScene()
	{
	}

	protected virtual void Update()
	{
		if (AnimCtrl != null)
		{
			AnimCtrl.Update();
		}
		if (FacialAnimCtrl != null)
		{
			FacialAnimCtrl.Update();
		}
	}

	/// <summary>
	/// 現在のコマンドを終了してスタックから降ろす
	/// </summary>
	public void PopCmd()
	{
		if (CmdList == null || CmdList.Count <= 0)
		{
			return;
		}
		DRCharacterCmdBase cmd = CmdList.Pop();
		if (cmd != null)
		{
			cmd.OnFinishCmd();
		}
	}

	/// <summary>
	/// モデルのレンダラーとマテリアルを集めて初期色にする
	/// </summary>
	protected virtual void InitRenderer(GameObject refModelObj)
	{
		RefRenderers = new List<Renderer>();
		CachedSharedMaterials.Clear();
		if (refModelObj == null)
		{
			return;
		}
		foreach (Renderer renderer in refModelObj.GetComponentsInChildren<Renderer>())
		{
			RefRenderers.Add(renderer);
			CachedSharedMaterials.AddRange(renderer.sharedMaterials);
		}
		ResetMeshRenderVertexColor();
	}

	/// <summary>
	/// モデルの全マテリアルのシェーダーを差し替える
	/// </summary>
	protected void SetShader(string shaderName)
	{
		Shader shader = Shader.Find(shaderName);
		foreach (Material m in CachedSharedMaterials)
		{
			m.shader = shader;
		}
	}

	/// <summary>
	/// 頂点色を変える
	/// </summary>
	protected void SetMeshRenderVertexColor(Color setColor)
	{
		foreach (Material m in CachedSharedMaterials)
		{
			m.SetColor("_Color", setColor);
		}
	}

	/// <summary>
	/// 頂点色をデフォルトに戻す
	/// </summary>
	protected void ResetMeshRenderVertexColor()
	{
		SetMeshRenderVertexColor(DRConstant.CharacterDefaultColor);
	}
}
