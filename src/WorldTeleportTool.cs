/*
 * Teleports the player to another world for mana, in the same steps as the bed teleport but by
 * world name. Teleport opens the world list through the inventory. TeleportTo returns the
 * inventory to game mode. With at least needMana, it pays the mana, calls
 * inventoryCollector.Consume and starts UseTeleport; otherwise it shows the mana warning for 2
 * seconds. UseTeleport loads the named world under a black fade and then sends Respawn to the
 * player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Blocksters.Terrain;

public class WorldTeleportTool : MonoBehaviour {

	public TerrainLoader terrain;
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
		inventory.ShowWorldList ();
	}

	public void TeleportTo (string world)
	{
		inventory.GameMode ();

		if (playerMana.curMana >= needMana) {
			playerMana.AddjustCurrentMana (-needMana);
			inventoryCollector.Consume ();
			StartCoroutine (UseTeleport (world));
			Debug.Log ("Teleporting to world " + world);
		} else {
			Debug.Log ("Not enought mana");
			StartCoroutine (Warning ());
		}
	}

	private void StartEffect()
	{
		if (settings.enableEffects) {
			// Only one effect is tracked: a new cast destroys the previous one before spawning its
			// own, effectOffset above the player.
			if (effect != null)
				Destroy (effect);
			
			effect = (GameObject) Instantiate(teleportEffect, new Vector3(player.transform.position.x, player.transform.position.y + effectOffset, player.transform.position.z), player.transform.rotation);
			
			effect.transform.parent = player.transform;
		}
		
		if (settings.enableSound) {
			soundSource.audio.clip = teleportSounds[Random.Range(0, teleportSounds.Length)];
			soundSource.audio.Play();
		}
	}

	private IEnumerator UseTeleport (string world)
	{
		StartEffect();
		// A later cast replaces effect, so this one removes only its own.
		GameObject castEffect = effect;

		PlayerHealth health = player.GetComponent<PlayerHealth>();
		// The player cannot be hit from the cast until the Hittable message, 2 seconds later (1 +
		// 0.5 + 0.5).
		health.hittable = false;
				
		yield return new WaitForSeconds(1f);
		
		guiShaking.enabled = true;
		guiShaking.shake = true;
		FadeDie.DoFade(Color.black, 0.5f);
		
		yield return new WaitForSeconds(0.5f);

		// LoadWorld runs while the screen is black, and Respawn, sent with no position, follows
		// it; the fade back starts right after both calls.
		terrain.LoadWorld (world);
		player.SendMessage("Respawn");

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
		// The label text comes from the Language lookup by key and is blanked after 2 seconds.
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
			staffObj.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDisable ()
	{
		if (effect != null)
			Destroy(effect);

		if (useButton != null)
			useButton.SetActiveRecursively(false);

		// Unlike OnEnable, the staff object is left active; it only receives the Disable message,
		// which it may ignore.
		if (staffObj != null) {
			staffObj.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
	}
}
