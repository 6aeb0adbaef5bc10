/*
 * Keeps an integer health value and sets a bar length to a third of the screen width scaled by
 * health over healthMax.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
	
	public float barWidth;
	public float barHeight;
	public int health;
	public int healthMax;
	public float healthBarLength;
	public GUISkin customSkin;
	void Start () {
		healthBarLength = Screen.width/3;
		AddjustCurrentHealth(0);
	}
	
	public void AddjustCurrentHealth(int adj) {
		health+=adj;
		healthBarLength = (Screen.width/3)*((float)health/(float)healthMax);
	}
}
