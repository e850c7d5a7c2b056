/*
 * Slides one UI object in or out depending on whether the featured unit object it watches is the
 * centered item of a UICenterOnChild list. Each frame, RefleshScrollMoveObj compares the centered
 * object with the one seen last frame. On a change, it replays a TweenPosition on the moved
 * object. When the watched object becomes centered, the tween goes from FromPos to ToPos after
 * StartDelayTime over StartDuration. Otherwise it goes back to FromPos after EndDelayTime in 0.01.
 * OnStartScene clears the last-seen object and holds the moved object at FromPos.
 */
using DRData;
using UnityEngine;

// 召喚対象のユニット予告リストの再生移動を管理するクラス
//    1.前後移動を行わないマネージャー
// DRGachaRecommendListManagerと不具合を起こす可能性があるためにクラス分離してます。

public class DRRecommendListScrollMoveManager : MonoBehaviour
{
    public UICenterOnChild RefUICenterOfChil;

    public GameObject RefReccomendUnitObj;

    public MoveUIData RefScrollMoveObj;
    public float StartDelayTime = 0.6f;
    public float EndDelayTime = 0.6f;
    public float StartDuration = 0.4f;

    /// <summary>
    /// Null after OnStartScene, so the first frame with a centered object always replays the tween.
    /// </summary>
    private GameObject oldSelectObj;


    #region Life Cycle

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        RefleshScrollMoveObj();
    }

    #endregion

    #region Events


    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnStartScene()
    {
        oldSelectObj = null;
       FirstPosScrollMoveObj();
    }

    #endregion

    #region Process



    /// <summary>
    /// When a scroll ends away from the watched object, the tween is replayed with from and to both
    /// set to FromPos and no delay. That holds the object at FromPos, and its duration keeps
    /// whatever value was last set.
    /// </summary>
    public void OnRecommendScrollMoveFinish()
    {
        var center = RefUICenterOfChil.centeredObject;

        if (center != RefReccomendUnitObj)
        {
            var Mover = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();

            Mover.from = RefScrollMoveObj.FromPos;
            Mover.to = RefScrollMoveObj.FromPos;
            Mover.delay = 0.0f;
       
            Mover.enabled = true;
            Mover.ResetToBeginning();
            Mover.Play();
        }
    }

    protected void FirstPosScrollMoveObj()
    {
        var Mover = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();

        Mover.from = RefScrollMoveObj.FromPos;
        Mover.to = RefScrollMoveObj.FromPos;

        Mover.enabled = true;
        Mover.ResetToBeginning();
        Mover.Play();
    }

    protected void RefleshScrollMoveObj()
    {
        var center = RefUICenterOfChil.centeredObject;

        if (center != oldSelectObj)
        {
            var Mover = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();
            if (RefReccomendUnitObj == center)
            {
                Mover.from = RefScrollMoveObj.FromPos;
                Mover.to = RefScrollMoveObj.ToPos;
                Mover.delay = StartDelayTime;
                Mover.duration = StartDuration;
            }
            else
            {
                Mover.from = RefScrollMoveObj.ToPos;
                Mover.to = RefScrollMoveObj.FromPos;
                Mover.delay = EndDelayTime;
                // The very short duration makes the return to FromPos near-instant once
                // EndDelayTime has passed.
                Mover.duration = 0.01f;
            }
            Mover.enabled = true;
            Mover.ResetToBeginning();
            Mover.Play();
        }
        // Updated every frame, so a change is acted on only once per new centered object.
        oldSelectObj = center;
    }

    #endregion

    [System.Serializable]
    public class MoveUIData
    {
        public GameObject MoveUIObj;
        public Vector3 FromPos = Vector3.zero;
        public Vector3 ToPos = Vector3.zero;
    }
}
