/*
 * Animates a trailing gauge between two sliders with a state machine. Idle watches for any
 * difference between them, and Delay waits Delay seconds. Then Chase moves the Mine slider toward
 * Target, or ChaseRecover moves Target toward Mine, according to IsDamage. Each step is Rate times
 * frame time, and the moving slider snaps to the other once within one step. Setting IsDamage,
 * SyncImmediately and Reset all return it to Idle.
 */
using UnityEngine;

public class DRUIGaugeTrail : MonoBehaviour {

    private enum EState {
        Idle,
        Delay,
        Chase,
        ChaseRecover,
    }

    public UISlider             RefUISliderMine;
    public UISlider             RefUISliderTarget;
    public bool                 IsDamageFlag;
    UISprite                    MineUISprite;
    public float                Rate = 50.0f;
    public float                Delay = 1.0f;
    private float               delayTimer = 0.0f;

    private EState              state;

    public bool IsDamage {
        get {
            return this.IsDamageFlag;
        }
        set {
            this.IsDamageFlag = value;
            // Returning to Idle restarts the wait, so a change arriving mid-chase delays the trail
            // again.
            this.state = EState.Idle;
        }
    }

	// Use this for initialization
	void Start () {
        this.RefUISliderMine.value = this.RefUISliderMine.value;
    }

    void OnStartScene() {
        this.Reset();
    }

    void OnFinishScene() {
        this.Reset();
    }

    void Update()
    {
        switch (this.state)
        {
        case EState.Idle:
            var gap = this.RefUISliderTarget.value - this.RefUISliderMine.value;
            gap = gap < 0 ? -gap : gap;
            // There is no tolerance: any nonzero difference starts a delayed chase.
            if (gap > 0)
            {
                this.delayTimer = 0;
                this.state = EState.Delay;
            }
            break;
        case EState.Delay:
            this.delayTimer += Time.deltaTime;
            // Example: with Delay 1.0 and 0.25 s frames, the timer reads 0.25, 0.5, 0.75, 1.0,
            // 1.25, and the chase begins on the fifth frame because 1.0 is not greater.
            if (this.delayTimer > this.Delay)
            {
                this.state = this.IsDamage ? EState.Chase : EState.ChaseRecover;
            }
            break;
        case EState.Chase:
            var gap1 = this.RefUISliderTarget.value - this.RefUISliderMine.value;
            // The step is Rate*deltaTime; at Rate 50 and 60 fps it is about 0.83, so even a full
            // 0 to 1 gap closes within two frames.
            var delta = Mathf.Sign(gap1) * this.Rate * Time.deltaTime;

            if ((gap1 > 0 ? gap1 : -gap1) <= (delta > 0 ? delta : -delta))
            {
                this.RefUISliderMine.value = this.RefUISliderTarget.value;
                this.state = EState.Idle;
            }
            else
            {
                this.RefUISliderMine.value += delta;
            }
            break;
        case EState.ChaseRecover:
            // The gap is reversed relative to Chase, so Target moves toward Mine.
            var gap2 = this.RefUISliderMine.value - this.RefUISliderTarget.value;
            var delta2 = Mathf.Sign(gap2) * this.Rate * Time.deltaTime;

            if ((gap2 > 0 ? gap2 : -gap2) <= (delta2 > 0 ? delta2 : -delta2))
            {
                this.RefUISliderTarget.value = this.RefUISliderMine.value;
                this.state = EState.Idle;
            }
            else
            {
                this.RefUISliderTarget.value += delta2;
            }
            break;
        }
    }

    public void SyncImmediately( bool isDamage ) {
        if (isDamage) {
            this.RefUISliderMine.value = this.RefUISliderTarget.value;
        } else {
            this.RefUISliderTarget.value = this.RefUISliderMine.value;
        }
        this.state = EState.Idle;
    }

    public void SetTrailBarColor(Color color)
    {
        // The first UISprite under the Mine slider is looked up once and then cached.
        if (this.MineUISprite == null)
        {
            this.MineUISprite = this.RefUISliderMine.GetComponentInChildren<UISprite>();
        }
        this.MineUISprite.color = color;
    }

    public void SetTrailBarValue(float v)
    {
        this.RefUISliderMine.value = v;
    }

    public void Reset()
    {
        // Both sliders go to 1, so the gap is zero and no chase follows.
        this.RefUISliderMine.value = 1;
        this.RefUISliderTarget.value = 1;
        this.state = EState.Idle;
    }
}
