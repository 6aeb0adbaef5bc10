using UnityEngine;
using System.Collections;

/// <summary>
/// Calls Unload resources every x seconds
/// </summary>
public class UnloadResources : MonoBehaviour {
	public float unloadEvery;
	public GameSettings settings;
	// Use this for initialization
	void Start () {
		StartCoroutine( Unload() );
	}
	
	IEnumerator Unload()
	{
		while( true )
		{
			// The first unload happens only after one full interval, and the loop runs until this
			// object is destroyed or disabled.
			yield return new WaitForSeconds( unloadEvery );
			if( settings.allowUnload )
			{
				Debug.Log( "Unload Unused Assets" );
				Resources.UnloadUnusedAssets();
			}
		}
	}
}
