/*
 * The visible shot of a laser: fired from a point towards an end point, it flies there at the
 * shot's speed and then switches itself off.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

internal sealed class InstantProjectile : MonoBehaviour
{
    Vector3 _end;
    float _speed;
    bool _flying;

    public void Fire(Vector3 origin, Vector3 end, ObscuredFloat minDamageDistance, float speed)
    {
        transform.position = origin;
        _end = end;
        _speed = speed;
        _flying = true;
    }

    void Update()
    {
        if (!_flying)
            return;
        Vector3 toEnd = _end - transform.position;
        float step = _speed * Time.deltaTime;
        if (_speed <= 0f || toEnd.magnitude <= step)
        {
            transform.position = _end;
            _flying = false;
            gameObject.SetActive(false);
            return;
        }
        transform.position += toEnd.normalized * step;
    }
}
