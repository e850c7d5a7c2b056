/*
 * Manages attack-up icons and rate labels in six slots indexed by player position. Creating an
 * icon replaces any icon already in that slot. Replaced or expired icons start their Out animation
 * and move to EndReinforceAttackIconList, and LateUpdate despawns each one once its animation
 * ends. UpdatePlayerReinforceAttackTime counts down only the active player's slot on the Other
 * DRTime group. When a slot expires, its rate in DRPlayerManager is set to -1. Remaining times,
 * base times and weakness flags can be read out as arrays and restored through Resume.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DRReinforceAttackManager : MonoBehaviour
{
	public static DRReinforceAttackManager Inst { get; private set; } // Instance

	/// <summary>
	/// There are six slots, indexed by player position. An index outside 0 to 5 throws.
	/// </summary>
	private DRReinforceAttackIconCtrl[] PlayerReinforceAttackIcon = new DRReinforceAttackIconCtrl[6];

	/// <summary>
	/// Holds icons whose Out animation is still playing. LateUpdate despawns them once the
	/// animation has finished.
	/// </summary>
	private List<DRReinforceAttackIconCtrl> EndReinforceAttackIconList = new List<DRReinforceAttackIconCtrl>();

	/// <summary>
	/// Horizontal spacing between slots. Example: slot 2 sits at x = -238 + 106 * 2 = -26.
	/// </summary>
	private const float PlayerIconSlideValue = 106.0f;

	/// <summary>
	/// The labels run parallel to the icon slots and show each slot's multiplier.
	/// </summary>
	public UILabel[] RefRateLabel = new UILabel[6];

	private void Awake()
	{
		// The static instance points to the most recently awakened manager.
		Inst = this;
	}

	private void LateUpdate()
	{
		// シールドスキル獲得削除予定削除
		if (EndReinforceAttackIconList.Count > 0) {
			for (int i = 0; i < EndReinforceAttackIconList.Count; ++i) {
				if (false == EndReinforceAttackIconList[i].EndCheck())
					continue;

				// 攻撃力アップの削除処理
				EndReinforceAttackIconList[i].ReinforceAttack.Despawn();
				// i is decremented after RemoveAt so the element that shifts into this index is
				// not skipped.
				EndReinforceAttackIconList.RemoveAt(i--);
			}
		}
	}

	public void CreatePlayerReinforceAttackIcon(DRData.EElement ele, float time, float rate, bool isWeakness, int playerIdx)
	{
		int arrayIndex = playerIdx;

		// The old icon is not despawned here. It starts its Out animation and waits in the end
		// list.
		if (PlayerReinforceAttackIcon[arrayIndex] != null) {
			PlayerReinforceAttackIcon[arrayIndex].Destroy();
			EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[arrayIndex]); // 明示的に消さずに リストに格納

			PlayerReinforceAttackIcon[arrayIndex] = null;
		}

		// 表示の処理------------------------------
		PlayerReinforceAttackIcon[arrayIndex] = new DRReinforceAttackIconCtrl(ele, time, isWeakness);
		PlayerReinforceAttackIcon[arrayIndex].ReinforceAttack.MyTransform.localPosition = new Vector3(-238.0f + PlayerIconSlideValue * playerIdx, -428.0f, -150.0f); // レイヤーがおかしいから、一時的だよ（通常=Zero）
		// Subtracting zero only redraws the fill, which is full because remaining time equals
		// start time.
		SetPlayerMainSprite(arrayIndex, 0.0f); 

		// 数字の処理
		RefRateLabel[arrayIndex].gameObject.SetActive(true);
		// The rate is shown with its default float formatting. Example: 1.5 becomes "x1.5".
		RefRateLabel[arrayIndex].text = "x" + rate.ToString();
		PlayerReinforceAttackIcon[arrayIndex].RefLabel = RefRateLabel[arrayIndex];
	}

	/// <summary>
	/// 選択したキャラが防いでいる場合
	/// </summary>
	public void PlayerUseShield(DRData.EElement ele)
	{
		// Here the slot comes from the element's enum value minus one, not from a player index.
		// Example: value 3 selects slot 2.
		int arrayIndex = (int)ele - 1;
		if (PlayerReinforceAttackIcon[arrayIndex] == null)
			return;

		PlayerReinforceAttackIcon[arrayIndex].ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
	}

	/// <summary>
	/// シールド値の時間スキャン
	/// </summary>
	public void UpdatePlayerReinforceAttackTime()
	{
		// All slots share this frame's delta from the Other time group.
		float subTime = DRTime.deltaTime[(int)DRTime.Group.Other];
		for (int i = 0; i < PlayerReinforceAttackIcon.Length; ++i) {
			if (PlayerReinforceAttackIcon[i] == null)
				continue;

			DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;

			if (playerCtrl == null) {
				continue;
			}

			// Only the slot matching the active player's sort order counts down, so buffs on other
			// players stay paused.
			if (playerCtrl.NowSortOrder != i) {
				continue;
			}

			// シールド値の残存時間が小さくなる。減らした結果、時間がゼロ以下なら削除
			if (PlayerReinforceAttackIcon[i].SubTime(subTime)) {
				EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[i]);
				PlayerReinforceAttackIcon[i] = null;

				// A rate of -1 marks the slot as having no buff.
				DRPlayerManager.Inst.SetReinforceAttackRate(playerCtrl.NowSortOrder, -1f);
			}
		}
	}

	/// <summary>
	/// スキルシールド効果終了処理
	/// </summary>
	public void CancelTargetPlayerReinforceAttack(int index)
	{
		if (PlayerReinforceAttackIcon[index] != null) {
			PlayerReinforceAttackIcon[index].Destroy();
			EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[index]); // 明示的に消さずに リストに格納

			PlayerReinforceAttackIcon[index] = null;
		}

		// The rate is cleared even when the slot holds no icon.
		DRPlayerManager.Inst.SetReinforceAttackRate(index, -1f);

		// 数字を消す
		RefRateLabel[index].text = string.Empty;
		RefRateLabel[index].gameObject.SetActive(false);
	}

	/// <summary>
	/// 特定の攻撃力アップ増幅処理
	/// </summary>
	public void AmplifyTargetPlayerReinforceAttackRatio(int index, float amplificationRatio)
	{
		float nowRatio = DRPlayerManager.Inst.GetReinforceAttackRate(index);
		// A stored rate of zero or less means no active buff, so there is nothing to amplify.
		if (nowRatio <= 0)
			return;

		// 今何倍かを計算 増幅する場合はプラス 相殺する場合は減らす
		float ratio = 1.0f + ((nowRatio - 1.0f) * amplificationRatio);

		//小数点以下二桁で処理する
		ratio = CeilDecimalPlace(ratio, 2.0f);

		// Cacheに
		DRPlayerManager.Inst.SetReinforceAttackRate(index, ratio);

		// 表示数字
		PlayerReinforceAttackIcon[index].RefLabel.text = "x" + ratio.ToString();
	}
    
	/// <summary>
	/// 全ての見えているシールドスキルを削除
	/// </summary>
	public void AllReset()
	{
		// 消し忘れてるシールドスキルを削除
		for (int i = 0; i < PlayerReinforceAttackIcon.Length; i++) {
			if (PlayerReinforceAttackIcon[i] == null)
				continue;

			// 攻撃上昇の削除処理
			PlayerReinforceAttackIcon[i].ReinforceAttack.Despawn();

			PlayerReinforceAttackIcon[i] = null;
		}

		// Icons still waiting in the end list are also despawned immediately, skipping the
		// EndCheck wait.
		for (int i = 0; i < EndReinforceAttackIconList.Count; i++) {
			// 消し忘れてるシールドスキルを削除 前のエリアを出る際の残り ↑の処理で除かれないところ

			// 攻撃上昇の削除処理
			EndReinforceAttackIconList[i].ReinforceAttack.Despawn();

			EndReinforceAttackIconList[i] = null;
		}

		for (int i = 0; i < PlayerReinforceAttackIcon.Length; ++i) {
			// Every slot's rate and label is reset, whether or not it held an icon.
			DRPlayerManager.Inst.SetReinforceAttackRate(i, -1.0f);

			// 数字を消す
			RefRateLabel[i].text = string.Empty;
			RefRateLabel[i].gameObject.SetActive(false);
		}

		EndReinforceAttackIconList.Clear();
	}

	/// <summary>
	/// ゲーム終了時
	/// </summary>
	public void OnFinishScene()
	{
		AllReset();
	}

	public void Resume(DRData.EElement ele, int index, float upValue, float baseTime, bool isWeakness, float remainTime)
	{
		// The icon is recreated at full base time, and its remaining time is overwritten on the
		// next line.
		CreatePlayerReinforceAttackIcon(ele, baseTime, upValue, isWeakness, index);

		PlayerReinforceAttackIcon[index].ResumeRemainTime(remainTime);

		// CreatePlayerReinforceAttackIcon does not store a rate, so the restored rate is written
		// here.
		DRPlayerManager.Inst.SetReinforceAttackRate(index, upValue);
	}

	/// <summary>
	/// シールド値の残り時間
	/// </summary>
	public float[] GetRemainTime()
	{
		// The values follow slot order, with -1 for empty slots. Resume expects the same per-slot
		// values back.
		return new float[]
		{
			PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].RemainShieldTime : -1f,
			PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].RemainShieldTime : -1f,
			PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].RemainShieldTime : -1f,
			PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].RemainShieldTime : -1f,
			PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].RemainShieldTime : -1f,
			PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].RemainShieldTime : -1f,
		};
	}

	/// <summary>
	/// シールド時間
	/// </summary>
	public float[] GetBaseTime()
	{
		return new float[]
		{
			PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].StartShieldTime : -1f,
			PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].StartShieldTime : -1f,
			PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].StartShieldTime : -1f,
			PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].StartShieldTime : -1f,
			PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].StartShieldTime : -1f,
			PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].StartShieldTime : -1f,
		};
	}

	/// <summary>
	/// 弱点かどうか
	/// </summary>
	public bool[] GetWeakness()
	{
		return new bool[]
		{
			PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].IsWeakness : false,
			PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].IsWeakness : false,
			PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].IsWeakness : false,
			PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].IsWeakness : false,
			PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].IsWeakness : false,
			PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].IsWeakness : false,
		};
	}

	//小数点以下切り上げ処理
	private float CeilDecimalPlace(float targetDecimal, float place)
	{
		float decimalPoint = 0.0f;
		float tenRadix = Mathf.Pow(10.0f, place);

		// Positive values use Ceiling and all others use Floor, so rounding always moves away from
		// zero. Example with place 2: -1.231 becomes -123.1, which floors to -124 and gives -1.24.
		if (targetDecimal > 0.0f) {
			// The scaled value is converted to decimal before Ceiling and the division, so both
			// steps use decimal arithmetic.
			decimalPoint = (float)(Math.Ceiling((decimal)(targetDecimal * tenRadix)) / (decimal)tenRadix);
		} else {
			decimalPoint = (float)(Math.Floor((decimal)(targetDecimal * tenRadix)) / (decimal)tenRadix);
		}

		return decimalPoint;
	}

	private void SetPlayerMainSprite(int id, float subTime)
	{
		// An empty slot is ignored.
		if (PlayerReinforceAttackIcon[id] == null)
			return;

		PlayerReinforceAttackIcon[id].SubTime(subTime);
	}

	/// <summary>
	/// Pairs a pooled shield icon with the buff's element, weakness flag and start and remaining
	/// times.
	/// </summary>
	private class DRReinforceAttackIconCtrl
	{
		public DRRecycleShieldIcon ReinforceAttack { get; private set; } // シールドアイコン
		public float StartShieldTime { get; private set; } // シールドタイム
		public bool IsWeakness { get; private set; } // ダメージ軽減するシールドがどうか
		public DRData.EElement Attribute { get; private set; } // 属性
		public float RemainShieldTime { get; private set; } // 残存時間
		/// <summary>
		/// This is true only below zero, while SubTime treats a remaining time of exactly zero as
		/// already ended.
		/// </summary>
		public bool IsShieldTimeUp { get { return RemainShieldTime < 0.0f; } } // 取得している攻撃バフの時間が尽きたかどうか
		public UILabel RefLabel					{ get; set; }    //参照する数字ラベル

		public DRReinforceAttackIconCtrl(DRData.EElement ele, float time, bool isWeakness)
		{
			Attribute = ele;

			StartShieldTime = RemainShieldTime = time;

			IsWeakness = isWeakness;

			ReinforceAttack = DRObjectRecycleManager.Inst.GetShieldIconObject();

			ReinforceAttack.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
			ReinforceAttack.Anim.IsNextUpdate = true; // 次のUpdateの時に再生

			ReinforceAttack.Anim.IsInPositionEnable = false;

			ReinforceAttack.MainSprite.fillAmount = 1.0f;
			ReinforceAttack.Start();

			// The sprite depends on the weakness flag.
			ReinforceAttack.SetSpriteName(isWeakness ? "Battle_Icon_AttackUp_Enhance" : "Battle_Icon_AttackUp");
		}

		public void SetIconPosition(Vector3 pos)
		{
			if (ReinforceAttack == null) {
				return;
			}

			ReinforceAttack.MyTransform.localPosition = pos;
		}

		public void Destroy()
		{
            // The label is assigned after construction, so a Destroy call before that assignment
            // leaves the label untouched.
            if (RefLabel)
			{
				RefLabel.text = string.Empty;
				RefLabel.gameObject.SetActive(false);
			}
			// Only the Out animation starts here. The manager despawns the icon after EndCheck
			// reports that the animation has ended.
			ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
		}

		public bool EndCheck()
		{
			// The main sprite's alpha is copied onto the sub sprite on every check, so the sub
			// sprite fades along with the Out animation.
			Color setColor = ReinforceAttack.SubSprite.color;
			setColor.a = ReinforceAttack.MainSprite.color.a;
			ReinforceAttack.SubSprite.color = setColor;
			return ReinforceAttack.Anim.IsEnd;
		}

		public void SetLayer(UIPanel outPanel, UIPanel inPanel)
		{
			return;
		}

		public virtual bool SubTime(float sub)
		{
			if (ReinforceAttack == null) {
				return false;
			}

			// Example: start 10, remaining 4 and sub 1 give remaining 3 and a fill of 0.3.
			RemainShieldTime -= sub;

			// The fill is clamped at 0 once time runs out.
			float remainRate = RemainShieldTime > 0.0f ? (RemainShieldTime / StartShieldTime) : 0.0f; ;

			ReinforceAttack.MainSprite.fillAmount = remainRate;

			bool isEndShieldTime = RemainShieldTime <= 0.0f;

			if (isEndShieldTime) {
				Destroy();
			}

			return isEndShieldTime;
		}

		public void ResumeRemainTime(float remainTime)
		{

			// After setting the restored time, SubTime(0) redraws the fill. A remaining time of
			// zero or less starts the Out animation immediately.
			RemainShieldTime = remainTime;

			SubTime(0.0f);
		}

		public void UseShield()
		{
			if (ReinforceAttack == null)
				return;

			// The effect animation plays only while buff time remains.
			if (RemainShieldTime <= 0)
				return;

			ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
		}
	}
}
