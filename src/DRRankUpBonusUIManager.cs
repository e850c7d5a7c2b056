/*
 * Shows either the rank-up bonus panel or the rank cap panel at scene start and slides the shown
 * one in. If the level table has an entry for the player's level plus one, the bonus panel is
 * shown; otherwise the cap panel is shown. For example, at level 50 with no level 51 entry, the
 * cap panel appears. Only the visible panel is registered with the slide-fade mover, between its
 * inspector-set FromPos and ToPos.
 */
using UnityEngine;

public class DRRankUpBonusUIManager : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    /// <remarks>
    /// ランク上げ報酬
    /// </remarks>
    [System.Serializable]
    public class RankUIData
    {
        public GameObject RankUIObj;

        public Vector3 FromPos = Vector3.zero;

        public Vector3 ToPos = Vector3.zero;
    }

    public RankUIData RankUpBonusData;

    public RankUIData RankCapData;

    public DRUIMoveSceneStart SlideFadeUIData;
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    private void Update()
    {
    }

    private void OnStartScene()
    {
        // Initialised before AddMoveUI and started only after the chosen panel has been added.
        this.SlideFadeUIData.InitializeMoveUI();

        if (DRData.DRDataManager.Instance.TableManager.GetLevelUp(DRData.DRDataManager.Instance.UserManager.Player.Level + 1) != null) {
            this.RankUpBonusData.RankUIObj.SetActive(true);
            this.RankCapData.RankUIObj.SetActive(false);
            this.SlideFadeUIData.AddMoveUI(this.RankUpBonusData.RankUIObj, false,
                                           this.RankUpBonusData.FromPos, this.RankUpBonusData.ToPos, this.RankUpBonusData.RankUIObj.transform);
        }
        else {
            this.RankUpBonusData.RankUIObj.SetActive(false);
            this.RankCapData.RankUIObj.SetActive(true);
            this.SlideFadeUIData.AddMoveUI(this.RankCapData.RankUIObj, false,
                                           this.RankCapData.FromPos, this.RankCapData.ToPos, this.RankCapData.RankUIObj.transform);
        }

        this.SlideFadeUIData.StartMoveUI();
    }
    #endregion
    //========================================================================================================
}
