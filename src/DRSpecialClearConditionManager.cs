/*
 * Plain class, not a component. At battle start, SetSpecialClearCondition resets every flag to
 * true, copies the current quest's condition list, and applies saved flags once if a resume is
 * pending. The event methods can only clear flags. At the end, GetSucceedSpecialClearConditionIDs
 * tests each condition against the flags plus the money and continue count from DRPlayerManager.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// クエストの特殊クリア条件（スキル不使用・ノーダメージ・デッドライン不到達・コンティニューなし・
/// アイテム不使用・ゴールド不取得）をバトル中に追い、達成したものを返す。
/// 各フラグは「まだ条件を守れているか」を表す。
/// </summary>
public class DRSpecialClearConditionManager
{
	public bool IsNoSkill { get; private set; }
	public bool IsNoDamage { get; private set; }
	public bool IsNoDeadline { get; private set; }
	/// <summary>
	/// No method here sets this to false; it changes only through Reset or resume data, and
	/// IsSucceed also checks the continue count.
	/// </summary>
	public bool IsNoContinue { get; private set; }
	public bool IsNoBattleItem { get; private set; }

	/// <summary> 今のクエストの特殊クリア条件 </summary>
	public List<DRDataQuestClearConditionReward> ConditionRewardList { get; private set; }

	public DRSpecialClearConditionManager()
	{
		ConditionRewardList = new List<DRDataQuestClearConditionReward>();
		Reset();
	}

	private void Reset()
	{
		IsNoSkill = true;
		IsNoDamage = true;
		IsNoDeadline = true;
		IsNoContinue = true;
		IsNoBattleItem = true;
	}

	/// <summary>
	/// バトル開始時：今のクエストの条件を読み、中断復帰なら守れている状態を戻す
	/// </summary>
	public void SetSpecialClearCondition()
	{
		Reset();
		// The list is replaced rather than cleared, so a list taken earlier from
		// ConditionRewardList keeps its old contents.
		ConditionRewardList = new List<DRDataQuestClearConditionReward>();
		DRDataQuestChain quest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		if (quest != null && quest.Quest != null && quest.Quest.SpecialClearConditionRewardList != null)
		{
			ConditionRewardList.AddRange(quest.Quest.SpecialClearConditionRewardList);
		}

		if (DRBattleResumeManager.IsResumeSpecialClearCondition && DRBattleResumeManager.SpecialClearData != null)
		{
			DRBattleResumeManager.SpecialClearResumeData data = DRBattleResumeManager.SpecialClearData;
			IsNoSkill = data.IsNoSkill;
			IsNoDamage = data.IsNoDamage;
			IsNoDeadline = data.IsNoDeadline;
			IsNoContinue = data.IsNoContinue;
			IsNoBattleItem = data.IsNoBattleItem;
			// Cleared here, so the saved flags are applied at most once per resume.
			DRBattleResumeManager.IsResumeSpecialClearCondition = false;
		}
	}

	/// <summary> スキルを使った </summary>
	public void Skill()
	{
		IsNoSkill = false;
	}

	/// <summary> ダメージを受けた </summary>
	public void Damage()
	{
		IsNoDamage = false;
	}

	/// <summary> バトルアイテムを使った </summary>
	public void BattleItem()
	{
		IsNoBattleItem = false;
	}

	/// <summary> デッドラインに到達された </summary>
	public void Deadline()
	{
		IsNoDeadline = false;
	}

	/// <summary>
	/// その条件を今のバトルで守れているか
	/// </summary>
	public bool IsSucceed(DRDataQuestClearCondition condition, int gold, int continueCount)
	{
		if (condition == null)
		{
			return false;
		}
		// Each clause passes when the condition does not require that rule, and a null condition
		// fails. For example, NoDamage plus NoGold with IsNoDamage true but gold 50 fails on the
		// gold clause.
		return (!condition.NoSkills || IsNoSkill)
			&& (!condition.NoDamage || IsNoDamage)
			&& (!condition.NoDeadline || IsNoDeadline)
			&& (!condition.NoContinue || (IsNoContinue && continueCount <= 0))
			&& (!condition.NoBattleItem || IsNoBattleItem)
			&& (!condition.NoGold || gold <= 0);
	}

	/// <summary>
	/// 達成した特殊クリア条件（報酬条件）のID
	/// </summary>
	public long[] GetSucceedSpecialClearConditionIDs()
	{
		List<long> ids = new List<long>();
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		// Without a DRPlayerManager, gold and continue count are taken as 0, so the gold test
		// passes and the continue test depends only on the IsNoContinue flag.
		int gold = playerMng != null ? playerMng.RefMoney : 0;
		int continueCount = playerMng != null ? playerMng.GetContinueCount : 0;
		foreach (DRDataQuestClearConditionReward reward in ConditionRewardList)
		{
			if (IsSucceed(reward.Condition, gold, continueCount))
			{
				ids.Add(reward.ID);
			}
		}
		return ids.ToArray();
	}
}
