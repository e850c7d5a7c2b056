/*
 * Lets the player spend a unit's status points on HP, attack or recovery, or pay magic stones to
 * reset them, inside a window that opens and closes with a scale tween. SetData loads the selected
 * unit's detail, and InitParams copies its point totals into fields that UpdateLabels turns into
 * labels, button states and the cost of each next step. An increase button goes through
 * IsAllocatable, stores the chosen kind and cost, and AskAllocate shows a yes/no popup whose close
 * delegate starts the server request only if the yes button set _confirmed. After a successful
 * allocation or reset the unit detail is fetched again and InitParams redraws everything.
 * IsOpenWindow and IsTweenWindow keep taps from starting a second animation mid-tween.
 */
using UnityEngine;
using DRData;

public class DRStatusPointSettingPopUp : MonoBehaviour
{
	/// <summary>
	/// 絆ランクラベル
	/// </summary>
	[SerializeField]
	private UILabel _trustyRankLabel;

	/// <summary>
	/// 所持ステータスポイントラベル.
	/// </summary>
	[SerializeField]
	private UILabel _statusPointLabel;

	/// <summary>
	/// ステータスポイントMAXラベル.
	/// </summary>
	[SerializeField]
	private UILabel _statusPointMaxLabel;

	/// <summary>
	/// ステータスポイント使用中ラベル
	/// </summary>
	[SerializeField]
	private UILabel _usedPointLabel;

	/// <summary>
	/// HP説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel _hpLabel;

	/// <summary>
	/// 攻撃説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel _attackLabel;

	/// <summary>
	/// 回復説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel _recoveryLabel;

	/// <summary>
	/// 現在のHPラベル
	/// </summary>
	[SerializeField]
	private UILabel _unitHpLabel;

	/// <summary>
	/// 現在の攻撃ラベル
	/// </summary>
	[SerializeField]
	private UILabel _unitAttackLabel;

	/// <summary>
	/// 現在の回復ラベル
	/// </summary>
	[SerializeField]
	private UILabel _unitRecoveryLabel;

	/// <summary>
	/// HP強化ボタンのラベル
	/// </summary>
	[SerializeField]
	private UILabel _btnHpLabel;

	/// <summary>
	/// 攻撃強化ボタンのラベル
	/// </summary>
	[SerializeField]
	private UILabel _btnAttackLabel;

	/// <summary>
	/// 回復強化ボタンのラベル
	/// </summary>
	[SerializeField]
	private UILabel _btnRecoveryLabel;

	/// <summary>
	/// ポップアップ閉じるために画面全体に当たり判定
	/// </summary>
	[SerializeField]
	private GameObject _closeCollider;

	/// <summary>
	/// ステータスポイント設定ウィンドウのトゥイーン
	/// </summary>
	[SerializeField]
	private TweenScale _windowTweenScale;

	/// <summary>
	/// 絆ゲージ
	/// </summary>
#pragma warning disable 0649//同アセンブリから代入されないエラー回避
	[SerializeField]
	private DRTrustyGauge _trustyGauge;
#pragma warning restore 0649//同アセンブリから代入されないエラー回避

	/// <summary>
	/// Popup object handed to the web view help popup in OnPushStatusPointTableButton.
	/// </summary>
	[SerializeField]
	public GameObject _helpPopup;

	/// <summary>
	/// Initialised in SetData with the unit data at the Big size.
	/// </summary>
	[SerializeField]
	private DRTrustyRankIcon _trustyRankIcon;

	/// <summary>
	/// HP配分ボタン
	/// </summary>
	[SerializeField]
	private DRParameterIncreaseButton _hpIncreaseBtn;

	/// <summary>
	/// 攻撃力配分ボタン
	/// </summary>
	[SerializeField]
	private DRParameterIncreaseButton _attackIncreaseBtn;

	/// <summary>
	/// 回復力配分ボタン
	/// </summary>
	[SerializeField]
	private DRParameterIncreaseButton _recoveryIncreaseBtn;

	/// <summary>
	/// Closed each time the status point window is opened.
	/// </summary>
	[SerializeField]
	private DRUnitModelViewer _modelViewer;

	/// <summary>
	/// Re-read from DRTemporaryGameData after each successful allocation or reset, so the point
	/// fields follow the unit detail stored there.
	/// </summary>
	private DRData.DRDataPlayerUnitInstance _unitData;

	/// <summary>
	/// 所持ステータスポイント.
	/// </summary>
	private int _statusPoint;

