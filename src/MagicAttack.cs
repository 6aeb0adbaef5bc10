using UnityEngine;
using System.Collections;
/// <summary>
/// Hold-to-cast spell: while the button is held on an Enemy or NPC and mana suffices, the cast
/// charges; when charged it damages the target, spends mana and starts the cooldown.
/// </summary>
public class MagicAttack : MonoBehaviour {
	
	private Transform target;	//target for magic
	
	public InventoryCollector inventoryCollector; //point for mana inventory collection
	public PlayerMana playerMana;	// point for player mana component
	public GameObject staffObj;		// point for magic staff gameobject
	
	public float damage;	//damage variable for spells
	public float needMana;	//needed amount of mana for damage spell
	public int attackDistance;	// magic casting distance
	private float attackTimer;	//timer for casting ;)
	public float coolDown;		// cooldown time
	public float spellCastTime;	//casting time
	private float spellCastTimeNow;	//actual time (counted locally down or up)
	
	public GameObject spellCastBarObj;	//point for casting bar 3D object
	public UISlider spellCastBar;	//slider for casting bar
	public Color spellCastBarEmptyColor = new Color(0.6f, 1.0f, 0.2f, 1.0f);	//variable for empty color of the bar
	public Color spellCastBarFullColor = new Color(0.6f, 1.0f, 0.2f, 1.0f);		//variable for full color of the bar
	public UIWidget spellbarSprite;	//reference to ui widget
	public UILabel timelabel; // time label: casting progress in percent
	public UILabel warning; //timelabel warning if player cast when enought no mana
	private GameObject barObject;	//point for BLOCK3D bar object
	
	public GameObject magicEffect;	//effect Prefab
	public float effectOffset;		//y offset for effect object
	public AudioClip doMagicSound;		// when magic does damage on target play that sound
	public GameObject soundSource;	//source for just done magic sound
	public GameObject castSoundSource;	//source for casting magic sound
	private RaycastHit hit;	//point for reading game object
	public MouseLook mouse;	//point for mouse look script
	public GameSettings settings;	//point for game settings slider
	public GarroTecSliderBool slider; //point for inventory slider GUI state
	private Ray ray;	//primitiv ray for hit object or nothing
	
	void Start () {
		spellCastTimeNow = 0;	//zero cast time
	}

	void Update () {
		// The timer counts down to exactly zero below so the equality test on attackTimer can
		// succeed.
		if (attackTimer > 0) {  //we have small cooldown timer so no magic chaos for player when he casting
			attackTimer -= Time.deltaTime;
		}
		
		if (attackTimer < 0) {
			attackTimer = 0;
		}
		if (Input.GetButton("Fire1") && attackTimer == 0) {			//if we are press AND cooldown is over
			//ray logic by UnityWiki
			if(!mouse.enabled || slider.sliderOpen) { 
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			} else {
				ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
			}
			// A miss leaves the charge untouched, so aiming at empty space pauses the cast rather
			// than cancelling it.
			if (Physics.Raycast(ray, out hit, attackDistance)) {
                if (hit.collider.gameObject.CompareTag("Enemy") || hit.collider.gameObject.CompareTag("NPC")) {				//as usual - only enemy or NPC can be target for magic
                    // Mana is only checked, not reserved, during charging; it is spent only in
                    // DoMagic.
                    if (playerMana.curMana >= needMana) {				// goddamn limitation - ray check is better added there
                        if (settings.enableSound && !castSoundSource.audio.isPlaying) {	//casting sound added if enabled
                            castSoundSource.audio.Play();
                        }
                        spellCastBarObj.SetActiveRecursively(true);		//enable mana bar as 3D object
                        spellCastTimeNow += Time.deltaTime;				//count local time up to spellcasttime
                        if (spellCastTimeNow >= spellCastTime) {		//if mana collected
                            DoMagic();									//DoMagic event
                        }
                    } else {
                        // Each frame without mana starts another Warning coroutine while the
                        // button is held.
                        StartCoroutine(Warning());						//else warning that no mana
                    }
                } else {
                    // Hitting anything that is not an Enemy or NPC resets the charge.
                    DiscardSpell();										//else discard of spell
                }
            }
        }

        if (Input.GetButtonUp("Fire1"))   //released mouse button
        {
            DiscardSpell();
        }

        // Lerp clamps its fraction, so the colour stops at full; spellCastTime of zero makes this
        // ratio infinite or NaN.
        spellbarSprite.color = Color.Lerp(spellCastBarEmptyColor, spellCastBarFullColor, spellCastTimeNow / spellCastTime);  //set color for bar
        float progress = Mathf.Clamp01(spellCastTimeNow / spellCastTime);		//percentes from the local time
        spellCastBar.sliderValue = progress;				// update the bar
        // For a 2-second cast held 0.5 seconds, progress is 0.25 and shows "25 %".
        timelabel.text = Mathf.FloorToInt(progress * 100) + " %";			//update the percentages label


    }

	void DoMagic() {			//magic event
		inventoryCollector.Consume();		//consume from the inventory
		spellCastTimeNow = 0;				//zero local time for spells
		// Uses the hit from this frame's raycast, which DoMagic is only called after.
		target = hit.collider.transform;	//target ray hit
		if (settings.enableEffects) {		//if enabled effects for spells
			Instantiate(magicEffect, new Vector3(target.position.x, target.position.y + effectOffset, target.position.z), target.rotation); //3D effect loading
		}
        // Assumes every Enemy or NPC carries a Health component; without one this cast fails.
        Health health = (Health) target.GetComponent("Health");		// damage to target - load its Health script
		health.AddjustCurrentHealth(-damage);			//apply damage
        playerMana.AddjustCurrentMana(-needMana);       // reduce mana of player by need
		// The next cast cannot start until the cooldown counts back to zero.
		attackTimer = coolDown;
		spellCastBarObj.SetActiveRecursively(false);	//set disable casting bar
		if (settings.enableSound) {
			soundSource.audio.clip = doMagicSound;		//when do magic on target play doMagicSound
			castSoundSource.audio.Stop();				//stop casting sound
			soundSource.audio.Play();
		}
		staffObj.SendMessage("AddSpellForce", SendMessageOptions.DontRequireReceiver);  //additional script - loads 3D magic ball gameobject into staff trigger collider
	}
	
	void DiscardSpell() {			// discard of magic if player stopped to hold it whithout 100% mana collected and followed by missing magic
        spellCastTimeNow = 0;		//local cas time is zero
        spellCastBarObj.SetActiveRecursively(false);	//unload the bar
		if (settings.enableSound) {
			castSoundSource.audio.Stop();				//stop the casting sound
		}
    }

    public void AddjustDamage(float adj)  //additional magic damage if added skill points to the skill spells and has skill points on that skill
	{
        damage+=adj;
	}
	
	//staff with black ball visibility ON/OFF
	public void OnEnable ()
    {
        if (staffObj!=null) {
			staffObj.SetActiveRecursively(true);
			staffObj.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);				
		}
    }
	public void OnDisable ()
    {
       if (staffObj!=null) {
			staffObj.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
    }
	
	IEnumerator Warning() {
		// A new call overwrites the text, but an earlier coroutine may still clear it when its own
		// two seconds end.
		warning.text = Language.Get("Mana_Warning_label", this);
		yield return new WaitForSeconds(2);
        warning.text = string.Empty;
    }
} //end of script
