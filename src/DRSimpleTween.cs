/*
 * Moves a float linearly from one value to another over a duration and passes each frame's value
 * to a callback from Update. StartTween sets the range and starts the tween. StopTween halts it
 * without a final callback.
 */
using System;
using UnityEngine;

public class DRSimpleTween : MonoBehaviour
{
    float _from;
    float _to;
    Action<float> _action;

    bool _isTweening = false;

    float _duration;
    float _elapsed;

    public void StartTween(float from, float to, float duration, Action<float> action)
    {
        Reset();

        _from = from;
        _to = to;
        _duration = duration;
        _action = action;

        _elapsed = 0f;

        _isTweening = true;
    }

    public void StopTween()
    {
        Reset();
    }

    void Reset()
    {
        _elapsed = 0f;

        _isTweening = false;
    }

    void Update()
    {
        if (_isTweening == false)
            return;

        _elapsed += Time.deltaTime;
        // Mathf.Lerp clamps normalized to 1, so once the duration has passed the value reaches
        // _to. For example, going from 0 to 10 over 2 s gives 5 at 1 s.
        float normalized = _elapsed / _duration;
        float current = Mathf.Lerp(_from, _to, normalized);

        // Snaps to _to within 0.01, so the last callback gets exactly _to and the tween stops.
        if (Math.Abs(current - _to) < 0.01f)
        {
            current = _to;
            _isTweening = false;
        }

        if (_action != null)
            _action(current);
    }
}
