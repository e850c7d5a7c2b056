/*
 * Singleton that creates a skill-name label on the 2D middle layer for a player skill and sets its
 * text.
 */
using UnityEngine;

public class DRSkillMessageManager : MonoBehaviour
{
	//********************************************
	// インスペクタ
	//********************************************
	[SerializeField] private GameObject RefNameLabel;

	//============================================
	// 公開パラメータ
	//============================================
	public static DRSkillMessageManager Inst { get; protected set; }

	//------------------------------------------------------------------------------------------------
	private void Awake()
	{
		// Inst is valid only between Awake and OnDestroy; callers reach the manager through it.
		Inst = this;
	}

	//------------------------------------------------------------------------------------------------
	private void Start()
	{
		
	}

	//------------------------------------------------------------------------------------------------
	private void Update()
	{
		
	}

	//------------------------------------------------------------------------------------------------
	// 終了処理　
	//------------------------------------------------------------------------------------------------
	private void OnDestroy()
	{
		Inst = null;
	}

	/// <summary>
	/// Each call instantiates a new label from RefNameLabel under RefTemp2DMiddleObj.
	/// </summary>
	public void ShowPlayerSkillMessage( string message, Vector3 playerPosition )
	{
		// 企画側の指定パラメータにより演出先の座標を決定
		var parentTrans = DRBattleUtility.Inst.RefSkillStartPopParentObj.transform;
		Vector3 skillStartPopParentPos = parentTrans.position;

		// ポップ生成
		GameObject nameLabelObj = DRUtility.Instantiate(RefNameLabel, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
		nameLabelObj.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, skillStartPopParentPos);

		// POP UPをプレイヤー頭上へ
		// プレイヤー頭上の処理は、3Dの座標から2Dの座標に変換して、ポップを移動
		Transform currentTrans = nameLabelObj.transform;
		currentTrans.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, playerPosition);
		// The label's height comes from DREnemySkillNameLabelManager, with x and z set to 0.
		currentTrans.localPosition = new Vector3(0, DREnemySkillNameLabelManager.Inst.GetLabelPosY(nameLabelObj, false, false), 0);

		DRPlayerSkillNameLabelComponent nameLabelComponent = nameLabelObj.GetComponent<DRPlayerSkillNameLabelComponent>();
		// The text is written through the label's DRPlayerSkillNameLabelComponent, which the
		// prefab must carry.
		nameLabelComponent.RefSkillNameLabel.text = message;
	}
}
