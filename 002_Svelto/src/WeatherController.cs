/*
 * Holds the current weather and notifies listeners on every SetWeather call, even when the value
 * is unchanged.
 */
using System;
using UnityEngine;

internal sealed class WeatherController
{
	private WeatherType _currentWeatherType;
	private Action<WeatherType> _onWeatherTypeChanged = delegate {};

	public void SetWeather(WeatherType new_weather_type)
	{
		_currentWeatherType = new_weather_type;
		_onWeatherTypeChanged(_currentWeatherType);
	}

	public void AddWeatherListener(Action<WeatherType> callback)
	{
		_onWeatherTypeChanged += callback;
		// Invokes the whole delegate, so existing listeners hear the current weather again along
		// with the new one.
		_onWeatherTypeChanged(_currentWeatherType);
	}

	public void RemoveWeatherListener(Action<WeatherType> callback)
	{
		_onWeatherTypeChanged -= callback;
	}
}
