/// <summary>
/// Weather settings: none is 0 and is the default value, and snow is 1.
/// </summary>
public enum WeatherType
{
	none,
	snow
}
