/*
 * Loads the Resources prefab named by resource each time the component is enabled, parents the
 * instance under this object, and destroys it on disable or destroy.
 */
using UnityEngine;

public class AutoLoadResource : MonoBehaviour {
	public string resource;
	private GameObject child;
	private Vector3 oldPos;
	// Use this for initialization
	void Start () {
	}
	

	void OnEnable() 
	{		
		Load();
	}
	
	void Load() 
	{		
		if(child != null)
		{
			Destroy(child);
		}
		Object o = Resources.Load(resource);
		child = Instantiate(o) as GameObject;
		
		// These are read before reparenting because assigning parent keeps the world pose, which
		// would change the prefab's local values.
		Vector3 pos = child.transform.localPosition;
		Quaternion rot = child.transform.localRotation;
		Vector3 scale = child.transform.localScale;
		
		child.transform.parent = transform;
		child.transform.localPosition = pos;
		child.transform.localRotation = rot;
		child.transform.localScale = scale;
	}
	
	void OnDisable() 
	{
		if(child != null)
		{
			Destroy(child);
		}
		
	}
	
	void OnDestroy() 
	{
		if(child != null)
		{
			Destroy(child);
		}
	}
}
