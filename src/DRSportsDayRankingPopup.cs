/*
 * Shows the player's sports day ranking from DRTemporaryGameData: points, percentile, points to
 * the next border, and the total. A balloon is slid between BaloonPositionTop and
 * BaloonPositionBottom in proportion to the percentage. SettingSportsDayRanking loads the data,
 * and Update repositions the balloon every frame and closes the popup on the Android back button.
 */
using UnityEngine;
using DRData;

public class DRSportsDayRankingPopup : DRPopUpWindowBase
{
    public UILabel RefUserPoint;
    public UILabel RefUserRank;
    public UILabel RefNextPoint;
    public UILabel RefTotalPoint;
	public GameObject RefBaloonObj;
	public UILabel RefBaloonText;
	public Vector3 BaloonPositionTop;
	public Vector3 BaloonPositionBottom;

	private DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;
	
	public float percentage;
	private int totalpoint;
	private int point;
	private int border_point;
	private int total_count;
	private string percentage_str = string.Empty;

	private float percentStepX = 0;
	private float percentStepY = 0;

	private void Start()
	{
		// This is the distance per one percent along the balloon's line; for example, top x 0 and
		// bottom x 200 give a step of 2, so 25% sits at x 50.
		percentStepX = (BaloonPositionBottom.x - BaloonPositionTop.x) / 100;
		percentStepY = (BaloonPositionBottom.y - BaloonPositionTop.y) / 100;
	}
	
	private void Update()
	{
		if (this.IsPushingAndroidBackButton())
		{
			this.OnPushCloseButton();
		}

		UpdateBaloonPos();
	}
	public void SettingSportsDayRanking()
	{
		this.Initialize();
	}
	
	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(this.Settings);
	}
	
	protected void Initialize()
	{
		this.point = DRTemporaryGameData.SportsDayRankingData.point;
		this.percentage_str = DRTemporaryGameData.SportsDayRankingData.percentage;
		this.border_point = DRTemporaryGameData.SportsDayRankingData.border_point;
		this.totalpoint = DRTemporaryGameData.SportsDayRankingData.totalpoint;
		this.total_count = DRTemporaryGameData.SportsDayRankingData.border_totalcount;
		// Unparseable text leaves percentage at 0, and the raw text is then shown without a "%"
		// suffix.
		if (float.TryParse(percentage_str, out percentage) == false)
		{
			percentage = 0;
		}

		RefUserPoint.text = point.ToString() + Localization.Get("Quest_SportsDayRanking_Point");
		RefUserRank.text = percentage_str;
		if (percentage != 0)
		{
			RefUserRank.text += "%";
		}
		// The gap to the next border is shown only when the border count is at least 100 and the
		// border is positive; border 500 with 320 points shows 180, and otherwise a hyphen is
		// shown.
		if (this.total_count >= 100 && border_point > 0)
		{
			RefNextPoint.text = (border_point - point).ToString() + Localization.Get("Quest_SportsDayRanking_Point");
		}
		else
		{
			RefNextPoint.text = Localization.Get("Common_Hyphne_Small");
		}			
		RefTotalPoint.text = totalpoint.ToString() + Localization.Get("Quest_SportsDayRanking_Point");
		UpdateBaloonPos();
	}
	
	private void UpdateBaloonPos()
	{
		// The balloon stays hidden while the player has no points.
		if (point > 0)
		{
			RefBaloonObj.transform.localPosition = BaloonPositionTop + new Vector3(percentStepX * percentage , percentStepY * percentage, 0);
			RefBaloonText.text = percentage.ToString("f2") + "%";
			RefBaloonObj.SetActive(true);
		}
		else
		{
			RefBaloonObj.SetActive(false);
		}
	}
}
