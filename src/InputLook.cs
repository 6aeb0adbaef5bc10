/*
 * Base class for look controllers. A subclass supplies each frame's input delta through GetDelta
 * and calls UpdateInput from its own update loop. UpdateInput smooths the delta and rotates this
 * transform by yaw and clamped pitch, by yaw alone, or by pitch with an optional roll tilt. It can
 * also sway a hand-tool transform around its starting position.
 */
using UnityEngine;

public abstract class InputLook : MonoBehaviour {
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	
	// Camera effect
	public float cameraAmount = 15;
	public float cameraMaxAmount = 20;
	public float cameraSmooth = 3;
	//Handtools
	public float handToolAmount = 0.1f;
	public float handToolMaxAmount = 0.5f;
	public float toolSmooth = 3;
	//factor
	public bool turning;
	/// <summary>
	/// Multiplies vertical input; a value of -1 inverts pitch.
	/// </summary>
	public int yfactor = 1;
	
	/// <summary>
	/// Pitch is accumulated here rather than read back from the transform, so it can be clamped to
	/// minimumY..maximumY.
	/// </summary>
	private float rotationY = 0F;
	public bool tiltEffect;
	public bool toolsEffect;
	public Transform handTools;
	/// <summary>
	/// The hand tools' rest position, captured in Start.
	/// </summary>
	private Vector3 defoult;
	public MouseSmoother2 smoother = new MouseSmoother2();
	
    protected abstract Vector2 GetDelta(out bool update, out float deltaTime);
	
	public void UpdateInput () {
        bool update;
        float timeDelta;
		
		Vector2 mouseDelta = GetDelta(out update, out timeDelta);
        // With no input the smoother is reset and the returned delta is used without smoothing.
        if (!update) {
            smoother.Reset();
			turning = false;
		}else {
            mouseDelta = smoother.UpdateMouseLook(mouseDelta, timeDelta);
			turning = true;
		}
		
		//turn Y Factor
		mouseDelta.y = mouseDelta.y * yfactor;
		
		if (axes == RotationAxes.MouseXAndY) {
			// Yaw is added to the current angle; minimumX and maximumX are not applied here.
			float rotationX = transform.localEulerAngles.y + mouseDelta.x;
			
			rotationY += mouseDelta.y;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is negated so that positive input raises the view; with rotationY clamped to
			// 60, the x angle becomes -60.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, transform.localEulerAngles.z);
		}
		else if (axes == RotationAxes.MouseX) {
			transform.Rotate(0, mouseDelta.x, 0);
		}
		else {
			// Pitch-only mode. Yaw is left untouched, and the roll is eased toward a tilt
			// proportional to horizontal input.
			rotationY += mouseDelta.y;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// CameraTilt Effect
			float tiltAngle = Mathf.Clamp(-mouseDelta.x * cameraAmount, -cameraMaxAmount, cameraMaxAmount);
			// Example: mouseDelta.x of 2 with cameraAmount 15 gives -30, which cameraMaxAmount
			// clamps to -20.
			Quaternion tiltOn = Quaternion.Euler(0, 0, tiltAngle);
			Quaternion tiltOff = Quaternion.Euler(0, 0, 0);
			
			Quaternion currentRoll = Quaternion.Euler(0, 0, transform.localEulerAngles.z);
			// Roll eases by Time.deltaTime*cameraSmooth of the gap each frame, about 5% at 60 fps
			// with a smooth value of 3.
			Quaternion tiltedRoll = Quaternion.Lerp(currentRoll, tiltOn, Time.deltaTime * cameraSmooth);
			Quaternion tiltedRotation = Quaternion.Euler(-rotationY, transform.localEulerAngles.y, 0) * tiltedRoll;
			
			Quaternion levelledRoll = Quaternion.Slerp(currentRoll, tiltOff, Time.deltaTime * cameraSmooth);
			Quaternion levelledRotation = Quaternion.Euler(-rotationY, transform.localEulerAngles.y, 0) * levelledRoll;
			
			// tiltEffect chooses between rolling into the tilt and easing the roll back to level.
			if(tiltEffect){
				transform.localRotation = tiltedRotation;
			}else{
				transform.localRotation = levelledRotation;
			}
		}
		
		//HandTool Effect
		if(toolsEffect && handTools != null){
			// The sway opposes the input, clamped per axis to plus or minus handToolMaxAmount; a
			// delta x of 10 with amount 0.1 gives -1, clamped to -0.5.
			Vector3 handTemp = Vector3.zero;
			//camera H
			handTemp.x = Mathf.Clamp(-mouseDelta.x * handToolAmount, -handToolMaxAmount, handToolMaxAmount);
			//camera V
			handTemp.y = Mathf.Clamp(-mouseDelta.y * handToolAmount, -handToolMaxAmount, handToolMaxAmount);
			
			// The easing fraction per call is Time.fixedDeltaTime*toolSmooth, whichever loop calls
			// UpdateInput.
			handTools.transform.localPosition = Vector3.Lerp(handTools.transform.localPosition, defoult + handTemp, Time.fixedDeltaTime * toolSmooth);
		}		
	}
	
    public void Start () {
		if (toolsEffect && handTools != null) {
			// The rest position is captured only when the effect is on at Start; turning it on
			// later sways around the zero vector.
			defoult = handTools.transform.localPosition; //update tools defoult position
		}
		
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }
}
