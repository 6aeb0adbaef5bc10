using UnityEngine;

/// <summary>
/// Weather state set by GameSettings; DayTimeManager dims the light by humidity.
/// </summary>
public class WeatherController : MonoBehaviour {
	public float humidity;
	public bool enableWeather;
}
