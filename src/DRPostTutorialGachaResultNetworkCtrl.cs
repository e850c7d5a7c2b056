/*
 * Tutorial variant of the gacha result request. It clamps the gold amount and sends a fixed gacha
 * ID through the base Init. On success it unlocks the tutorial-clear achievement, and on an AE_F
 * error it resets local tutorial progress to Progress00 before the base failure handling runs.
 */
using DRData;
using UnityEngine;
using WebApi;

public class DRPostTutorialGachaResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	WWWTemplete.TutorialGacha Template;

	private int gold_amount;

	public DRPostTutorialGachaResultNetworkCtrl()
	{
		Template = new WWWTemplete.TutorialGacha();
	}
	
	public void Init(int gold_amount, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		// Negative or zero input becomes 0, e.g. -50 sends 0 while 120 is sent unchanged.
		this.gold_amount = 0 < gold_amount ? gold_amount : 0;

		// ガチャID
		int gachaId = 99999;
		base.Init(gachaId, eventData);
	}


	protected override WWW GetWWW()
	{
		return Template.GetWWW(GachaID, gold_amount, IsRetry);
	}


	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return Template.DeserializeJSON( www );
	}


	// チュートリアルガチャの成功時は、チュートリアルクリアを更新
	protected override void Success()
	{
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.ClearTutorial);
		base.Success();
	}
	protected override void Failed()
	{
        WebApi.HttpResponse.ErrorResponse er = (WebApi.HttpResponse.ErrorResponse)json;
        if (er != null && er.error_code == ErrorCode.AE_F)
        {
            var miscManager = DRDataManager.Instance.MiscManager;
            miscManager.SetTutorialProgress(ETutorialProgress.Progress00);
        }
		base.Failed();
	}
}
