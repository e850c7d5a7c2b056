/*
 * Drives the upper half of the unit detail screen for an owned unit or an encyclopedia entry,
 * depending on which getter of DRTemporaryGameData.SelectDetailUnitData returns data. OnStartScene
 * resets the story window, runs both initializers, turns the resulting voice list into one load
 * request, and sets up the status point, skill window and my hero buttons. Handlers open and close
 * the story window through a guarded tween, cycle voices in a coroutine and send favorite changes
 * to the server. They also show limit break materials from a per-unit cache and register, clear or
 * swap the my hero unit through popups that share one settings field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニット詳細画面（上部）
/// </summary>
public class DRUnitDetailTopUI : MonoBehaviour
{
    /// <summary>ユニット詳細画像</summary>
    [SerializeField] private UITexture RefUnitDetailTexture;
    /// <summary>クラスのアイコン</summary>
    [SerializeField] private UISprite RefClassIconSprite;
    /// <summary>クラスの名称</summary>
    [SerializeField] private UILabel RefClassNameLabel;
    /// <summary>紹介文</summary>
    [SerializeField] private UILabel RefFlavorLabel;
    /// <summary>装備品の有無</summary>
    [SerializeField] private UISprite RefEquipmentIconSprite;
    /// <summary>ストーリーウィンドウを閉じるボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefStoryWindowCloseButtonObj;
    /// <summary>ストーリーウィンドウのトゥイーンスケール</summary>
    [SerializeField] private TweenScale RefStoryWindowTweenScale;
    /// <summary>超必殺技情報ボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefExtremeSkillButtonObj;
    /// <summary>超必殺技情報ボタンの属性アイコン</summary>
    [SerializeField] private UISprite RefExtremeSkillElementSprite;
    /// <summary>ヒント＆コツボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefHintsAndTipsButtonObj;
    /// <summary>声再生ボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefVoicePlayButtonObj;
    /// <summary>お気に入り切り替えボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefFavoriteSwitchButtonObj;
    /// <summary>お気に入りボタンのスプライト</summary>
    [SerializeField] private UISprite RefFavoriteSwitchButtonSprite;
    /// <summary>限界突破の素材ボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefLimitBreakMaterialButtonObj;
    /// <summary>限界突破の素材一覧ポップアップのオブジェクト</summary>
    [SerializeField] public GameObject RefLimitBreakMaterialPopUpObj;
    /// <summary>パワーアップステータスポイント付与ボタンのオブジェクト</summary>
    [SerializeField] private GameObject RefStatusPointButtonObj;
    /// <summary>信頼ランクアイコン</summary>
    [SerializeField] private DRTrustyRankIcon _trustyRankIcon;
    /// <summary>スキル説明ウインドウ</summary>
    [SerializeField] private DRSkillsDescriptionWindow _skillsDescriptionWindow;
    /// <summary>マイヒーロー</summary>
    [SerializeField] private DRMyHeroSettingButton _myHeroButton;

    /// <summary>ストーリー画像が開いているか</summary>
    private bool IsOpenWindow;
    /// <summary>ウィンドウのトゥイーン中か</summary>
    private bool IsTweenWindow;
    /// <summary>変身前後限界突破の素材のユニット一覧</summary>
    private Dictionary<long, List<DRData.DRDataUnit>> limitBreakMaterials = new Dictionary<long, List<DRData.DRDataUnit>>();

    /// <summary>キャラクターの音声のリスト</summary>
    private List<DRData.DRDataVoice> UnitVoiceDataList = new List<DRData.DRDataVoice>();
    /// <summary>今回再生するボイスのインデックス</summary>
    private int NowPlayVoiceIndex;
    /// <summary>前回再生したボイスのインデックス</summary>
    private int PrevPlayVoiceIndex;
    /// <summary>音声ファイルのロードラベル</summary>
    private string VoiceLoadLabel = string.Empty;
    /// <summary>お気に入りの切り替え</summary>
    private DRPutUnitsFavoriteNetworkCtrl.EState SwitchFavoriteState;
    /// <summary>マイヒーロー切り替え時の確認ポップアップの設定</summary>
    private DRCommonPopUpMessageBox.Settings _changeMyHeroConfirmPopup;
    /// <summary>マイヒーロー切り替え時の確認ポップアップで、はいを押したフラグ</summary>
    private bool _pushedYesAtConfirm = false;
    /// <summary>ヒント＆コツボタンのwebviewのタイトルバーに表示される名称</summary>
    private string HintsAndTipsHash = string.Empty;


    /// <summary>
    /// シーン初期化
    /// </summary>
    private void OnStartScene()
    {
        // ウィンドウを非表示にする
        IsOpenWindow = false;
        // IsTweenWindow starts false so the first story click is accepted. The window object is
        // hidden and its tween rewound so that opening scales up from zero.
        IsTweenWindow = false;
        RefStoryWindowTweenScale.gameObject.SetActive( false );
        RefStoryWindowTweenScale.ResetToBeginning();
        RefStoryWindowCloseButtonObj.SetActive( false );

        // 各データをセッティング
        UnitVoiceDataList.Clear();                                  // ボイスデータリストをクリア
        NowPlayVoiceIndex = 0;                                      // 再生準備中のボイスのインデックスを初期化
        PrevPlayVoiceIndex = 0;                                     // 前回再生したボイスのインデックスを初期化
        VoiceLoadLabel = string.Empty;                              // ロードタグのリセット
        // Each initializer does work only when its getter returns data, and only there can
        // UnitVoiceDataList be replaced. That is why the load list below is built after both have
        // run.
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();

        // 育成強化のステータスポイントボタンを取得
        SetStatusPointButton();

        // ロードリストの作成
        List<int> loadVoiceIDList = new List<int>();
        // Voices without an ID are skipped. If the list is empty or no entry has an ID, no load
        // starts and VoiceLoadLabel stays at its reset value.
        for ( int i = 0; i < UnitVoiceDataList.Count; i++ )
        {
            if ( !UnitVoiceDataList[i].HasVoiceID )
            {
                continue;
            }
            loadVoiceIDList.Add( UnitVoiceDataList[i].VoiceID );
        }

        // ロード開始
        if ( loadVoiceIDList.Count > 0 )
        {
            // The returned label is what PlayUnitVoice polls to learn that this batch has finished
            // loading.
            VoiceLoadLabel = SysGame.Sound.LoadUnitVoice( loadVoiceIDList.ToArray() );
        }

        // スキル説明ウインドウ初期化
        SetSkillsDescriptionWindow();

        // マイヒーローセッティング
        SetMyHeroButton();
    }


    /// <summary>
    /// シーン終了
    /// </summary>
    private void OnFinishScene()
    {
        // With no voices nothing can have been played, and indexing the list below would fail on
        // an empty list.
        if ( (UnitVoiceDataList.Count <= 0) ) return;

        // 音声を止める
        string soundName = "VO_Unit_[SUFFIX]" + UnitVoiceDataList[PrevPlayVoiceIndex].VoiceID.ToString( "D6" );
        // The sound name is a fixed prefix plus the voice ID padded to six digits, so 42 becomes
        // 000042. Only the voice played most recently, tracked by PrevPlayVoiceIndex, is stopped.
        SysGame.Sound.StopSE( soundName, SysSound.FadeTimeType.None );
    }


    /// <summary>
    /// ストーリーボタンを押した時のイベント
    /// </summary>
    public void OnStoryButtonClick()
    {
        // Clicks during either tween are ignored, so the open and close animations never overlap.
        if ( IsTweenWindow ) return;

        // IsOpenWindow turns true as soon as opening starts but is cleared only when the close
        // tween ends, so it still reads true during the close.
        if ( IsOpenWindow )
        {
            // ポップアップを閉じる
            IsTweenWindow = true;
            // The tween calls OnFinishedWindowCloseTween by name on this object, which hides the
            // window and close button once the scale reaches zero.
            DRCommonUIUtility.PlayTweenScale( RefStoryWindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTween" );
        }
        else
        {
            // The close button and window are activated before the tween starts so that the
            // scale-up is visible.
            if ( !RefStoryWindowCloseButtonObj.activeSelf )
            {
                RefStoryWindowCloseButtonObj.SetActive( true );
            }
            if ( !RefStoryWindowTweenScale.gameObject.activeSelf )
            {
                RefStoryWindowTweenScale.gameObject.SetActive( true );
            }

            // ポップアップを開く
            IsOpenWindow = true;
            IsTweenWindow = true;
            // When the tween completes, OnFinishedWindowOpenTween clears IsTweenWindow, which lets
            // the next click close the window.
            DRCommonUIUtility.PlayTweenScale( RefStoryWindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTween" );
        }
    }


    /// <summary>
    /// ボイス再生ボタンを押した時のイベント
    /// </summary>
    public void OnVoicePlayButtonClick()
    {
        // The list stays empty when the unit has no encyclopedia voices or its encyclopedia entry
        // is not Owned, so those clicks play nothing.
        if ( UnitVoiceDataList.Count <= 0 ) return;

        // This runs as a coroutine so playback can wait for the voice load.
        StartCoroutine( PlayUnitVoice() );
    }


    /// <summary>
    /// お気に入り切り替えボタンを押した時のイベント
    /// </summary>
    public void OnChangeFavoriteSwitchButtonClick()
    {
        // Returns without sending anything when no owned unit is selected.
        var sendUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( sendUnitData == null ) return;

        // お気に入りの変更
        bool isFavorite = !sendUnitData.Favorite;

        // パラメーター作成
        DRPutUnitsFavoriteNetworkCtrl network = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUnitsFavorite, false, false ) as DRPutUnitsFavoriteNetworkCtrl;
        DRNetworkEventDefault networkDefaultEvent = new DRNetworkEventDefault();
        networkDefaultEvent.OnSuccess = OnUnitsFavoriteSuccess;
        // The target state is the inverse of the unit's current Favorite flag and is kept in
        // SwitchFavoriteState. The button sprite is redrawn only in OnUnitsFavoriteSuccess, after
        // the server call succeeds.
        SwitchFavoriteState = isFavorite ? DRPutUnitsFavoriteNetworkCtrl.EState.Favorite : DRPutUnitsFavoriteNetworkCtrl.EState.UnFavorite;
        network.Init( sendUnitData.ID, SwitchFavoriteState, networkDefaultEvent );
    }


    /// <summary>
    /// ヒント＆コツボタンを押した時のイベント
    /// </summary>
    public void OnHintsAndTipsButtonClick()
    {
        // The recommend page opens only when SettingOrca reports success for HintsAndTipsHash and
        // the current player.
        if ( !DRCommonUIUtility.SettingOrca( HintsAndTipsHash, DRData.DRDataManager.Instance.UserManager.Player, null ) ) return;

        Orca.ShowRecommendPage( HintsAndTipsHash, 0, string.Empty );
    }


    /// <summary>
    /// 限界突破の素材一覧ボタンを押した時のイベント
    /// </summary>
    public void OnLimitBreakMaterialButtonClick()
    {
        if ( RefLimitBreakMaterialPopUpObj == null ) return;

        // Materials are looked up by this base unit ID, which relies on CheckHasLimitBreak having
        // cached that key during initialization.
        var unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail().UnitBase;

        // ポップアップの生成
        GameObject popupObject = DRUtility.Instantiate( RefLimitBreakMaterialPopUpObj, this.gameObject.transform );

        // ポップアップの設定
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popupObject.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        // The popup uses the fixed location (0, 36) instead of being centred.
        settings.Location = new Vector2( 0f, 36f );

        // ポップアップオリジナル設定
        var originalBox = popupObject.GetComponent<DRLimitBreakMaterialPopUp>();
        originalBox.Settings = settings;
        originalBox.SettingMaterialUnit( limitBreakMaterials[unitData.ID] );

        // ポップアップを立ち上げる
        DRPopUpUtility.Add( settings );
    }


    /// <summary>
    /// マイヒーローボタンを押した時のイベント
    /// </summary>
    public void OnMyHeroButtonClick()
    {
        // Three outcomes follow. With no my hero yet, this unit is registered. If this unit is
        // already the my hero, it is unregistered. If another unit is, a confirmation is asked
        // before swapping.
        var sendUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( sendUnitData == null ) return;

        // マイヒーロー登録していない時
        if ( !DRMyHero.Instance.IsRegistered() )
        {
            // マイヒーロー登録
            DRMyHero.Instance.SetUserUnitId( sendUnitData.ID );

            // マイヒーローボタンを切り替え
            _myHeroButton.Switch( IsMyHero() );

            // Registering also favorites the unit when it is not one yet. The returned flag adds
            // the auto-favorite line to the message.
            bool autoFavorite = SetUnitFavorite( sendUnitData );

            OpenMyHeroMessagePopup(
                string.Format( "マイヒーローを設定しました{0}",
                        autoFavorite ? "\n自動でお気に入り設定しました" : string.Empty ) );

            return;
        }

        // マイヒーロー登録している時
        if ( DRMyHero.Instance.GetUserUnitId() == sendUnitData.ID )
        {
            // マイヒーロー解除
            DRMyHero.Instance.UnsetUserUnitId();

            // マイヒーローボタンを切り替え
            _myHeroButton.Switch( IsMyHero() );

            OpenMyHeroMessagePopup( "マイヒーローを解除しました" );

            return;
        }

        // Reached only when a different unit is the registered my hero.
        OpenMyHeroChangeConfirmPopup( DRMyHero.Instance.GetUserUnitId(), sendUnitData.ID );
    }


    /// <summary>
    /// 変更時の確認ポップアップを開く
    /// </summary>
    private void OpenMyHeroChangeConfirmPopup( long oldUserUnitId, long newUserUnitId )
    {
        // Both units are looked up with the second argument true. If either is missing, the whole
        // my hero setting is cleared and no popup opens.
        DRData.DRDataPlayerUnitInstance oldUnitData = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned( oldUserUnitId, true );
        DRData.DRDataPlayerUnitInstance newUnitData = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned( newUserUnitId, true );

        // PlayerUnit が消失していたらマイヒーロー設定を削除する
        if ( oldUnitData == null || newUnitData == null )
        {
            DRMyHero.Instance.ClearAllSettings();
            return;
        }

        // ボタンを押した時の処理
        DRCommonPopUpFrameBase.OnClickDelegateType onClickButton = ( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType ) =>
        {
            // ポップアップ独自の処理
            _pushedYesAtConfirm = buttonType == DRCommonPopUpUIBase.EButtonType.Button1;

            // ポップアップを閉じる
            DRPopUpUtility.Close( _changeMyHeroConfirmPopup );
        };

        // ポップアップを閉じた時の処理
        DRCommonPopUpUIBase.OnCloseDelegateType onClosePopup = () =>
        {
            // Acting in the close callback rather than the click handler means the change and its
            // message popup happen only after the confirm popup has closed. Only Button1, labelled
            // Yes, sets the flag.
            if ( _pushedYesAtConfirm )
            {
                // The unit is read again from the current selection rather than from
                // newUserUnitId.
                var sendUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();

                // マイヒーローを書き換える
                DRMyHero.Instance.SetUserUnitId( sendUnitData.ID );

                // マイヒーローボタンを切り替え
                _myHeroButton.Switch( IsMyHero() );

                bool autoFavorite = SetUnitFavorite( sendUnitData );

                // OpenMyHeroMessagePopup overwrites _changeMyHeroConfirmPopup with new settings,
                // so the field then refers to the message popup instead.
                OpenMyHeroMessagePopup(
                    string.Format( "マイヒーローを変更しました{0}",
                        autoFavorite ? "\n自動でお気に入り設定しました" : string.Empty ) );
            }
        };

        // ポップアップの設定
        _changeMyHeroConfirmPopup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // Button1 is Yes and Button2 is No; the click handler above treats only Button1 as
        // confirmation.
        _changeMyHeroConfirmPopup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        _changeMyHeroConfirmPopup.Title = "マイヒーローを変更しますか？";
        // The message shows the old unit's name, then a line holding a down arrow, then the new
        // unit's name.
        _changeMyHeroConfirmPopup.Message = string.Format( "{0}\n↓\n{1}", oldUnitData.Name, newUnitData.Name );
        _changeMyHeroConfirmPopup.Button1Text = Localization.Get( "Common_Yes" );
        _changeMyHeroConfirmPopup.Button2Text = Localization.Get( "Common_No" );
        // The back key maps to Button2, the No choice.
        _changeMyHeroConfirmPopup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        _changeMyHeroConfirmPopup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        _changeMyHeroConfirmPopup.OnClickDelegate = onClickButton;
        _changeMyHeroConfirmPopup.OnCloseDelegate = onClosePopup;

        // ポップアップを立ち上げる
        DRPopUpUtility.Add( _changeMyHeroConfirmPopup );
    }


    /// <summary>
    /// マイヒーローのメッセージポップアップを開く
    /// </summary>
    private void OpenMyHeroMessagePopup( string message )
    {
        // ボタンを押した時の処理
        DRCommonPopUpFrameBase.OnClickDelegateType onClickButton = ( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType ) =>
        {
            // ポップアップを閉じる
            DRPopUpUtility.Close( _changeMyHeroConfirmPopup );
        };

        // ポップアップの設定
        _changeMyHeroConfirmPopup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // A single acknowledgement button, which the back key also maps to.
        _changeMyHeroConfirmPopup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        _changeMyHeroConfirmPopup.Title = "マイヒーロー";
        _changeMyHeroConfirmPopup.Message = message;
        _changeMyHeroConfirmPopup.Button1Text = Localization.Get( "Common_Yes" );
        _changeMyHeroConfirmPopup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        _changeMyHeroConfirmPopup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        _changeMyHeroConfirmPopup.OnClickDelegate = onClickButton;

        // ポップアップを立ち上げる
        DRPopUpUtility.Add( _changeMyHeroConfirmPopup );
    }


    /// <summary>
    /// マイヒーローに登録時、ユニットをお気に入り設定する
    /// </summary>
    private bool SetUnitFavorite( DRData.DRDataPlayerUnitInstance unitData )
    {
        bool autoFavorite = false;

        // マイヒーローをお気に入り設定
        if ( !unitData.Favorite )
        {
            // This reuses the favorite toggle; because the unit is not a favorite here, the
            // request asks for Favorite. A true result only means the request was sent, not that
            // it succeeded.
            OnChangeFavoriteSwitchButtonClick();
            autoFavorite = true;
        }

        return autoFavorite;
    }


    /// <summary>
    /// スキル説明ウインドウ初期化
    /// </summary>
    private void SetSkillsDescriptionWindow()
    {
        // ユニットのセットしているスキルを確認
        DRData.DRDataActiveSkillPlayer activeSkill =
            DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail() != null
                ? DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail().ActiveSkill
                : DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail().ActiveSkill;

        // ランダム必殺技ではなければ、それ以上のことはしない
        if ( activeSkill == null || activeSkill.Type != DRData.EPlayerSkillType.Random ) return;

        // ランダム必殺技のデータを取得
        DRData.DRDataActiveSkillActionPlayerRandom randomAction = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction( activeSkill.ID ) as DRData.DRDataActiveSkillActionPlayerRandom;
        // Only random-type active skills reach here, and the window receives that skill's list of
        // normal skills.
        List<DRData.DRDataActiveSkillPlayer> normalSkillList = randomAction.GetNormalSkills();

        _skillsDescriptionWindow.Init( normalSkillList, false, null );
    }


    /// <summary>
    /// マイヒーローボタンのセット
    /// </summary>
    private void SetMyHeroButton()
    {
        // The my hero button uses the same visibility rule as the status point button.
        bool abletoShow = IsAbleToShowExtraButton();
        _myHeroButton.Init( abletoShow, IsMyHero() );
    }


    /// <summary>
    /// 追加ボタンを表示できる条件のチェック
    /// </summary>
    private bool IsAbleToShowExtraButton()
    {
        // チュートリアルの条件を満たしているか
        if ( !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ) return false;

        // Without a selected owned unit the extra buttons are hidden.
        var unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( unitData == null ) return false;

        // 所持ユニットかチェック
        // 使用可能なクラスかチェック
        // コストが設定されているかチェック
        // 対象ユニットが通常のパーティユニットか
        bool abletoShow =
            unitData.IsMyPlayerUnit() &&
            DRCommonUIUtility.CheckUsableUnitClass( unitData.Class ) &&
            unitData.Cost > 0 &&
            unitData.PlayerUnitBase.PartyUnitType == DRData.EPartyUnitType.Normal;

        return abletoShow;
    }


    /// <summary>
    /// マイヒーローかのチェック
    /// </summary>
    private bool IsMyHero()
    {
        var unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( unitData == null ) return false;

        // With no selected unit the answer is false even if a my hero is registered.
        return DRMyHero.Instance.GetUserUnitId() == unitData.ID;
    }


    /// <summary>
    /// プレイヤーユニットの詳細の初期化
    /// </summary>
    private void InitializePlayerUnitDetail()
    {

        // ユニットデータを取得
        var playerUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( playerUnitDetail == null ) return;

        #region   ボイス再生ボタンの設定
        // ボイスリストを取得
        RefVoicePlayButtonObj.SetActive( playerUnitDetail.PlayerUnitBase.GetVoiceList( DRData.EVoiceType.Encyclopedia ).Count > 0 );

        // ボイスボタンの有効化が成功していたら
        if ( RefVoicePlayButtonObj.activeSelf )
        {
            // 図鑑の情報を取得
            List<DRData.DRDataEncyclopediaEntry> encyData = new List<DRData.DRDataEncyclopediaEntry>( DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values );

            // 	DR図鑑にユニットが解放されているか
            bool isOpend = encyData.Find( data => ( data.PlayerUnit.UnitBase.ID == playerUnitDetail.PlayerUnitBase.UnitBase.ID
                                                    && data.CollectionStatus == DRData.ECollectionStatus.Owned ) ) != null;

            // ボタンの色替
            DRCommonUIUtility.ChangeButtonGrayOut( !isOpend, isOpend, RefVoicePlayButtonObj );

            // 条件が合致してたらボイスデータを設定
            if ( isOpend )
            {
                // Voices are copied into a new list only when the encyclopedia has an Owned entry
                // with this base unit ID. Otherwise the button is grayed out and the list stays
                // empty, so clicks do nothing.
                UnitVoiceDataList = new List<DRData.DRDataVoice>( playerUnitDetail.PlayerUnitBase.GetVoiceList( DRData.EVoiceType.Encyclopedia ) );
            }
        }
        #endregion

        // 所持ユニットか
        // ※所持ユニットだけ装備品が付けられます
        bool isOwnUnit = false;
        if ( playerUnitDetail.IsMyPlayerUnit() )
        {
            isOwnUnit = true;
        }

        // お気に入りボタンを表示可能か
        if ( isOwnUnit )
        {
            // The favorite button needs an owned unit, a cost above zero and a finished tutorial;
            // the same variable is reused to hold that combined result.
            isOwnUnit = ( playerUnitDetail.Cost > 0 && DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true );
        }

        // お気に入り切り替えの表示
        RefFavoriteSwitchButtonObj.gameObject.SetActive( isOwnUnit );
        if ( isOwnUnit )
        {
            // The sprite reflects the current flag, and MakePixelPerfect resizes it to that
            // sprite's native size.
            RefFavoriteSwitchButtonSprite.spriteName = playerUnitDetail.Favorite ? "Card_Favorite" : "Card_Favorite_Off";
            RefFavoriteSwitchButtonSprite.MakePixelPerfect();
        }

        // サイドボタンの配置をセッティング
        SettingSideButtonPosition();

        // 超必殺技を持っているか
        RefExtremeSkillButtonObj.SetActive( !( playerUnitDetail.UtmostSkill == null ) );
        RefExtremeSkillElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName( playerUnitDetail.Element, false );

        // ユニット立ち絵
        RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3( 0f, 0f, -10f );
        // A 128 by 128 size at z -10 is used until the load finishes. OnLoadedAssetBundle then
        // resizes the texture to 512 by 512 and moves it to y -73.
        RefUnitDetailTexture.SetDimensions( 128, 128 );
        DRUtility.AsyncLoadAssetBundle(
            DRConstant.DetailedAssetBundleType.TexUnitFull,
            playerUnitDetail.PlayerUnitBase,
            RefUnitDetailTexture,
            OnLoadedAssetBundle,
            false );

        // 装備しているアイテムがあるか
        RefEquipmentIconSprite.gameObject.SetActive( !( playerUnitDetail.UserEquipment == null ) );

        // 各データのセッティング
        SettingClassData( playerUnitDetail.Class );
        // Two-character backslash-n sequences in the description become real line breaks, and the
        // text is wrapped in NGUI color markup using EEC474.
        RefFlavorLabel.text = "[c][EEC474]" + playerUnitDetail.Description.Replace( "\\n", "\n" ) + "[-][/c]";

        // 限界突破可能か判定
        CheckHasLimitBreak();
    }

    /// <summary>
    /// 図鑑ユニットの詳細の初期化
    /// </summary>
    private void InitializePictorialBoolUnitDetail()
    {
        // ユニットデータを取得
        var pictorialBookUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if ( pictorialBookUnitDetail == null ) return;

        #region   ボイス再生ボタンの設定
        // ボイスリストを取得
        RefVoicePlayButtonObj.SetActive( pictorialBookUnitDetail.GetVoiceList( DRData.EVoiceType.Encyclopedia ).Count > 0 );

        // ボイスボタンの有効化が成功していたら
        if ( RefVoicePlayButtonObj.activeSelf )
        {
            // 図鑑の情報を取得
            List<DRData.DRDataEncyclopediaEntry> encyData = new List<DRData.DRDataEncyclopediaEntry>( DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values );

            // 	DR図鑑にユニットが解放されているか
            bool isOpend = encyData.Find( data => ( data.PlayerUnit.UnitBase.ID == pictorialBookUnitDetail.UnitBase.ID
                                                    && data.CollectionStatus == DRData.ECollectionStatus.Owned ) ) != null;

            // ボタンの色替
            DRCommonUIUtility.ChangeButtonGrayOut( !isOpend, isOpend, RefVoicePlayButtonObj );

            // 条件が合致してたらボイスデータを設定
            if ( isOpend )
            {
                // Same unlock rule as the owned-unit path, keyed on this entry's base unit ID.
                UnitVoiceDataList = new List<DRData.DRDataVoice>( pictorialBookUnitDetail.GetVoiceList( DRData.EVoiceType.Encyclopedia ) );
            }
        }
        #endregion

        // お気に入りボタンを表示可能か
        RefFavoriteSwitchButtonObj.gameObject.SetActive( false );

        // サイドボタンの配置をセッティング
        SettingSideButtonPosition();


        // 超必殺技を持っているか
        RefExtremeSkillButtonObj.SetActive( !( pictorialBookUnitDetail.UtmostSkill == null ) );
        RefExtremeSkillElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName( pictorialBookUnitDetail.Element, false );

        // ユニット立ち絵
        RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3( 0f, 0f, -10f );
        RefUnitDetailTexture.SetDimensions( 128, 128 );
        DRUtility.AsyncLoadAssetBundle(
            DRConstant.DetailedAssetBundleType.TexUnitFull,
            pictorialBookUnitDetail,
            RefUnitDetailTexture,
            OnLoadedAssetBundle,
            false );

        // 装備しているアイテムがあるか
        RefEquipmentIconSprite.gameObject.SetActive( false );

        // 各データのセッティング
        SettingClassData( pictorialBookUnitDetail.Class );
        RefFlavorLabel.text = "[c][EEC474]" + pictorialBookUnitDetail.Description.Replace( "\\n", "\n" ) + "[-][/c]";

        // 限界突破の素材ボタンを非表示
        RefLimitBreakMaterialButtonObj.SetActive( false );
    }

    /// <summary>
    /// AssetBundleをロードし終わった時に呼ばれる
    /// </summary>
    private void OnLoadedAssetBundle()
    {
        // 既に破棄されていたら
        if ( RefUnitDetailTexture == null ) return;

        // ユニット立ち絵調整
        RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3( 0f, -73f, 0f );
        RefUnitDetailTexture.SetDimensions( 512, 512 );
    }

    /// <summary>
    /// クラス関連の画像や文字をセットする
    /// </summary>
    /// <param name="classData">クラス情報</param>
    private void SettingClassData( DRData.EClass classData )
    {
        DRCommonUIUtility.SetUnitClassNameAndIcon( classData, RefClassIconSprite, RefClassNameLabel );
    }

    /// <summary>
    /// ウィンドウが開く際の開いたトゥイーンが終わった後に呼ばれます
    /// </summary>
    private void OnFinishedWindowOpenTween()
    {
        IsTweenWindow = false;
    }

    /// <summary>
    /// ウィンドウをとじる時の閉じたトゥイーンが終わった後に呼ばれます
    /// </summary>
    private void OnFinishedWindowCloseTween()
    {
        IsTweenWindow = false;

        // Flags and objects are reset only here, after the scale reaches zero, so the window stays
        // visible for the whole close animation.
        IsOpenWindow = false;
        RefStoryWindowCloseButtonObj.SetActive( false );
        RefStoryWindowTweenScale.gameObject.SetActive( false );
    }

    /// <summary>
    /// ユニットの音声を再生する
    /// </summary>
    private IEnumerator PlayUnitVoice()
    {
        // ボイスのロードが完了しているか
        while ( !SysGame.Sound.IsLoadedSound( VoiceLoadLabel ) )
        {
            // This waits frame by frame until loading is complete before playback goes ahead.
            yield return 0;
        }

        // ボイスの再生
        SysGame.Sound.StopUnitVoice( UnitVoiceDataList[NowPlayVoiceIndex] );
        // The selected voice is stopped first and then played from the start.
        SysGame.Sound.PlayUnitVoice( UnitVoiceDataList[NowPlayVoiceIndex], null );
        // PrevPlayVoiceIndex records the voice just played so that OnFinishScene can stop it.
        PrevPlayVoiceIndex = NowPlayVoiceIndex;

        // 再生するボイスのインデックスをインクリ
        NowPlayVoiceIndex++;
        // The index wraps around: with three voices, clicks play 0, 1, 2 and then 0 again.
        if ( NowPlayVoiceIndex >= UnitVoiceDataList.Count ) NowPlayVoiceIndex = 0;
    }

    /// <summary>
    /// ユニットをお気に入り据える、外すのスイッチを押された時
    /// </summary>
    /// <param name="isActive">お気に入りにするか</param>
    private void OnChangeFavoriteSwitch( bool isActive )
    {
        // Sends the same request as OnChangeFavoriteSwitchButtonClick, except that the target
        // state comes from isActive instead of toggling the current flag.
        var sendUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( sendUnitData == null ) return;

        // パラメーター作成
        DRPutUnitsFavoriteNetworkCtrl network = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUnitsFavorite, false, false ) as DRPutUnitsFavoriteNetworkCtrl;
        DRNetworkEventDefault networkDefaultEvent = new DRNetworkEventDefault();
        networkDefaultEvent.OnSuccess = OnUnitsFavoriteSuccess;
        SwitchFavoriteState = isActive ? DRPutUnitsFavoriteNetworkCtrl.EState.Favorite : DRPutUnitsFavoriteNetworkCtrl.EState.UnFavorite;
        network.Init( sendUnitData.ID, SwitchFavoriteState, networkDefaultEvent );
    }

    /// <summary>
    /// ユニットをお気に入り据えるの処理が成功した時のコールバック
    /// </summary>
    private void OnUnitsFavoriteSuccess()
    {
        var sendUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( sendUnitData == null ) return;

        // Redraws the sprite from the unit's Favorite value as it reads after the request
        // succeeds.
        RefFavoriteSwitchButtonSprite.spriteName = sendUnitData.Favorite ? "Card_Favorite" : "Card_Favorite_Off";
        RefFavoriteSwitchButtonSprite.MakePixelPerfect();
    }

    /// <summary>
    /// お気に入りボタンの配置をセッティング
    /// </summary>
    private void SettingSideButtonPosition()
    {
        // ボタンの表示数で配置を変える
        float tempY = 6f;
        // Only the favorite button is positioned, at x 280 and y 6, when it is active.
        if ( RefFavoriteSwitchButtonObj.activeSelf )
        {
            RefFavoriteSwitchButtonObj.transform.localPosition = new Vector3( 280f, tempY, 0f );
            tempY += 80f;
        }
    }

    /// <summary>
    /// 限界突破可能か判定する
    /// </summary>
    private void CheckHasLimitBreak()
    {
        // 今回表示するユニット
        var thisUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        var baseUnitData = thisUnitData.UnitBase;
        var playerUnitData = thisUnitData.PlayerUnitBase;
        long activeId = baseUnitData.ID;
        int arousalLevel = baseUnitData.ArousalLevel;
        DRData.EElement element = baseUnitData.Element;

        // Materials are computed once per base unit ID from its ID, element and arousal level.
        // Later calls, including the material popup, reuse the cached list from
        // limitBreakMaterials.
        if ( !limitBreakMaterials.ContainsKey( activeId ) )
        {
            // 全ユニットを元に変身ユニットの素材を取得
            List<DRData.DRDataUnit> materials = DRData.DRDataManager.Instance.TableManager.GetLimitBreakElementUnits( activeId, element, arousalLevel );
            limitBreakMaterials.Add( activeId, materials );
        }

        // The button shows only when materials exist and OverRank is below the number of arousal
        // abilities. For example, OverRank 2 with 3 abilities shows it, while OverRank 3 hides it.
        bool isDisplay = limitBreakMaterials[activeId].Count > 0 &&
            playerUnitData.OverRank < playerUnitData.ArousalAbilities.Count;

        RefLimitBreakMaterialButtonObj.SetActive( isDisplay );
    }

    /// <summary>
    /// ステータスポイントボタンをセットする
    /// </summary>
    private void SetStatusPointButton()
    {
        // The trust rank icon is set up only when the extra-button rule passes, and the status
        // point button is shown under that same rule.
        bool abletoShow = IsAbleToShowExtraButton();
        var unitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();

        // 無効化する条件に合致しないなら信頼ランクアイコンをセット
        if ( abletoShow )
        {
            _trustyRankIcon.Init( unitData, DRTrustyRankIcon.Size.Small, true );
        }

        RefStatusPointButtonObj.SetActive( abletoShow );
    }
}
