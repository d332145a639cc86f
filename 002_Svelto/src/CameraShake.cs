/*
 * Shakes the camera it sits on: StartShake moves it about its resting place by up to the given
 * magnitude for the given time, after which it rests again.
 */
using UnityEngine;

internal sealed class CameraShake : MonoBehaviour
{
    float _timeLeft;
    float _magnitude;
    Vector3 _restPosition;

    public void StartShake(float duration, float magnitude)
    {
        if (_timeLeft <= 0f)
            _restPosition = transform.localPosition;
        _timeLeft = duration;
        _magnitude = magnitude;
    }

    void Update()
    {
        if (_timeLeft <= 0f)
            return;
        _timeLeft -= Time.deltaTime;
        transform.localPosition = _timeLeft > 0f ? _restPosition + new Vector3(Random.Range(-_magnitude, _magnitude), Random.Range(-_magnitude, _magnitude), Random.Range(-_magnitude, _magnitude)) : _restPosition;
    }
}
