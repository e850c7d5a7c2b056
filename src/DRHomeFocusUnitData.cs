/*
 * Shows the home scene's focus unit: the registered MyHero unit, or else the first main-party
 * unit. ShowUnit uses the 3D viewer when 3D mode is on and the unit's trusty rank is Gold or
 * higher; otherwise it fades in the 2D texture. It also resizes the tap collider, slides the side
 * button groups, may burst the magic-circle particles and locks the 2D/3D switch until a delayed
 * call unlocks it. A tap moves the 3D model to the touched point or opens the unit detail scene.
 * Several steps are scheduled with string-named Invoke calls, so those method names must not
 * change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>홈 씬의 유닛이 뛰어다니는 부분을 처리하는 스크립트</summary>
public class DRHomeFocusUnitData : MonoBehaviour
{
    /// <summary>유닛 Element의 Sprite</summary>
    public UISprite UnitElementSprite;

    /// <summary>유닛의 Level Label</summary>
    public UILabel UnitLevelLabel;

    /// <summary>유닛 이름 Label</summary>
    public UILabel UnitNameLabel;

    /// <summary>수동 렌더로 유닛 2D의 Texture</summary>
    public UITexture UnitTexture;

    /// <summary>유닛 2D Texture용 Tween Alpha 연출 레퍼런스</summary>
    public TweenAlpha UnitTextureTweenAlpha;

    /// <summary>유닛 2D Texture용 Tween Position 연출 레퍼런스</summary>
    public TweenPosition UnitTextureTweenPosition;

    /// <summary>
    /// The left and right button groups slide off screen when the 3D unit is shown and back in for
    /// 2D.
    /// </summary>
    public TweenPosition _leftBtnsTweenPosition;
    public TweenPosition _rightBtnsTweenPosition;

    /// <summary>보여줄 유저가 없을 때 활성화 될 오브젝트</summary>
    public UnityEngine.GameObject NoPartyUnitDataObj;

    public DRTrustyRankIcon _trustyRankIcon;
    public DRSwitch2D3DButton _switch2D3DButton;
    public DRMyHeroViewer _myHeroViewer;
    public UICamera _uiCamera;

    public BoxCollider2D _btnCollider;

    public DRHomeTipsManager _kumaTips;

    /// <summary>
    /// Touch bounds span half the screen size on each side of the origin, used to map viewport
    /// touches into UI coordinates.
    /// </summary>
    readonly float TOUCH_MIN_X = -DRCommonUIUtility.SCREEN_WIDTH / 2f;
    readonly float TOUCH_MIN_Y = -DRCommonUIUtility.SCREEN_HEIGHT / 2f;
    readonly float TOUCH_MAX_X = DRCommonUIUtility.SCREEN_WIDTH / 2f;
    readonly float TOUCH_MAX_Y = DRCommonUIUtility.SCREEN_HEIGHT / 2f;

    /// <summary>
    /// Chosen once in OnStartScene; a null value makes ChangeUnitData show NoPartyUnitDataObj
    /// instead of a unit.
    /// </summary>
    private DRData.DRDataPlayerUnitInstance UnitData;

    /// <summary>MyHero(포커스) 유닛 정보</summary>
    private static DRHomeFocusUnitData Instance;

    /// <summary>서포트 유닛을 눌렀을 때, 서포트 유닛 상세 팝업을 보여주기 위한 컴포넌트</summary>
    DRSupportUnitPopUp SupportUnitPopUp;

    ParticleSystem _lineLightParticle;
    ParticleSystem _lightBallParticle;

    /// <summary>
    /// True only until the first ShowUnit call, which skips the particle burst when the scene first
    /// opens.
    /// </summary>
    bool _isShowingFirstTime;

    void Update()
    {
        this.UnitTexture.MakePixelPerfect();
    }

    /// <summary>씬의 시작시 처리</summary>
    private void OnStartScene()
    {
        // UnitData and the first-show flag are set, and the particles found, before
        // ChangeUnitData, because ShowUnit depends on all three.
        this.UnitData = GetFocusUnitData();
        _isShowingFirstTime = true;
        FindParticleReferences();
        SetSwitch2D3DButton();
        ChangeUnitData();
    }

    /// <summary>유닛 버튼 클릭시의 처리</summary>
    public void OnFocusUnitClick()
    {
        if (this.UnitData == null)
        {
            return;
        }

        // 3D 유닛을 표시 중이라면 터치 위치로 이동
        if (_myHeroViewer.IsShowing == true)
        {
            // The viewport point runs from 0 to 1 on each axis. The mapping is x = -W/2 + W * vx,
            // so vx 0 gives the left edge, 0.5 the center and 1 the right edge.
            var touchPosition = _uiCamera.camera.ScreenToViewportPoint(Input.mousePosition);
            var screenX = TOUCH_MIN_X + (Math.Abs(TOUCH_MIN_X) + Math.Abs(TOUCH_MAX_X)) * touchPosition.x;
            var screenY = TOUCH_MIN_Y + (Math.Abs(TOUCH_MIN_Y) + Math.Abs(TOUCH_MAX_Y)) * touchPosition.y;
            _myHeroViewer.MoveTo(screenX, screenY);
        }
        else
        {
            // In 2D mode a tap opens the unit detail scene for the focus unit and passes
            // "HomeScene".
            DRCommonUIUtility.ChangeUnitDetailScene("HomeScene", this.UnitData, false);
        }
    }

    /// <summary>전환 버튼 클릭 시의 처리</summary>
    public void OnSwitch2D3DButtonClick(bool show3D)
    {
        // The show3D argument is not read; ShowUnit decides the mode again from DRMyHero.
        ShowUnit();
    }

    void FindParticleReferences()
    {
        DRChangeRenderQueue changeRenderQueue = DRBackgroundUIUtility.HomeMagicCircleEffect.GetComponent<DRChangeRenderQueue>();

        // Uses entries 0 and 3 of the magic circle's render-queue target list; a null entry leaves
        // its particle field unset.
        GameObject lineLightParticle = changeRenderQueue.RefTargetObjectList[0];

        GameObject lightBallGameObject = changeRenderQueue.RefTargetObjectList[3];

        if (lineLightParticle != null)
        {
            _lineLightParticle = lineLightParticle.GetComponent<ParticleSystem>();
        }

        if (lightBallGameObject != null)
        {
            _lightBallParticle = lightBallGameObject.GetComponent<ParticleSystem>();
        }
    }

    /// <summary>MyHero의 유닛 정보 또는 MainParty의 첫번째 유닛 정보를 가져온다.</summary>
    /// <returns>표시할 유닛 정보</returns>
    private DRData.DRDataPlayerUnitInstance GetFocusUnitData()
    {
        DRData.DRDataPlayerUnitInstance result;

        long userUnitId = DRMyHero.Instance.GetUserUnitId();

        // Falls back to the first main-party unit when no MyHero is registered or when its owned
        // unit can't be found.
        if (false == DRMyHero.Instance.IsRegistered())
        {
            result = DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0];
        }
        else
        {
            result = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(userUnitId, true);

            if (null == result)
            {
                result = DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0];
            }
        }

        return result;
    }

    void SetSwitch2D3DButton()
    {
        _switch2D3DButton.Init(UnitData, OnSwitch2D3DButtonClick);
    }

    /// <summary>번들 로딩 완료시의 처리</summary>
    private void OnLoadedAssetBundle()
    {
        if (null == this.UnitTexture)
            return;

        this.UnitTexture.enabled = false;
        this.UnitTexture.enabled = true;

        // After loading, the texture is placed at y -90 and sized 512x512; -90 is also where the
        // 2D fade-in tween ends.
        this.UnitTexture.gameObject.transform.localPosition = new Vector3(0, -90, 0);

        this.UnitTexture.SetDimensions(512, 512);
    }

    /// <summary>포커스 유닛 데이터(추천 서포트 유닛)의 데이터를 설정한다.</summary>
    private void ChangeUnitData()
    {
        // 포커스 유닛 데이터가 없다면 처리하지 않음
        if (null == this.UnitData)
        {
            this.UnitTexture.gameObject.SetActive(false);
            this.NoPartyUnitDataObj.SetActive(true);
            return;
        }

        ShowUnit();
        this.NoPartyUnitDataObj.SetActive(false);

        // Until the bundle arrives the texture sits at y 30 at 128x128; OnLoadedAssetBundle then
        // moves and resizes it.
        this.UnitTexture.gameObject.transform.localPosition = new Vector3(0f, 30f, 0f);

        this.UnitTexture.SetDimensions(128, 128);
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFull, this.UnitData.PlayerUnitBase, this.UnitTexture, this.OnLoadedAssetBundle);
    }

    void ShowUnit()
    {
        // The switch stays locked until OnCompleteShowUnit runs: 1.2 s later in 3D mode and 0.8 s
        // later in 2D.
        _switch2D3DButton.SetUnTappable();

        DRData.DRDataPlayerUnitInstance unitData = GetFocusUnitData();
        // 3D requires both the MyHero 3D setting and a trusty rank of at least Gold; in any other
        // case the 2D path runs.
        bool show3dMode = DRMyHero.Instance.Is3DMode() && unitData.TrustyRank >= DRData.ETrustyRank.Gold;

        // 3D
        if (show3dMode)
        {
            _myHeroViewer.Show(unitData);

            Hide2DTextureWithTween();

            // In 3D the collider covers the whole screen, so a tap anywhere reaches
            // OnFocusUnitClick as a move target.
            _btnCollider.size = new Vector2(DRCommonUIUtility.SCREEN_WIDTH, DRCommonUIUtility.SCREEN_HEIGHT);
            _btnCollider.center = new Vector2(0, 0);

            MoveUIs(false);

            // On later switches, particle emission jumps to 500 and returns to 5 after 0.3 s.
            if (_isShowingFirstTime == false)
            {
                SetParticleEmissions(500);

                Invoke("ResetParticleEmissions", 0.3f);
            }
        }
        // 2d
        else
        {
            _myHeroViewer.Hide();

            this.UnitTexture.gameObject.SetActive(true);
            //2D 유닛 로딩이 완료되기 전에는 숨겨둠
            Color unitTextureColor = UnitTexture.color;
            unitTextureColor.a = 0;
            UnitTexture.color = unitTextureColor;

            this.Invoke("Show2DTextureWithTween", 0.3f);

            // In 2D the collider shrinks to 380x350, shifted 20 up, around the unit picture.
            _btnCollider.size = new Vector2(380f, 350f);
            _btnCollider.center = new Vector2(0f, 20f);

            MoveUIs(true);
        }

        // IsShowingHakase is true when the unit's base ID is not in HakaseBaseUnitIds; the tips
        // view receives that value.
        bool isShowingHakase = IsShowingHakase();
        _kumaTips.SetView(isShowingHakase);

        _isShowingFirstTime = false;

        float delay = show3dMode ? 1.2f : 0.8f;
        Invoke("OnCompleteShowUnit", delay);
    }

    void OnCompleteShowUnit()
    {
        _switch2D3DButton.SetTappable();
    }

    void SetParticleEmissions(float value)
    {
        _lineLightParticle.emissionRate = value;
        _lightBallParticle.emissionRate = value;
    }

    void ResetParticleEmissions()
    {
        SetParticleEmissions(5);
    }

    void MoveUIs(bool show)
    {
        if (show)
        {
            // Showing waits 0.3 s, then slides both groups back to the origin over 0.2 s.
            _leftBtnsTweenPosition.delay = 0.3f;
            _leftBtnsTweenPosition.duration = 0.2f;
            _leftBtnsTweenPosition.from = new Vector3(-548, 0, 0);
            _leftBtnsTweenPosition.to = new Vector3(0, 0, 0);
            _leftBtnsTweenPosition.ResetToBeginning();
            _leftBtnsTweenPosition.PlayForward();

            _rightBtnsTweenPosition.delay = 0.3f;
            _rightBtnsTweenPosition.duration = 0.2f;
            _rightBtnsTweenPosition.from = new Vector3(480, 0, 0);
            _rightBtnsTweenPosition.to = new Vector3(0, 0, 0);
            _rightBtnsTweenPosition.ResetToBeginning();
            _rightBtnsTweenPosition.PlayForward();
            return;
        }

        // Hiding starts at once and slides the left group to x -548 and the right group to x 480
        // over 0.6 s.
        _leftBtnsTweenPosition.delay = 0;
        _leftBtnsTweenPosition.duration = 0.6f;
        _leftBtnsTweenPosition.from = new Vector3(0, 0, 0);
        _leftBtnsTweenPosition.to = new Vector3(-548, 0, 0);
        _leftBtnsTweenPosition.ResetToBeginning();
        _leftBtnsTweenPosition.PlayForward();

        _rightBtnsTweenPosition.delay = 0;
        _rightBtnsTweenPosition.duration = 0.6f;
        _rightBtnsTweenPosition.from = new Vector3(0, 0, 0);
        _rightBtnsTweenPosition.to = new Vector3(480, 0, 0);
        _rightBtnsTweenPosition.ResetToBeginning();
        _rightBtnsTweenPosition.PlayForward();
    }

    bool IsShowingHakase()
    {
        DRData.DRDataPlayerUnitInstance unitData = GetFocusUnitData();
        List<long> hakaseBaseUnitIdArray = DRData.DRDataManager.Instance.ParameterManager.UnitParameters.HakaseBaseUnitIds;
        var query = from x in hakaseBaseUnitIdArray
                    where x == unitData.PlayerUnitBase.ID
                    select x;

        // True when no ID matched; for example, with the list {10, 20} and base ID 30 the count is
        // 0, so the result is true.
        return query.Count() == 0;
    }

    void Show2DTextureWithTween()
    {
        UnitTextureTweenAlpha.ResetToBeginning();
        UnitTextureTweenAlpha.from = 0;
        UnitTextureTweenAlpha.to = 1;
        UnitTextureTweenAlpha.duration = 0.4f;
        // Removes OnCompleteHide2DTexture once for each current listener, so a fade-in can't end
        // by deactivating the texture through a callback left by an earlier hide.
        for (int i = 0, count = UnitTextureTweenAlpha.onFinished.Count; i < count; i++)
        {
            EventDelegate.Remove(UnitTextureTweenAlpha.onFinished, this.OnCompleteHide2DTexture);
        }
        UnitTextureTweenAlpha.PlayForward();

        UnitTextureTweenPosition.ResetToBeginning();
        // The unit rises from y -100 to -90 while fading in over 0.4 s.
        UnitTextureTweenPosition.from = new Vector3(0, -100, 0);
        UnitTextureTweenPosition.to = new Vector3(0, -90, 0);
        UnitTextureTweenPosition.duration = 0.4f;
        UnitTextureTweenPosition.PlayForward();
    }

    void Hide2DTextureWithTween()
    {
        // An inactive texture has nothing to fade, and no deactivation callback is attached.
        if (UnitTexture.gameObject.activeSelf == false)
        {
            return;
        }

        UnitTextureTweenAlpha.ResetToBeginning();
        UnitTextureTweenAlpha.from = 1;
        UnitTextureTweenAlpha.to = 0;
        UnitTextureTweenAlpha.duration = 0.2f;
        // Set replaces the finish listeners, so the texture is deactivated when this 0.2 s fade
        // ends.
        EventDelegate.Set(UnitTextureTweenAlpha.onFinished, this.OnCompleteHide2DTexture);
        UnitTextureTweenAlpha.PlayForward();

        UnitTextureTweenPosition.ResetToBeginning();
        UnitTextureTweenPosition.from = new Vector3(0, -90, 0);
        // The unit drifts down from y -90 to -110 over 0.5 s while it fades out.
        UnitTextureTweenPosition.to = new Vector3(0, -110, 0);
        UnitTextureTweenPosition.duration = 0.5f;
        UnitTextureTweenPosition.PlayForward();
    }

    void OnCompleteHide2DTexture()
    {
        UnitTexture.gameObject.SetActive(false);
    }

}
