/*
 * Drives a unit-selection tutorial step by creating decoration objects from a chosen unit's option
 * and selection children, placing them over the unit, making the selection object the step's focus
 * button and queueing a handler on the unit for when the step ends. The public parameterless
 * methods are entry points that each fix a group, an index and one of three handler kinds. Update
 * keeps the New and Set icons in step with shared alpha tweens until OnStartScene clears the
 * references.
 */
using UnityEngine;

/// <summary>
/// ユニット選択チュートリアル
/// </summary>
public class DRUnitSelectTutorial : DRTutorialStarter
{
	/// <summary>
	/// シーンのUIマネージャー
	/// </summary>
	public DRUnitSelectUIManager RefUnitManager			= null;

	/// <summary>
	/// パーティ編成UIのゲームオブジェクト
	/// </summary>
	public GameObject RefPartyListObj					= null;

	/// <summary>
	/// Newのアイコン
	/// </summary>
	private UISprite RefNewIcon							= null;

	/// <summary>
	/// Setのアイコン
	/// </summary>
	private UISprite RefSetIcon							= null;

	/// <summary>
	/// 進化のアイコン
	/// </summary>
	private UISprite RefEvolutionIcon					= null;

	/// <summary>
	/// スキルレベルのラベル
	/// </summary>
	private UILabel RefSkillLevelLabel					= null;

	/// <summary>
	/// シーンを開始した時に呼び出されます。
	/// </summary>
	public override void OnStartScene( )
	{
		base.OnStartScene( );

		// Clearing these references stops Update from writing alpha until SelectUnit finds new
		// icons.
		RefNewIcon = null;
		RefSetIcon = null;
		RefEvolutionIcon = null;
		RefSkillLevelLabel = null;
	}

	/// <summary>
	/// フレーム更新イベント
	/// </summary>
	void Update( )
	{
		//==== NewIconのアルファ値を適用 ====//
		if( RefNewIcon )
		{
			// Each frame copies the current value of the shared tween, so the icon's alpha follows
			// that tween rather than its own.
			RefNewIcon.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
		}

		//==== SetIconのアルファ値を適用 ====//
		if( RefSetIcon )
		{
			RefSetIcon.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
	}

	/// <summary>
	/// チュートリアルで特定のユニットのメニューを開かせる系
	/// </summary>
	public void OpenMenuUnit0( )
	{
		// Arguments are the group index, then the index within the group; OpenMenu queues the
		// unit's menu-opening handler.
		SelectUnit( 0, 0, SelectType.OpenMenu );
	}

	public void OpenMenuUnit5( )
	{
		SelectUnit( 0, 4, SelectType.OpenMenu );
	}

	public void OpenMenuUnit6( )
	{
		SelectUnit( 0, 4, SelectType.OpenMenu );
	}

	public void OpenMenuUnit8( )
	{
		SelectUnit( 1, 0, SelectType.OpenMenu );
	}

	/// <summary>
	/// チュートリアルで特定のユニットを選択させる系
	/// </summary>
	public void SelectUnit0( )
	{
		SelectUnit( 0, 0, SelectType.Select );
	}

	public void SelectUnit5( )
	{
		SelectUnit( 1, 0, SelectType.Select );
	}

	/// <summary>
	/// チュートリアルで特定のユニットをマルチセレクトさせる系
	/// </summary>
	public void MultiSelectSelectUnit1( )
	{
		SelectUnit( 0, 0, SelectType.MultiSelect );
	}

	public void MultiSelectSelectUnit2( )
	{
		SelectUnit( 0, 1, SelectType.MultiSelect );
	}

	public void MultiSelectSelectUnit3( )
	{
		SelectUnit( 0, 2, SelectType.MultiSelect );
	}

	public void MultiSelectSelectUnit4( )
	{
		SelectUnit( 0, 3, SelectType.MultiSelect );
	}

	public void MultiSelectSelectUnit5( )
	{
		SelectUnit( 0, 4, SelectType.MultiSelect );
	}

	public void MultiSelectSelectUnit8( )
	{
		SelectUnit( 1, 2, SelectType.MultiSelect );
	}

	/// <summary>
	/// フォーカス対象のボタンにコライダーを付け足す
	/// </summary>
	public void AdditionalBoxCollider( )
	{
		// Works on the first conversation entry of the current tutorial step, whose focus button
		// SelectUnit has just set to the selection object.
		DRTutorialData RefData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>( );
		// A new collider is added on every call, so calling twice on one button leaves two
		// colliders.
		BoxCollider2D RefCollider = RefData.ConversationDataList[0].FocusButtonObj.AddComponent<BoxCollider2D>( );

		if( RefCollider != null )
		{
			RefCollider.size = new Vector3( 100f, 100f, 1.0f );
		}
	}

	/// <summary>
	/// 次のシーンに移動する
	/// </summary>
	public void GoToQuestGroupScene( )
	{
		DRSceneChange RefSceneChange = DRSharedUIUtility.GetSlideFadeButtonData( ).QuestSceneButton;

		RefSceneChange.OnSceneChange( );
	}

	/// <summary>
	/// パーティー情報を更新する
	/// </summary>
	public void UpdatePartyUnit( )
	{
		// The control returned for PutUserParty is cast to its concrete type; Init below supplies
		// the focused party's ID and the event handler.
		DRPutUserPartyNetworkCtrl RefCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserParty, false, false ) as DRPutUserPartyNetworkCtrl;

		DRNetworkEventDefault RefEvent = new DRNetworkEventDefault( );

		// The success handler is empty, so nothing in this class reacts to the reply.
		RefEvent.OnSuccess = ( ) =>
		{
			// Nothing
		};

		RefCtrl.Init( DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, RefEvent );
	}

