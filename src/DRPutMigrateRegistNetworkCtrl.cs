/*
 * Registers or changes the account-transfer settings: mail address, secret question and answer,
 * plus a password generated here. Init stores the inputs and either fails with MasterUpdate or
 * sends. GetWWW generates a new password every time the request is built, so a retry sends a
 * different one. Success returns the most recently sent password to the caller in a Result.
 */
using UnityEngine;

using static WWWTemplete;
using WebApi;



/// <summary>
/// アカウント引き継ぎ(設定の変更)
/// </summary>
public class DRPutMigrateRegistNetworkCtrl : DRNetworkCtrl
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
		/// <param name='password'>パスワード</param>
		/// <param name='question'>秘密の質問 ID</param>
		/// <param name='answer'>秘密の質問への回答</param>
		public Result(string email, string password, int question, string answer)
		{
			this.Email = email;
			this.Password = password;
			this.Question = question;
			this.Answer = answer;
		}
		
		public string Email { get; protected set; }
        public string Password { get; protected set; }
        public int Question { get; protected set; }
        public string Answer { get; protected set; }
	}

	
	private const string PASSWORD_CHARACTERS = "ACEFGHJKLMNPQRTWXYabcdefghijkmnopqrstwxyz345679";
	
	private int Question = 0;
	private string EMail = string.Empty;
	private string Answer = string.Empty;
	private string Password = string.Empty;
	
	private MigrateRegister template = new MigrateRegister();
	
	
	//======================================================================
	// function
	//======================================================================
	public void Init(string mailAddress, int secretQuestion, string secretAnswer, DRNetworkEvent<Result> eventData)
	{
		this.EMail = mailAddress;
		this.Question = secretQuestion;
		this.Answer = secretAnswer;
		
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
	
	
	/// <summary>
    /// ランダムな英数字のパスワードを生成する処理
    /// </summary>
	private string CreatePassword()
	{
		string password = string.Empty;
		
		int len = 10;
		
		using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider()) {
			byte[] buffer = new byte[4];
			for (int i = 0; i < len; i++)  {
				rng.GetBytes(buffer);
				// Each character is a random 32-bit value modulo 47. For example, 100 % 47 = 6
				// selects 'J' (A=0, C=1, E=2, F=3, G=4, H=5, J=6).
				int idx = (int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)PASSWORD_CHARACTERS.Length);
				password += PASSWORD_CHARACTERS[idx];
			}
		}
		
		return password;
	}
	
	
	protected override WWW GetWWW()
	{
		// The field keeps the password last sent, which is the one Success reports. Because a
		// retry rebuilds the request, the earlier password is discarded.
		Password = this.CreatePassword();		
		
		return template.GetWWW(EMail, Password, Question, Answer); 
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
        return template.DeserializeJSON(www);
	}
    
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<HttpResponse.EmptyResponse>()){
			this.SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
	
	private void Success()
	{		
		(this.EventData as DRNetworkEvent<Result>).OnSuccess.Invoke(new Result(EMail, Password, Question, Answer));
	}
}