	/// <summary>
	/// 配分できるステータスポイント総数
	/// </summary>
	private int _statusPointMax;

	/// <summary>
	///　現在HPに割り振っているステータスポイントの数
	/// </summary>
	private int _currentAllocateHp;

	/// <summary>
	/// 現在攻撃力に割り振っているステータスポイントの数
	/// </summary>
	private int _currentAllocateAttack;

	/// <summary>
	/// 現在回復力に割り振っているステータスポイントの数
	/// </summary>
	private int _currentAllocateRecovery;

	/// <summary>
	/// ステータスポイントをリセットするかどうか確認
	/// </summary>
	private bool _confirmed;

	/// <summary>
	/// 配分するステータスポイントの種類
	/// </summary>
	private DRData.DRDataStatusPoint.EKind _allocateKind;

	/// <summary>
	/// 配分するステータスポイント
	/// </summary>
	private int _allocatePoint;

	/// <summary>
	/// 次に必要なステータスポイント数 HP変更時用
	/// </summary>
	private int _nextAllocateHp;


	/// <summary>
	/// 次に必要なステータスポイント数 Attack変更時用
	/// </summary>
	private int _nextAllocateAttack;


	/// <summary>
	/// 次に必要なステータスポイント数 Recovery変更時用
	/// </summary>
	private int _nextAllocateRecovery;

	/// <summary>
	/// 絆ランクウィンドウを開いているかどうか
	/// </summary>
	private bool IsOpenWindow;

	/// <summary>
	/// ウィンドウトゥイーンしているかどうか
	/// </summary>
	private bool IsTweenWindow;

	/// <summary>
	/// パラメータ割当ての通信中かどうか
	/// </summary>
	private bool _isAllocatingPoint;

	// ================================================================================================================

	void OnStartScene()
	{
		// While the current scene is "WebViewScene" the window is left as it is; for any other
		// scene it is forced closed. OnFinishScene skips its close in the matching case, so the
		// window stays open across a trip to that scene.
		if ( DRSceneTransCtrl.Inst.NowSceneName != "WebViewScene" )
		{
			OnFinishedWindowCloseTween();
		}
		// Runs on every scene start, so the labels are rebuilt from the latest unit detail.
		SetData();

		// 絆強化ポイント配分の通信中フラグを解除する
		UnSetAllocatingStatus();
	}

	void OnFinishScene()
	{
		// Leaving for "WebViewScene" keeps both the window state and the allocating flag
		// untouched.
		if ( DRSceneTransCtrl.Inst.NextSceneName == "WebViewScene" )
		{
			return;
		}
		OnFinishedWindowCloseTween();

		// 絆強化ポイント配分の通信中フラグを解除する
		UnSetAllocatingStatus();
	}

	/// <summary>
	/// 絆画面を開くボタンをタップしたときの処理
	/// </summary>
	public void OnTapStatusPointWindowButton()
	{
		// Taps during an open or close tween are ignored, so the two animations never overlap.
		if ( IsTweenWindow )
		{
			return;
		}

		// An open window is closed by this tap. It scales from one to zero, and IsOpenWindow stays
		// true until OnFinishedWindowCloseTween clears it and deactivates the collider and window.
		if ( IsOpenWindow )
		{
			IsTweenWindow = true;

			DRCommonUIUtility.PlayTweenScale(
				_windowTweenScale,
				Vector3.one,
				Vector3.zero,
				this.gameObject,
				"OnFinishedWindowCloseTween"
				);

			return;
		}
		// Opening path: the model viewer is closed and the full-screen collider is switched on so
		// that a tap anywhere can close the window.
		_modelViewer.Close();
		if ( ! _closeCollider.activeSelf )
		{
			_closeCollider.SetActive( true );
		}

		if ( ! _windowTweenScale.gameObject.activeSelf )
		{
			_windowTweenScale.gameObject.SetActive( true );
		}

		// Both flags are set before the tween starts; OnFinishedWindowOpenTween clears only
		// IsTweenWindow.
		IsOpenWindow = true;
		IsTweenWindow = true;
		DRCommonUIUtility.PlayTweenScale(
			_windowTweenScale,
			Vector3.zero,
			Vector3.one,
			this.gameObject,
			"OnFinishedWindowOpenTween"
			);
	}


