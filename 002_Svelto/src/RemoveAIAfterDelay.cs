/*
 * Removes an AI robot once it has lived its total lifetime (when one is set), or once it has
 * been stuck, not moving the respawn distance, for the stuck time (when one is set).
 */
using UnityEngine;

internal sealed class RemoveAIAfterDelay : MonoBehaviour
{
    public AIMind mind;
    public float totalLifeTime;
    public float respawnAfterStuck;
    public float respawnDistance;

    float _age;
    float _stuckTime;
    Vector3 _lastPosition;

    void Start()
    {
        _lastPosition = transform.position;
    }

    void Update()
    {
        _age += Time.deltaTime;
        _stuckTime += Time.deltaTime;
        if ((transform.position - _lastPosition).magnitude >= respawnDistance)
        {
            _lastPosition = transform.position;
            _stuckTime = 0f;
        }
        if ((totalLifeTime > 0f && _age >= totalLifeTime) || (respawnAfterStuck > 0f && _stuckTime >= respawnAfterStuck))
            Destroy(gameObject);
    }
}
