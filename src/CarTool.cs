/*
 * Moves the player's input onto a spawned car. On enable it instantiates the car prefab from
 * Resources, points the FPS and touch controllers at the car's CharacterMotor with this transform
 * as camera pivot, and turns off the player's motor; on disable it links both controllers back to
 * the player and the main camera and destroys the car.
 */
using UnityEngine;

public class CarTool : MonoBehaviour
{
	public string carResource;

	private GameObject carObj;
	public GameObject coalCountObj;

	public CharacterMotor playerMotor;
	public FPSInputController controller;
    public TouchControl touchControl;

	private void OnEnable()
	{
		if (coalCountObj != null)
			coalCountObj.SetActiveRecursively(true);
		
		// Because OnDisable destroys the car, each later enable loads and instantiates a fresh
		// one.
		if (carObj == null) {
			var original = Resources.Load(carResource);
			carObj = (GameObject)Instantiate(original);
		}
		
		controller.motor = carObj.GetComponent<CharacterMotor>();
		touchControl.motor = carObj.GetComponent<CharacterMotor>();
		
		touchControl.cameraPivot = transform;
		controller.playerCamera = transform;
		playerMotor.enabled = false;


	}
	
	private void OnDisable()
	{
		Debug.Log("Disabling car tool");
		if (playerMotor != null)
			playerMotor.enabled = true;

		if (controller != null) {
			controller.motor = playerMotor;
			if (Camera.mainCamera != null)
				controller.playerCamera = Camera.mainCamera.transform;
		}

		if (touchControl != null) {
			touchControl.motor = playerMotor;
			if (Camera.mainCamera != null)
				touchControl.cameraPivot = Camera.mainCamera.transform;
		}
		
		if (carObj != null) {
			Destroy(carObj);
		}
		
		if (coalCountObj != null)
			coalCountObj.SetActiveRecursively(false);
	}
	
	private void OnDestroy()
	{
		if (controller != null)
			controller.enabled = true;
        if (touchControl != null)
            touchControl.enabled = true;
		
		if (carObj != null) {
			Destroy(carObj);
		}
		
		if (coalCountObj != null)
			coalCountObj.SetActiveRecursively(false);
	}
}
