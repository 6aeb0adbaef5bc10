/*
 * Uses the item equipped in the weapon slot as food: eat() sends its mp and hp to the player as
 * messages. The item is consumed from the inventory only if at least one of them applied. Enabling
 * or disabling the component shows or hides the use button.
 */
using UnityEngine;

public class EatTool : MonoBehaviour {
	public InventoryCollector inventoryCollector;
	public InvEquipment equipment;
	public GameObject useButton;

	void eat() {
				InvGameItem item = equipment.GetItem (InvBaseItem.Slot.Weapon);
				InvBaseItem baseItem = item.baseItem;
		
		
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				PlayerHealth health = player.GetComponent<PlayerHealth> ();
				PlayerMana mana = player.GetComponent<PlayerMana> ();

				bool used = false;
				if (mana.curMana < mana.maxMana && baseItem.mp > 0) {
						player.SendMessage ("AddjustCurrentMana", baseItem.mp);
						used = true;
				}
				if (health.curHealth < health.maxHealth && baseItem.hp > 0) {
						player.SendMessage ("AddjustCurrentHealth", baseItem.hp);
						used = true;
				}
				// When both stats are already full, the item is kept.
				if (used) {
						inventoryCollector.Consume ();
				}
		}

	void OnEnable(){
		useButton.SetActiveRecursively(true);
	}
	
	void OnDisable(){
		if (useButton!=null)
			useButton.SetActiveRecursively(false);
	}
}
