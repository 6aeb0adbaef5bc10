/*
 * Makes a floating label rise at upSpeed units per second from where it was enabled, optionally
 * turning to face the main camera, with its text and color set by messages.
 */
using UnityEngine;

public class HealthLable : MonoBehaviour {
	
	public float upSpeed;
	private UILabel lable;
	
	private Transform camera;
	private Transform tr;
	private Vector3 trUp;
	
	public bool rotate = true;
	
	void OnEnable(){
		camera = Camera.main.transform;
		tr = gameObject.transform;
		lable = gameObject.GetComponentInChildren<UILabel>();
		trUp = tr.position;
	}
	void Update () {
		
		if(rotate) tr.LookAt(camera);
	 	trUp.y += Time.deltaTime*upSpeed;
		tr.position = trUp;
	}
	
	void SetLable(string text) {
   		lable.text = text;
	}
	void SetColor(Color color) {
   		lable.color = color;
	}
	void Destroy() {
		Destroy(gameObject);
	}
}
