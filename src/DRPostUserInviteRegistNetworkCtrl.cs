/*
 * Registers an invite code. The code is uppercased, and registration is refused when a master data
 * update is pending or the code fails validation. On an OK response, Success stores the inviter's
 * data, replaces the player and invite records, raises the present count and reloads units and
 * currency. It then sets the invite flags and passes the inviter's player data to the event data.
 */
using UnityEngine;

using WebApi;
using DRData;

/// <summary>
/// 招待コード登録リクエストをするクラス
/// </summary>
public class DRPostUserInviteRegistNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// Stored in upper case and reused by Retry.
	/// </summary>
	private string InviteCode;

	//--------------------------
	//--- 初期化メソッド
	//--------------------------
	
	WWWTemplete.InviteRegistration template = new WWWTemplete.InviteRegistration();
	
	/// <summary>
	/// 招待コード登録リクエスト初期化処理
	/// </summary>
	/// <param name="inviteCode">招待コード</param>
	public void Init ( string inviteCode, DRNetworkEvent<DRDataPlayer> eventData )
	{
		// Uppercased first, so validation and the request both use the same form of the code.
		InviteCode = DRUtility.ToUpperCase(inviteCode);
		EventData = eventData;

		// マスターアップデートチェック
		// 招待処理ではアップデートが入ってるとややこしくなる
		if (IsMasterDataUpdate == true)
		{
			// The master update check runs before validation, so a pending update fails even for a
			// valid code.
			OnFailed(FailMode.MasterUpdate);
			return;
		}

		// 招待コードを自分に入れてたらダメー
		if (DRUtility.Communication.ValidationInviteCode(InviteCode) == false)
		{
			// A code that fails validation shows an error and ends the command without any
			// request.
			StartErrorPopUp(Localization.Get("Communication_Invalidate_InviteCode"));
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		StartCommunication();
	}

	public override void Retry ()
	{
		base.Retry ();
		// Sends the same stored code again after the base reset.
		StartCommunication();
	}
	
	protected override WWW GetWWW ()
	{
	    return template.GetWWW(InviteCode);
	}
	
	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		return template.DeserializeJSON(www);
	}
	
	/// <summary>
	/// エラー処理結果によって呼ばれるメソッドの選択
	/// </summary>
	protected override void Finish ()
	{
		// コマンドの結果確認
		// WebAPI上の失敗は無いのだけど確認しておく
		if (json != null && json.isOk<PostInviteRegistration> ())
		{
			// Success runs when the base class handles OnSuccess.
			SuccessEvent += Success;
			OnSuccess (true, true, true);
		}
		else
		{
			OnFailed ();
		}
	}

	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	private void Success ()
	{
		PostInviteRegistration resp = json as PostInviteRegistration;
		
		// マスターデータベースを叩いて保存
		DRDataUserManager um = DRDataManager.Instance.UserManager;
		DRDataUnitManager unitMan = DRDataManager.Instance.UnitManager;
		
		DRDataEconomyManager econoMan = DRDataManager.Instance.EconomyManager;

		// The inviter's data is stored first, so the GetPlayer lookup at the end can find it.
		DRNetworkUtility.User.ReplaceOtherPlayerData(resp.inviter_user, resp.leader_unit, resp.leader_unit_equipment, false);

		/// データベース格納
		um.ReplacePlayerRecord(resp.user);

		// Each invite record is stored in the user_invites table.
		foreach (string record in resp.user_invites)
			um.ReplaceRecord("user_invites", record);

		// Only the number of present records is used here; for example, 2 presents add 2 to the
		// count.
		DRTemporaryGameData.Network.PresentCount += resp.user_presents.Length;

		// Units are reloaded from the user database after the player record is replaced.
		unitMan.InitializeFromDBUser();
		econoMan.ResetCurrencyParameters();
		DRTemporaryGameData.DataSystem.InvitedFlag = true;
		// Sets the invite flag both in temporary data and on the stored player.
		DRDataManager.Instance.UserManager.Player.InviteFlag = true;

		// 招待した人のデータを取得
		long id = DRUtility.Data.GetIDFromCsv (resp.inviter_user);
		// The inviter is looked up by the ID parsed from the inviter_user CSV record.
		DRDataPlayer inviterPlayer = um.GetPlayer(id);
		
		(EventData as DRNetworkEvent<DRDataPlayer>).OnSuccess(inviterPlayer);
	}
}
