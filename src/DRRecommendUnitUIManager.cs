/*
 * Holds one featured unit for a slot in the recommended list. SettingRecommendUnit feeds it to the
 * two observers that draw the slot and keeps it for the detail button. The button opens the
 * pictorial book scene for that unit, and does nothing before a unit has been set.
 */
using DRData;
using UnityEngine;

//ピックアップ召喚の(中央)-推進ユニットの通信・通知を行い、表示を管轄するマネージャークラス
public class DRRecommendUnitUIManager : MonoBehaviour
{
    [SerializeField] DRGachaFeaturedUnitObserver refGachaFeaturedUnitObserver;
    [SerializeField] DRPlayerUnitBaseObserver refPlayerUnitBaseObserver;

    DRDataGachaFeaturedUnit RecommendUnitData;

    public void OnRecommendUnitDetailButton()
    {
        if (RecommendUnitData == null)
            return;

        DRCommonUIUtility.ChangePictorialBookScene("GachaTopScene", RecommendUnitData.Unit);
    }

    public void SettingRecommendUnit(DRDataGachaFeaturedUnit recommendUnit, UICenterOnChild centerOnChild)
    {
        refGachaFeaturedUnitObserver.Content = recommendUnit;
        // The unit observer gets the featured entry's Unit, while the featured-unit observer gets
        // the whole entry.
        refPlayerUnitBaseObserver.Content = recommendUnit.Unit;
        RecommendUnitData = recommendUnit;
    }
}