	/// <summary>
	/// チュートリアルのボタンイベントを再セット
	/// </summary>
	public void ResetButtonEvent( )
	{
		DRTutorialData RefData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>( );
		UIButtonMessage[] RefMessages = RefData.ConversationDataList[0].FocusButtonObj.GetComponents<UIButtonMessage>( );
		
		foreach( UIButtonMessage RefMessageTmp in RefMessages )
		{
			if( RefMessageTmp.target == null )
			{
				// Only the first message component with no target is rewired, to call
				// OnClickNextButtonByFocusObj on this object on click; the break leaves any other
				// untargeted ones unchanged.
				RefMessageTmp.target = this.gameObject;
				RefMessageTmp.functionName = "OnClickNextButtonByFocusObj";
				RefMessageTmp.trigger = UIButtonMessage.Trigger.OnClick;

				break;
			}
		}
	}

	#region 内部処理

	/// <summary>
	/// 選択時の動作TYPE
	/// </summary>
	enum SelectType
	{
		Select,

		MultiSelect,

		OpenMenu,
	}

	/// <summary>
	/// ユニットの選択
	/// </summary>
	void SelectUnit( int GroupIndex, int Index, SelectType Type )
	{
		DRTutorialData		RefData			= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>( );
		GameObject			RefUnitData		= RefUnitManager.GetUnitData( GroupIndex, Index );
		// The unit object must have children named OptionData and SelectUnitIcon, and the objects
		// made from them must contain the icon and label names looked up below.
		GameObject			RefOption		= DRTutorialUtility.CreateSpawnDecoObj( RefUnitData.transform.FindChild( "OptionData" ).gameObject );
		GameObject			RefSelect		= DRTutorialUtility.CreateSpawnDecoObj( RefUnitData.transform.FindChild( "SelectUnitIcon" ).gameObject );

		RefNewIcon				= RefOption.transform.FindChild( "NewIcon" ).gameObject.GetComponent<UISprite>( );
		RefSetIcon				= RefOption.transform.FindChild( "SetIcon" ).gameObject.GetComponent<UISprite>( );
		RefEvolutionIcon		= RefOption.transform.FindChild( "EvolutionIcon" ).gameObject.GetComponent<UISprite>( );
		RefSkillLevelLabel		= RefSelect.transform.FindChild( "UnitSkillLevelLabel" ).gameObject.GetComponent<UILabel>();

		//==== 進化素材のみ適用 ====//
		if( DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase )
		{
			// Only when choosing an evolution base is the evolution icon shown fully opaque and
			// the skill level label hidden.
			if( RefEvolutionIcon != null )
			{
				RefEvolutionIcon.gameObject.SetActive( true );
				RefEvolutionIcon.alpha = 1.0f;
			}

			if( RefSkillLevelLabel != null )
			{
				RefSkillLevelLabel.alpha = 0;
			}
		}
		
		//==== 位置を揃える ====//
		GameObject		RefBase			= RefUnitData;

		RefOption.transform.localPosition		= RefBase.transform.localPosition;
		RefSelect.transform.localPosition		= RefBase.transform.localPosition;

		// スキル対象のアイコンをずらす処理の変更対応
		float		MoveX			= -10f;
		// Each group moves the objects 118 down, and the base lift of 203 shrinks by a per-list
		// amount; for example group 1 in the evolution base list gets 203 - 50 - 118 = 35 on y and
		// -10 on x.
		float		MoveY			= ( GroupIndex * -118.0f );
		float		MoveScale		= 203f;

		if( DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase )
		{
			MoveScale -= 49f;
		}
		if( DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial )
		{
			MoveScale -= 47f;
		}
		if( DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase )
		{
			MoveScale -= 50f;
		}

		RefOption.transform.localPosition			= new Vector3( RefOption.transform.localPosition.x + MoveX, MoveScale + RefOption.transform.localPosition.y + MoveY, RefOption.transform.localPosition.z );
		RefSelect.transform.localPosition			= new Vector3( RefSelect.transform.localPosition.x + MoveX, MoveScale + RefSelect.transform.localPosition.y + MoveY, RefSelect.transform.localPosition.z );

		//==== ボタン情報を登録 ====//
		RefData.ConversationDataList[0].FocusButtonObj = RefSelect;

		//==== コライダーを登録 ====//
		AdditionalBoxCollider( );

		//==== イベント情報を登録 ====//
		DRTutorialData.TutorialEventFunction	RefEventStructure				= new DRTutorialData.TutorialEventFunction( );

		// The event targets the unit object, not this tutorial object, and the function name
		// chosen below depends on the select type.
		RefEventStructure.EventListener			= RefUnitData;

		switch( Type )
		{
			case SelectType.Select:
				RefEventStructure.FunctionName = "OnUnitPartyAddButtonClick";
				break;

			case SelectType.OpenMenu:
				RefEventStructure.FunctionName = "OnOpenUnitMenuButtonClick";
				break;

			case SelectType.MultiSelect:
				RefEventStructure.FunctionName = "OnMultiUnitSelectButtonClick";
				break;
		}
		
		RefEventStructure.Timing				= DRTutorialData.EventType.End;

		// The event is appended, so selecting again on the same step adds a second call at step
		// end.
		RefData.ConversationDataList[0].CallEvents.Add( RefEventStructure );
	}

	#endregion
}
