/*
 * Finds the daily mission with a fixed ID in the economy data and reports its current, target and
 * remaining quest counts.
 */
using System.Collections.Generic;
using DRData;

public static class DRMissionStatusChecker
{
    private static readonly int MISSION_CLEAR_5_QUESTS = 116;

    public static int GetRemainingDailyMissionQuestCount()
    {
        DRDataMissionStatus mission = GetDailyQuestMissionStatus();
        // Remaining is target minus current, for example 5 - 3 = 2, and it is 0 when the mission
        // is missing.
        return mission == null ? 0 : mission.Mission.TargetCount - mission.CurrentCount;
    }

    public static int GetDailyMissionQuestCurrentCount()
    {
        DRDataMissionStatus _mission = GetDailyQuestMissionStatus();
        int _count = _mission == null ? 0 : _mission.CurrentCount;

        return _count;
    }

    /// <summary>
    /// Zero means not yet cached. Once a nonzero target is read, it is kept for the life of the
    /// process; a missing mission leaves it at 0 and the lookup runs again on the next call.
    /// </summary>
    private static int _targetCount = 0;
    public static int GetDailyMissionQuestTargetCount()
    {
        if (_targetCount == 0)
        {
            DRDataMissionStatus _mission = GetDailyQuestMissionStatus();
            if (_mission != null)
            {
                _targetCount = _mission.Mission.TargetCount;
            }
        }

        return _targetCount;
    }

    /// <summary>
    /// 毎日続けるの進行状況が確認できるかどうか
    /// </summary>
    public static bool IsQuestMissionStatusAvailable()
    {
        DRDataMissionStatus dailyMissionStatus = GetDailyQuestMissionStatus();
        int remainingCount = GetRemainingDailyMissionQuestCount();
        // True only when the mission exists and at least one more quest is still needed.
        return (dailyMissionStatus != null) && (remainingCount > 0);
    }

    private static DRDataMissionStatus GetDailyQuestMissionStatus()
    {
        List<DRDataMissionStatus> missionStatus = DRDataManager.Instance.EconomyManager.GetMissionStatuses();

        DRDataMissionStatus dailyMissionStatus = null;
        foreach (DRDataMissionStatus ms in missionStatus)
        {
            // The first status with the matching ID is used.
            if (ms.Mission.ID == MISSION_CLEAR_5_QUESTS)
            {
                dailyMissionStatus = ms;
                break;
            }
        }

        return dailyMissionStatus;
    }
}
