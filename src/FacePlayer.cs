/*
 * Each frame, turns this object to face the main camera.
 */
using UnityEngine;

public class FacePlayer : MonoBehaviour
{
	Transform camera;
	Transform tr;
	
	void Start ()
	{
		camera = Camera.main.transform;
		tr = this.transform;
	}
	
	void Update ()
	{
		tr.LookAt (camera);
	}
}
