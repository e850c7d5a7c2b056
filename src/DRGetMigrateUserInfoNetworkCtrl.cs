/*
 * Fetches whether an account-transfer registration exists, along with its secret question and
 * screenshot-mission state, and passes them to the caller as a Result. Init enables retry on
 * connection errors, stores the callback, and then either fails at once with MasterUpdate or sends
 * the request. Finish accepts only a GetMigrateUserInfo response. It subscribes Success before
 * calling OnSuccess, and Success fills missing fields with defaults before invoking the caller.
 */
using UnityEngine;

using static WWWTemplete;
using WebApi;



/// <summary>
/// アカウント引き継ぎ(登録状況の取得)
/// </summary>
public class DRGetMigrateUserInfoNetworkCtrl : DRNetworkCtrl
{
	//======================================================================
	// structure
	//======================================================================
	/// <summary>
	/// Result
	/// </summary>
	public class Result
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name='email'>メールアドレス</param>
		/// <param name='secretQuestion'>秘密の質問タイプ id</param>
		/// <param name='isScreenShotMissionClear'>SSミッションの達成状況に応じて真偽が入ります。</param>
		public Result(string email, int secretQuestion, bool isScreenShotMissionClear)
		{
			this.EMail = email;
			this.SecretQuestion = secretQuestion;
			this.IsScreenShotMissionClear = isScreenShotMissionClear;
		}
		
		/// <summary>
		/// Registration is judged only by a non-empty mail address. The secret question and the
		/// mission flag play no part.
		/// </summary>
		public bool Registed {
			get { return !string.IsNullOrEmpty(EMail); }
		}
		
		public string EMail { get; protected set; }
		/// <summary>秘密の質問</summary>
        public int SecretQuestion { get; protected set; }
		/// <summary>SSミッション達成状況</summary>
        public bool IsScreenShotMissionClear { get; protected set; }
	}
	

	private MigrateUserInfo template = new MigrateUserInfo();
	
	
	//======================================================================
	// function
	//======================================================================
	public void Init(DRNetworkEvent<Result> eventData)
	{
		// With Retry as the behaviour, a connection error leads to the Retry override below, which
		// re-sends the same request.
		this.ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
		
		this.EventData = eventData;
		
		if (this.IsMasterDataUpdate) {
			OnFailed(FailMode.MasterUpdate);
		} else {
			StartCommunication();
		}
	}
	
	
    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
	
	
	protected override WWW GetWWW()
	{
		return template.GetWWW();
	}
    
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
		
    protected override void Finish()
    {
        // A null json or a response that is not an OK GetMigrateUserInfo falls to OnFailed, and
        // the caller's callback is not invoked from here.
        if(this.json != null && this.json.isOk<GetMigrateUserInfo>()){
			this.SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
	
	private void Success()
	{
		GetMigrateUserInfo response = (GetMigrateUserInfo)this.json;
		
		string mailAddress = response.mail_address;
		// Missing values get defaults: a response holding only a mail address becomes Result(mail,
		// -1, true), so -1 means no question was returned.
		int secretQuestion = response.secret_question ?? -1;
		bool isScreenShotMissionClear = response.backup_support_mission_achieved ?? true;
		
		Result result = new Result(mailAddress, secretQuestion, isScreenShotMissionClear);
				
		(this.EventData as DRNetworkEvent<Result>).OnSuccess.Invoke(result);
	}
}
