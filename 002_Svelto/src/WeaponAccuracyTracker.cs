/*
 * Creates the accuracy calculator in Awake so it exists before Start binds it, then ticks it once
 * per frame in Update.
 */
using UnityEngine;

public sealed class WeaponAccuracyTracker : MonoBehaviour
{
	WeaponAccuracyCalculator _presenter;

	void SetAccuracy(WeaponAccuracyCalculator calculator)
	{
		_presenter = calculator;
	}

	internal WeaponAccuracyCalculator GetAccuracy()
	{
		return _presenter;
	}
	
	void Awake()
    {
        SetAccuracy(new WeaponAccuracyCalculator(this));
    }
	
	void Start()
	{
		GetAccuracy().Bind();
	}
    
	void Update()
    {
        GetAccuracy().Tick();
    }
}