	private void SetData()
	{
		// With no unit, or a unit that is not the player's own, nothing below runs and the point
		// fields and labels keep whatever values they had.
		_unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if ( _unitData == null )
		{
			return;
		}

		// このダイアログを出して良い条件ではないならば、表示を行わない
		if ( !_unitData.IsMyPlayerUnit() )
		{
			return;
		}

		// InitParams reads _unitData, so it must follow the checks above.
		InitParams();
		_trustyGauge.Init();
		_trustyRankIcon.Init( _unitData, DRTrustyRankIcon.Size.Big, true );
	}

	/// <summary>
	/// リセットボタンタッチ時処理
	/// </summary>
	public void OnPushResetButton()
	{
		// The cost is read first because even the nothing-to-reset message formats it.
		int price = DRData.DRDataManager.Instance.EconomyManager.StatusPointResetCost;

		// リセットすべきポイントが無い場合
		if ( ( _currentAllocateHp == 0 ) && ( _currentAllocateAttack == 0 ) && ( _currentAllocateRecovery == 0 ) )
		{
			CreateSimpleMessagePopUp( string.Format( Localization.Get( "StatusPointSetting_NothingToReset" ), price ) );
			return;
		}

		// The before and after stone counts are only computed for the checks and the message.
		// Example: 100 stones and a cost of 30 give 70 in the confirm text; a cost of 120 gives
		// -20 and shows the not-enough popup instead.
		int beforeMagicStonesNum = DRData.DRDataManager.Instance.EconomyManager.MagicStones;
		int afterMagicStonesNum = beforeMagicStonesNum - price;
		if ( afterMagicStonesNum < 0 )
		{
			CreateSimpleMessagePopUp( string.Format( Localization.Get( "StatusPointSetting_NotEnoughMagicStones" ), price ) );
			return;
		}

		// Runs when the confirm popup closes, whichever button closed it; only a yes, which sets
		// _confirmed, starts the reset request.
		DRCommonPopUpUIBase.OnCloseDelegateType endDelegate = ()=>
		{
			if ( _confirmed )
			{
				StartResetStatusPointCommunication();
			}
		};

		DRData.DRDataTableManager tableManager = DRData.DRDataManager.Instance.TableManager;
		string message = string.Format( Localization.Get( "StatusPointSetting_ConfirmReset" ), price, beforeMagicStonesNum, afterMagicStonesNum );
		// CreateConfirmPopUp sets _confirmed back to false before showing, so an earlier yes
		// cannot carry over.
		CreateConfirmPopUp( message, endDelegate );
	}

	/// <summary>
	/// HP強化ボタンタッチ時処理.
	/// </summary>
	public void OnPushHPIncreaseButton()
	{
		// Rejected while a request is in flight, when HP is already at its last step (-1), or when
		// points run short (a popup explains that case).
		if ( !IsAllocatable( _nextAllocateHp ) )
		{
			return;
		}
		// Kind and cost are kept in fields because the confirm close delegate, the request and the
		// success message read them later.
		_allocateKind  = DRData.DRDataStatusPoint.EKind.Hp;
		_allocatePoint = _nextAllocateHp;
		AskAllocate();
	}

	/// <summary>
	/// 攻撃力強化ボタンタッチ時処理.
	/// </summary>
	public void OnPushAttackIncreaseButton()
	{
		if ( !IsAllocatable( _nextAllocateAttack ) )
		{
			return;
		}
		_allocateKind  = DRData.DRDataStatusPoint.EKind.Attack;
		_allocatePoint = _nextAllocateAttack;
		AskAllocate();
	}

	/// <summary>
	/// 回復力強化ボタンタッチ時処理.
	/// </summary>
	public void OnPushRecoveryIncreaseButton()
	{
		if ( !IsAllocatable( _nextAllocateRecovery ) )
		{
			return;
		}
		_allocateKind  = DRData.DRDataStatusPoint.EKind.Recovery;
		_allocatePoint = _nextAllocateRecovery;
		AskAllocate();
	}

	/// <summary>
	/// Asks the player to confirm the pending allocation held in _allocateKind and _allocatePoint.
	/// </summary>
	private void AskAllocate()
	{
		DRCommonPopUpUIBase.OnCloseDelegateType endDelegate
			= ()=>
			{
				if ( _confirmed )
				{
					StartAllocateStatusPointCommunication();
				}
				else
				{ // ポップアップキャンセル時は通信中ではなくなる
					UnSetAllocatingStatus();
				}
			};
		// The message is formatted with the point cost first and the kind's display name second.
		string message = string.Format( Localization.Get( "StatusPointSetting_ConfirmExecute" ) , _allocatePoint.ToString(), DRData.EKindExt.Name( _allocateKind ) );
		CreateConfirmPopUp( message, endDelegate );
	}

