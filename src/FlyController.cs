/*
 * Starts and stops flight in response to OnFly messages. While flying, it drains mana every frame
 * and lands the player when mana runs out. It also keeps the fly sound in step with the sound
 * setting and shows flight state on a checkbox, a widget color and an optional attached effect.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(PlayerMana))]
public class FlyController : MonoBehaviour {
	
	private CharacterMotor 	motor;
	private PlayerMana		playerMana;
	private GameSettings	settings;
	
	public AudioSource	flySound;
	public GameObject 	flyEffect;
	public float		effectOffset;
	public float 		manaConsumingSpeed;
	
	public UICheckbox	flyingIndicator;
	public UIWidget		flyingColor;
	
	private GameObject effect;
	
	void Start () {
		motor = GetComponent<CharacterMotor>();
		playerMana = GetComponent<PlayerMana>();
		// This needs an object tagged Settings in the scene.
		settings = GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
	}
	
	void Update () {
		if(motor.flying.flying){
			// The drain scales with frame time, so manaConsumingSpeed is measured in mana per
			// second.
			playerMana.AddjustCurrentMana(-Time.deltaTime*manaConsumingSpeed);
			if(!flySound.isPlaying && settings.enableSound){
				flySound.Play();
			}else if(flySound.isPlaying && !settings.enableSound){
				flySound.Stop();
			}
		}else{
			//berhenti lah suara
			if(flySound.isPlaying){
				flySound.Stop();
			}			
		}

		// This check runs after the drain, so the frame that empties mana also ends flight.
		if(playerMana.curMana <= 0 && motor.flying.flying){ //force to stop
			StopFlying();
		}
	}
	
	void StartFlying(){
		// With no mana the request is ignored, and the indicator and color are left unchanged.
		if(playerMana.curMana > 0 ){ //start flying only if mana is enuf
			motor.flying.flying = true;
			
			if (!flyingIndicator.isChecked) {
				flyingIndicator.isChecked = true;
			}
			flyingColor.color = Color.red;
			if(settings.enableEffects){
				effect = (GameObject)Instantiate(flyEffect, 
					new Vector3(transform.position.x, transform.position.y + effectOffset, transform.position.z), 
					transform.rotation);
				// Parenting the effect makes it follow the player until StopFlying destroys it.
				effect.transform.parent = transform;
			}	
		}
	}
	
	void StopFlying(){
		motor.flying.flying = false;
		flyingColor.color = Color.white;
		flyingIndicator.isChecked = false;
	    Destroy(effect);
	}
	
	void OnFly(bool v){
		if(v){
			StartFlying();
		}else{
			StopFlying();
		}
	}
}
