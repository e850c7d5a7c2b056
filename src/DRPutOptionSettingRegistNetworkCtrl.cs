/*
 * Saves one option setting to the server and to the local user_options record. For
 * push-notification options being switched on, a device token is requested from DRGetDeviceCtrl
 * first. The isLogin flag drives two phases: a login request with the unique identifier, device ID
 * and IP, then the option request once login succeeds. An OK empty response writes the record and
 * calls the caller's OnSuccess. Other outcomes subscribe Failed so the caller's optional OnFailed
 * fires.
 */
using WebApi;
using static WWWTemplete;
using UnityEngine;
using DRData;


/// <summary>
/// オプションセッティングレジスト処理
/// </summary>
public class DRPutOptionSettingRegistNetworkCtrl : DRNetworkCtrl
{
    private bool isLogin;
    private EOptionSettingType SettingType;
    private long OptionID;
    private int Value;
    
    private Login loginTemplate = new Login();
    private OptionRegister optionTemplate = new OptionRegister();
    
	public void Init(EOptionSettingType type, int value, DRNetworkEventFailed eventData)
	{
        // An UnKnown type returns before EventData is stored, so no request is made and no
        // callback fires.
        if(type == EOptionSettingType.UnKnown){
            return;
        }
        
        // The option ID sent to the server is the enum's numeric value.
        this.OptionID = (long)type;
        this.SettingType = type;
        this.Value = value;

        this.EventData = eventData;

        bool isPushSetting = SettingType == EOptionSettingType.PushNotification || SettingType == EOptionSettingType.YellPushNotification || SettingType == EOptionSettingType.StaminaPushNotification;
		
        if(isPushSetting && Value == (int)EOptionSettingValue.On)
        {
            // デバイストークン取得
            GetDevice();
        }else
        {
            StartCommunication();                
        }
    }
	
    private void GetDevice()
    {
        // Both handlers are removed in either outcome, so repeated Init calls do not stack
        // subscriptions on the shared instance.
        DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken += OnSuccessGetDevice;
        DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken += OnFailedGetDevice;
        DRGetDeviceCtrl.Instance.Init();
    }

    // 成功した
    private void OnSuccessGetDevice()
    {            
        DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken -= OnSuccessGetDevice;
        DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken -= OnFailedGetDevice;

        StartCommunication();
        
    }
    
    // 失敗した
    private void OnFailedGetDevice()
    {
        DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken -= OnSuccessGetDevice;
        DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken -= OnFailedGetDevice;

        // When no device token is available, the code shows an error popup, invokes the optional
        // OnFailed, and stops this communication without sending anything.
        StartErrorPopUp(Localization.Get("Option_PushNotice_Request"));
				
		if((this.EventData as DRNetworkEventFailed).OnFailed != null){
			(this.EventData as DRNetworkEventFailed).OnFailed.Invoke();
		}
		
		DRCommunicationManager.StopCommunication(this);
    }
	
	
    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
	
	
	protected override WWW GetWWW()
	{
        // isLogin starts false, so the first request is always the login. Retry re-sends whichever
        // phase isLogin currently indicates.
        if(isLogin){
            return this.optionTemplate.GetWWW(OptionID, this.Value.ToString());
        }else{   
            string unique_identifier	= UniqueIdentifier.GetUniqueIdentifier();
            string device_id			= DRGetDeviceCtrl.NowDeviceID;
            string global_ip_address	= DRTemporaryGameData.Network.GlobalIpAddress;
            
            return this.loginTemplate.GetWWW(unique_identifier, device_id, global_ip_address);
        }        
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
        if(isLogin){
            return this.optionTemplate.DeserializeJSON(www);
        }else{
            return this.loginTemplate.DeserializeJSON(www);
        }
	}
    
    protected override void Finish()
    {
        if(json != null)
        {
            // A PostLogin response flips isLogin and immediately sends the option request. An
            // EmptyResponse means the option request succeeded.
            if(json.isOk<PostLogin>()){
                isLogin = true;
                StartCommunication();
            }else if(this.json.isOk<HttpResponse.EmptyResponse>()){
                this.SuccessEvent += new FinishEvent(Success);
                this.OnSuccess(true, true, true);
            }else
            {
                this.FailedEvent += new FinishEvent(Failed);
                OnFailed();
            }
        }else{
            this.FailedEvent += new FinishEvent(Failed);
            OnFailed();
        }
    }
	
	private void Success()
	{
        long optionId = DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[SettingType].ID;
        long userId = DRData.DRDataManager.Instance.UserManager.Player.ID;
        // The record is a comma-separated row of record ID, user ID, option type ID and value, for
        // example "12,345,3,1".
        string param = optionId + "," + userId + "," + OptionID + "," + this.Value.ToString();
        // データベース書き込み
        DRData.DRDataManager.Instance.MiscManager.ReplaceRecord("user_options", param);
                
        (this.EventData as DRNetworkEventFailed).OnSuccess.Invoke();
	}
    
    private void Failed()
    {
        if((this.EventData as DRNetworkEventFailed).OnFailed != null){
            (this.EventData as DRNetworkEventFailed).OnFailed.Invoke();
        }
    }
}