	/// <summary>
	/// ? ボタンタッチ時
	/// </summary>
	public void OnPushStatusPointTableButton()
	{
		// Opens the status point table page in a web view popup parented to this object, with a
		// dark fade behind it.
		DRWebViewSceneController.CreateWebViewPopUp(
			url: DRCommonUIUtility.StatusPointTableUrl,
			titleMessage: Localization.Get( "StatusPointSetting_StatusPointTableTitle" ),
			popUpObj: _helpPopup,
			parentTransform: this.gameObject.transform,
			isUseDarkFade: true
			);
	}

	/// <summary>
	/// Copies the unit's held points, its maximum and the points already spent per kind, then
	/// redraws every label from them.
	/// </summary>
	private void InitParams()
	{
		_statusPoint          = _unitData.StatusPoint;
		_statusPointMax       = _unitData.StatusPointMax;
		_currentAllocateHp    = _unitData.DopingNumHP;
		_currentAllocateAttack      = _unitData.DopingNumAttack;
		_currentAllocateRecovery    = _unitData.DopingNumRecovery;

		UpdateLabels();
	}

	private void UpdateLabels()
	{
		DRData.DRDataTableManager tableManager = DRData.DRDataManager.Instance.TableManager;

		// Table rows for the steps reached with the points already spent on each kind.
		DRData.DRDataStatusPoint currentHp       = tableManager.GetStatusPoint( DRData.DRDataStatusPoint.EKind.Hp,       _currentAllocateHp );
		DRData.DRDataStatusPoint currentAttack   = tableManager.GetStatusPoint( DRData.DRDataStatusPoint.EKind.Attack,   _currentAllocateAttack );
		DRData.DRDataStatusPoint currentRecovery = tableManager.GetStatusPoint( DRData.DRDataStatusPoint.EKind.Recovery, _currentAllocateRecovery );

		_trustyRankLabel.text = "絆 " + _unitData.TrustyRank.jpName();
		// Shows the sum spent on all three kinds; for example, 3 on HP, 5 on attack and 0 on
		// recovery shows "8".
		_usedPointLabel.text =  ( _currentAllocateHp + _currentAllocateAttack + _currentAllocateRecovery ).ToString();
		_statusPointLabel.text = _statusPoint.ToString();
		_statusPointMaxLabel.text = "/" + _statusPointMax.ToString();

		// Each kind gets its value with the current step and its value with the next step, both
		// computed from the grown base value of the unit.
		int currentParamHp      = tableManager.GetAllocatedParam( _unitData.HPWithGrown,       currentHp );
		DRData.DRDataStatusPoint nextHp = tableManager.GetNextStatusPoint( DRData.DRDataStatusPoint.EKind.Hp, _currentAllocateHp );
		int afterParamHp        = tableManager.GetAllocatedParam( _unitData.HPWithGrown,       nextHp );

		int currentParamAttack  = tableManager.GetAllocatedParam( _unitData.AttackWithGrown,   currentAttack );
		DRData.DRDataStatusPoint nextAttack = tableManager.GetNextStatusPoint( DRData.DRDataStatusPoint.EKind.Attack, _currentAllocateAttack );
		int afterParamAttack    = tableManager.GetAllocatedParam( _unitData.AttackWithGrown,   nextAttack );

		int currentParamRecovery = tableManager.GetAllocatedParam( _unitData.RecoveryWithGrown, currentRecovery );
		DRData.DRDataStatusPoint nextRecovery = tableManager.GetNextStatusPoint( DRData.DRDataStatusPoint.EKind.Recovery, _currentAllocateRecovery );
		int afterParamRecovery   = tableManager.GetAllocatedParam( _unitData.RecoveryWithGrown, nextRecovery );

		// A null next step means that kind is at its last step. Its label then shows only the
		// current value, its button is disabled and the button text reads "最大".
		bool isMaxHp       = ( nextHp       == null );
		bool isMaxAttack   = ( nextAttack   == null );
		bool isMaxRecovery = ( nextRecovery == null );

		// Otherwise the label previews the change, for example "1200 → 1250".
		_unitHpLabel.text   = isMaxHp       ? currentParamHp.ToString()       : currentParamHp.ToString()       + " → " + afterParamHp.ToString();
		_unitAttackLabel.text   = isMaxAttack   ? currentParamAttack.ToString()   : currentParamAttack.ToString()   + " → " + afterParamAttack.ToString();
		_unitRecoveryLabel.text = isMaxRecovery ? currentParamRecovery.ToString() : currentParamRecovery.ToString() + " → " + afterParamRecovery.ToString();

		_hpIncreaseBtn.Interactable       = ! isMaxHp;
		_attackIncreaseBtn.Interactable   = ! isMaxAttack;
		_recoveryIncreaseBtn.Interactable = ! isMaxRecovery;

		_hpLabel.text       = "計" + _currentAllocateHp.ToString()       + "pt";
		_attackLabel.text   = "計" + _currentAllocateAttack.ToString()   + "pt";
		_recoveryLabel.text = "計" + _currentAllocateRecovery.ToString() + "pt";

		// Cost of the next step per kind, or -1 at the last step; the increase buttons pass these
		// values to IsAllocatable.
		_nextAllocateHp       = GetNextAllocatePoints( DRData.DRDataStatusPoint.EKind.Hp,       _currentAllocateHp );
		_nextAllocateAttack   = GetNextAllocatePoints( DRData.DRDataStatusPoint.EKind.Attack,   _currentAllocateAttack );
		_nextAllocateRecovery = GetNextAllocatePoints( DRData.DRDataStatusPoint.EKind.Recovery, _currentAllocateRecovery );

		_btnHpLabel.text       = isMaxHp       ? "最大" : "消費pt " + _nextAllocateHp.ToString();
		_btnAttackLabel.text   = isMaxAttack   ? "最大" : "消費pt " + _nextAllocateAttack.ToString();
		_btnRecoveryLabel.text = isMaxRecovery ? "最大" : "消費pt " + _nextAllocateRecovery.ToString();
	}

