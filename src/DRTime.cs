/*
 * Keeps a separate time scale for each Group and hands out per-group delta times, each being
 * Unity's Time.deltaTime multiplied by that group's scale and recomputed at most once per frame.
 * Scales can be set directly or animated with a Lerper, which this component's Update advances
 * every frame. The arrays are built by Awake or lazily by the deltaTime getter. Paused switches
 * Unity's global time scale between 0 and 1.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using UnityEngine;

public class DRTime : MonoBehaviour
{
    public enum Group
    {
        PlayerUnit,
        EnemyUnit,
        PlayerShot,
        EnemyShot,
        Item,
        Other,
    }

    /// <summary>
    /// Linear interpolator that starts out finished and idle; Initialize alone does not restart it,
    /// so Start must follow.
    /// </summary>
    public class Lerper
    {
        public delegate void OnFinishedDelegateType();

        public Lerper()
        {
            Finished = true;
            ElapsedTime = 0.0f;
        }

        public float ValueStart { get; private set; }
        public float ValueEnd { get; private set; }
        public float ValueCurrent { get; private set; }
        public float Duration { get; private set; }
        public float ElapsedTime { get; private set; }

        public bool Finished { get; private set; }
        public OnFinishedDelegateType OnFinished;

        public void Initialize(
            float start
            , float end
            , float duration
            , OnFinishedDelegateType onFinished = null
            )
        {
            ValueStart = start;
            ValueCurrent = start;
            ValueEnd = end;
            Duration = duration;
            ElapsedTime = 0.0f;
            OnFinished = onFinished;
        }

        public void Start()
        {
            ElapsedTime = 0.0f;
            Finished = false;
        }

        /// <summary>
        /// Advances by deltaTime and returns the interpolated value; e.g. start 1, end 0, duration
        /// 2 and elapsed 0.5 give t 0.25 and value 0.75.
        /// </summary>
        public float Update(float deltaTime)
        {
            if (Finished)
            {
                return ValueCurrent;
            }

            ElapsedTime += deltaTime;
            // Snaps to the end value and fires OnFinished once; a zero duration finishes on the
            // first call, so the division below is never reached with zero.
            if (ElapsedTime >= Duration)
            {
                Finished = true;
                ValueCurrent = ValueEnd;

                if (OnFinished != null)
                {
                    OnFinished();
                }

                return ValueCurrent;
            }

            float t = ElapsedTime / Duration;
            ValueCurrent = (1.0f - t) * ValueStart + t * ValueEnd;

            return ValueCurrent;
        }
    }

    static private Lerper[] _lerperArray;
    static private float[] _deltaTime;
    static private float[] _timeScale;
    static private bool _paused;

    /// <summary>
    /// Returns the shared array indexed by (int)Group, refreshing it for the current frame first.
    /// </summary>
    static public float[] deltaTime
    {
        get
        {
            if (_deltaTime == null)
            {
                Initialize();
            }

            SetDeltaTime();

            return _deltaTime;
        }
        private set { _deltaTime = value; }
    }

    static public int GroupCount { get; private set; }

    static public float GetTimeScale(Group group)
    {
        return _timeScale[(int)group];
    }

    /// <summary>
    /// Acts only on a real change; when PlayerUnit's scale leaves 0, the player manager is told
    /// that player time resumed.
    /// </summary>
    static public void SetTimeScale(Group group, float timeScale)
    {
        float prevTimeScale = _timeScale[(int)group];

        if (prevTimeScale != timeScale)
        {
            _timeScale[(int)group] = timeScale;

            if (timeScale == 0.0f)
            {
                switch ( group )
                {
                case Group.PlayerUnit:
                    break;
                }
            }

            if (prevTimeScale == 0.0f)
            {
                switch (group)
                {
                case Group.PlayerUnit:
                    DRPlayerManager.Inst.OnPlayerTimeResumed();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Restarts that group's lerper from start, replacing any lerp in progress; does nothing before
    /// Initialize has run.
    /// </summary>
    static public void LerpTimeScale(
        Group timeGroup
        , float start
        , float end
        , float duration
        , Lerper.OnFinishedDelegateType onFinished
        )
    {
        if (_lerperArray == null || _lerperArray[(int)timeGroup] == null)
        {
            return;
        }

        _lerperArray[(int)timeGroup].Initialize(start, end, duration, onFinished);
        _lerperArray[(int)timeGroup].Start();
    }

    /// <summary>
    /// Sets Unity's global Time.timeScale, which also scales Time.deltaTime, so per-group deltas
    /// and lerps stop advancing while paused.
    /// </summary>
    static public bool Paused 
    {
        get
        {
            return _paused;
        }
        set
        {
            _paused = value;

            if (_paused)
            {
                Time.timeScale = 0.0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    /// <summary>
    /// Frame whose deltas are already computed; -1 means none yet.
    /// </summary>
    static int updatedFrameCount = -1;

    /// <summary>
    /// E.g. Time.deltaTime 0.02 and scale 0.5 give 0.01 for that group; isForce recomputes within
    /// the same frame, such as after a scale change.
    /// </summary>
    static public void SetDeltaTime(bool isForce = false)
    {
        if (isForce || Time.frameCount != updatedFrameCount)
        {
            float dt = Time.deltaTime;

            for (int n = 0; n < _deltaTime.Length; ++n)
            {
                _deltaTime[n] = dt * _timeScale[n];
            }

            updatedFrameCount = Time.frameCount;
        }
    }

    static private void Initialize()
    {
        // One slot per Group value, so every array is indexed by casting a Group to int.
        GroupCount = Enum.GetNames(typeof(Group)).Length;

        _lerperArray = new Lerper[GroupCount];

        _timeScale = new float[GroupCount];

        _deltaTime = new float[GroupCount];

        for (int n = 0; n < GroupCount; ++n)
        {
            _lerperArray[n] = new Lerper();

            // Every group starts at the global time scale in effect when Initialize runs.
            _timeScale[n] = Time.timeScale;
        }
    }

    private void Awake()
    {
        Initialize();
    }

    private void Update()
    {
        float dt = Time.deltaTime;

        // Copies each running lerper's value straight into its group's scale, so SetTimeScale's
        // resume notification is not triggered here.
        for (int n = 0; n < _lerperArray.Length; ++n)
        {
            if (!_lerperArray[n].Finished)
            {
                _lerperArray[n].Update(dt);

                _timeScale[n] = _lerperArray[n].ValueCurrent;
            }
        }
    }
}
