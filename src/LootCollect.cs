/*
 * Turns this object's collider on at start, optionally after delayTime seconds, then asks parent
 * objects to run GetCollected when a Player-tagged collider enters it.
 */
using UnityEngine;
using System.Collections;

public class LootCollect : MonoBehaviour
{
	
	public bool delay = false;
	public float delayTime = 2.0f;
	
	void Start ()
	{
		StartCoroutine (StartCollider ());
		
	}
	
	IEnumerator StartCollider()
	{
		
		if (delay) {
			yield return new WaitForSeconds (delayTime);
		}
		
		gameObject.collider.enabled = true;

	}
	
	void OnTriggerEnter (Collider collision)
	{
		
		
		if (collision.transform.tag == "Player") {
			
			gameObject.SendMessageUpwards ("GetCollected");
			
		}
		
	}
	
}
