/*
 * Deactivates its GameObject once life seconds have passed. OnEnable and Start both reset the
 * countdown, so reactivating the object re-arms it. A life of zero or less deactivates it on the
 * first Update.
 */
using UnityEngine;

public sealed class DisableAfterTime : MonoBehaviour
{
    public float life;

    float _currentLife;

    // ==================================================================
    // Methods
    // ------------------------------------------------ Unity Functions

    void Start()
    {
        _currentLife = life;
    }

    void OnEnable()
    {
        _currentLife = life;
    }

    void Update()
    {
        _currentLife -= Time.deltaTime;

        if (_currentLife <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
