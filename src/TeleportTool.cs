/*
 * Teleports the player to a chosen bed for mana. Teleport opens the bed list through the
 * inventory. TeleportToBed takes the chosen bed and returns the inventory to game mode. If enough
 * mana is left, it pays needMana, calls inventoryCollector.Consume and runs UseTeleport; otherwise
 * it shows a two-second warning. UseTeleport plays the effect and sound, hides the jump behind a
 * fade to black and keeps the player unhittable until near its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Blocksters.Terrain;

public class TeleportTool : MonoBehaviour {

	public float needMana;
	public InventoryCollector inventoryCollector;
	public InvEquipment equipment;
	public GameSettings settings;
	public PlayerMana playerMana;
	public UILabel warning;
	public GUIShaking guiShaking;
	public GameObject useButton;
	public GameObject player;
	public GameObject soundSource;
	public AudioClip[] teleportSounds;
	public Inventory inventory;
	public GameObject staffObj;
	public GameObject teleportEffect;
	public float effectOffset;

	private GameObject effect;

	public void Teleport ()
	{
		inventory.ShowBedList();
	}

	public void TeleportToBed (Bed bed)
	{
		inventory.GameMode();

		// Exactly needMana is enough, e.g. 10 mana with a cost of 10 leaves 0.
		if (playerMana.curMana >= needMana) {
			playerMana.AddjustCurrentMana (-needMana);
			inventoryCollector.Consume();
			StartCoroutine (UseTeleport (bed));
			Debug.Log ("Teleporting to bed " + bed.name);
		} else {
			Debug.Log ("Not enought mana");
			StartCoroutine (Warning ());
		}
	}

	private void StartEffect()
	{
		if (settings.enableEffects) {
			if (effect != null)
				Destroy (effect);
			
			// Parenting the effect to the player keeps it on the player after the respawn move.
			effect = (GameObject) Instantiate(teleportEffect, new Vector3(player.transform.position.x, player.transform.position.y + effectOffset, player.transform.position.z), player.transform.rotation);
			
			effect.transform.parent = player.transform;
		}
		
		if (settings.enableSound) {
			// Random.Range with ints excludes the upper bound, so any clip from 0 to Length-1 can
			// play; the array needs at least one clip.
			soundSource.audio.clip = teleportSounds[Random.Range(0, teleportSounds.Length)];
			soundSource.audio.Play();
		}
	}

	private IEnumerator UseTeleport (Bed bed)
	{
		StartEffect();
		// A later cast replaces effect, so this one removes only its own.
		GameObject castEffect = effect;

		PlayerHealth health = player.GetComponent<PlayerHealth>();
		health.hittable = false;
				
		// Timeline: 1 s of effect, 0.5 s fade out, respawn, 0.5 s fade in, then 2 s more before
		// the effect is removed.
		yield return new WaitForSeconds(1f);
		
		guiShaking.enabled = true;
		guiShaking.shake = true;
		FadeDie.DoFade(Color.black, 0.5f);
		
		yield return new WaitForSeconds(0.5f);

		player.SendMessage("RespawnAt", bed);

		GameObject fade = GameObject.FindWithTag("Fade");
		FadeDie f = fade.GetComponent<FadeDie>();
		f.FadeBack(0.5f);
		
		yield return new WaitForSeconds(0.5f);

		guiShaking.shake = false;
		guiShaking.enabled = false;
		player.SendMessage("Hittable");

		yield return new WaitForSeconds(2f);
		Destroy(castEffect);
	}

	private IEnumerator Warning ()
	{
		warning.text = Language.Get("Mana_Warning_label", this);
		yield return new WaitForSeconds(2f);
		warning.text = string.Empty;
	}

	void OnEnable()
	{	
		if (useButton != null)
			useButton.SetActiveRecursively(true);

		if (staffObj != null) {
			staffObj.SetActiveRecursively(true);
			// DontRequireReceiver lets a staff without an Enable handler pass silently; OnDisable
			// only sends Disable and leaves the staff active.
			staffObj.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDisable ()
	{
		if (effect != null)
			Destroy(effect);

		if (useButton != null)
			useButton.SetActiveRecursively(false);

		if (staffObj != null) {
			staffObj.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
	}
}
