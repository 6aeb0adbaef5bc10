/*
 * Plays a random dig clip while the selector's digger reports progress above 1%, otherwise
 * cross-fades to idle.
 */
using UnityEngine;

public class DigAnimation : MonoBehaviour
{
	public string[] digAnimationName;
	public string idleAnimationName;
	public Digger digger;
	
	void Start()
	{
		// Layer -1 ranks idle below the dig clips.
		animation[idleAnimationName].layer = -1;
	}
	
	
	void Update()
	{
		if (digger == null) {
			digger = GameObject.FindWithTag("Selector").GetComponent<Digger>();
		}
		
		if (digger != null && digger.percentage > 0.01f) {
			animation.CrossFade(digAnimationName[Random.Range(0, digAnimationName.Length)], 0.1f);
		}
		else {
			animation.CrossFade(idleAnimationName, 0.3f);
		}
	}
}
