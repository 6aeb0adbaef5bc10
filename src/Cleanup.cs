/*
 * Unloads each listed asset from memory once, when the component starts.
 */
using UnityEngine;

public class Cleanup : MonoBehaviour {
	
	public Object[] assets;
	
	void Start () {
		foreach (Object o in assets) {
			Resources.UnloadAsset(o);
		}		
	}
}
