/*
 * Shakes the camera it is on: for the given seconds the camera is offset from its resting place by
 * a random amount up to the given magnitude, fading to nothing.
 */
using UnityEngine;

public sealed class CameraShake : MonoBehaviour
{
    float _duration;
    float _timeLeft;
    float _magnitude;
    Vector3 _offset;

    public void StartShake(float duration, float magnitude)
    {
        _duration = duration;
        _timeLeft = duration;
        _magnitude = magnitude;
    }

    void LateUpdate()
    {
        transform.localPosition -= _offset;
        _offset = Vector3.zero;
        if (_timeLeft <= 0f)
            return;

        _timeLeft -= Time.deltaTime;
        float fade = Mathf.Clamp01(_timeLeft / _duration);
        _offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * (_magnitude * fade);
        transform.localPosition += _offset;
    }
}