	/// <summary>
	/// 次段階に行くために必要な振り分けPT数
	/// </summary>
	/// <returns>-1なら上限に達しているので振り分け不可能</returns>
	private int GetNextAllocatePoints( DRData.DRDataStatusPoint.EKind kind, int totalPoint )
	{
		DRData.DRDataTableManager tableManager = DRData.DRDataManager.Instance.TableManager;
		// Returns -1 when the table has no step after this total.
		DRData.DRDataStatusPoint nextStatus = tableManager.GetNextStatusPoint( kind, totalPoint );
		if ( nextStatus == null )
		{
			return -1;
		}

		// The step's Total is the cumulative points it needs. The cost is that figure minus the
		// points already spent on the kind, read from the matching field. Example: 5 spent and a
		// next Total of 8 give a cost of 3.
		int nextTotal = nextStatus.Total;

		int diff = 0;
		switch ( kind )
		{
		case DRData.DRDataStatusPoint.EKind.Hp:
			diff = nextTotal - _currentAllocateHp;
			break;

		case DRData.DRDataStatusPoint.EKind.Attack:
			diff = nextTotal - _currentAllocateAttack;
			break;

		case DRData.DRDataStatusPoint.EKind.Recovery:
			diff = nextTotal - _currentAllocateRecovery;
			break;

		// A kind outside the three leaves the cost at 0.
		default:
			break;
		}
		return diff;
	}

	private void CreateConfirmPopUp( string message, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate )
	{
		_confirmed = false;

		DRCommonPopUpMessageBox.Settings popup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// Button1 is the yes button. Any button closes the popup, and closing then runs the close
		// delegate, which reads _confirmed.
		DRCommonPopUpFrameBase.OnClickDelegateType clickDelegate
			= (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )=>
			{
				// 「はい」
				if ( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
				{
					_confirmed = true;
				}
				// ポップアップは終了
				DRPopUpUtility.Close( popup );
				return;
			};

		popup.Location              = Vector2.zero;
		popup.PriorityLevel         = DRCommonPopUpUIBase.EPriorityLevel.System;
		popup.NumberOfButtons       = DRCommonPopUpUIBase.EButtonNumber.Two;
		popup.Button1Style          = DRCommonPopUpFrameBase.EButtonStyle.Green;
		popup.Button1Text           = Localization.Get( "Common_Yes" );
		popup.Button2Style          = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		popup.Button2Text           = Localization.Get( "Common_No" );
		// The back key acts as the no button.
		popup.BackButtonType        = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		popup.Message               = message;
		popup.MessageSize           = 24;
		popup.OnClickDelegate       = clickDelegate;
		popup.OnCloseDelegate       = closeDelegate;

		DRPopUpUtility.Add( popup );
	}

	private void StartResetStatusPointCommunication()
	{
		// Sends the reset request for this unit, with a handler only for success.
		DRPutResetStatusPointNetworkCtrl ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutResetStatusPoint, false, false ) as DRPutResetStatusPointNetworkCtrl;

		DRNetworkEvent< DRPutResetStatusPointNetworkCtrl.Result > events = new DRNetworkEvent<DRPutResetStatusPointNetworkCtrl.Result>();
		events.OnSuccess = OnSuccessReset;
		ctrl.Init(
			_unitData.ID,
			events
			);
	}

	/// <summary>
	/// リセット成功時
	/// </summary>
	private void OnSuccessReset( DRPutResetStatusPointNetworkCtrl.Result resp )
	{
		// The unit detail is fetched again and redrawn. This request does not touch
		// _isAllocatingPoint.
		_unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		InitParams();
		CreateSimpleMessagePopUp( Localization.Get( "StatusPointSetting_CompleteResetCommunication" ) );
	}

	private void StartAllocateStatusPointCommunication()
	{
		// Blocks a second allocation request until the flag is cleared, either here on success, on
		// a cancelled confirm, or on scene start or finish.
		if ( _isAllocatingPoint ) { return; }

		SetAllocatingStatus();

		DRPutUseStatusPointNetworkCtrl ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUseStatusPoint, false, false ) as DRPutUseStatusPointNetworkCtrl;

		DRNetworkEvent< DRPutUseStatusPointNetworkCtrl.Result > events = new DRNetworkEvent<DRPutUseStatusPointNetworkCtrl.Result>();
		events.OnSuccess = OnSuccessAllocate;
		ctrl.Init(
			_unitData.ID,
			_allocateKind,
			_allocatePoint,
			events
			);
	}

	/// <summary>
	/// HP配分成功時
	/// </summary>
	/// <param name="resp">Resp.</param>
	private void OnSuccessAllocate( DRPutUseStatusPointNetworkCtrl.Result resp )
	{
		// _allocateKind still holds the kind sent in the request, so the completion message names
		// it.
		_unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		InitParams();
		CreateSimpleMessagePopUp( string.Format( Localization.Get( "StatusPointSetting_CompleteCommunication" ), DRData.EKindExt.Name( _allocateKind ) ) );
		UnSetAllocatingStatus();
	}

	/// <summary>
	/// Shows a one-button message at Communication priority; the back key presses its close button.
	/// </summary>
	private void CreateSimpleMessagePopUp( string message )
	{
		DRCommonPopUpMessageBox.Settings popup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		popup.Message           = message;
		popup.NumberOfButtons   = DRCommonPopUpUIBase.EButtonNumber.One;
		popup.Button1Text       = Localization.Get( "Common_Close" );
		popup.Button1Style      = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		popup.BackButtonType    = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		popup.PriorityLevel     = DRCommonPopUpUIBase.EPriorityLevel.Communication;

		DRPopUpUtility.Add( popup );
	}


	/// <summary>
	/// 指定した部位に振り分けができるかどうか
	/// </summary>
	/// <returns>ポイント不足の場合は警告ポップアップを表示</returns>
	private bool IsAllocatable( int nextAllocatePoint )
	{
		// Also refuses while an allocation request is in flight.
		if ( _isAllocatingPoint ) { return false; }

		if ( nextAllocatePoint == -1 )
		{
			return false;
		}

		// Example: holding 2 points with a next cost of 3 shows the not-enough popup.
		if ( _statusPoint < nextAllocatePoint )
		{
			CreateSimpleMessagePopUp( Localization.Get( "StatusPointSetting_NotEnoughStatusPoint" ) );
			return false;
		}
		return true;
	}

	private void OnFinishedWindowOpenTween()
	{
		IsTweenWindow = false;
	}

	/// <summary>
	/// Called by name when the close tween finishes, and directly from the scene hooks to force the
	/// closed state without animating.
	/// </summary>
	private void OnFinishedWindowCloseTween()
	{
		IsTweenWindow = false;
		IsOpenWindow = false;

		_closeCollider.SetActive( false );
		_windowTweenScale.gameObject.SetActive( false );
	}

	private void SetAllocatingStatus()
	{
		_isAllocatingPoint = true;
	}

	private void UnSetAllocatingStatus()
	{
		_isAllocatingPoint = false;
	}

}
