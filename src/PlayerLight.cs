/*
 * Sets the player's torch light from the red, green and blue light stats of equipped items and
 * writes it to the listed materials as shader parameters. It recomputes on Start, on every equip
 * event and on every water interaction reported by the motor. Water state decides which item is
 * left out: while swimming the hand torch and candle are subtracted, and out of water the trident
 * is.
 */
using UnityEngine;

public class PlayerLight : MonoBehaviour {

	public InvEquipment equipment;
	public CharacterMotor motor;
	
	public Material[] materials;
	/// <summary>
	/// Per-channel floor. With the defaults the channels sum to about 1.0; any lower total resets
	/// all three channels to these values.
	/// </summary>
	public float minRed = 0.33333334f;
	public float minGreen = 0.33333334f;
	public float minBlue = 0.33333334f;

	// Use this for initialization
	void Start () {
		motor.waterInteraction += new CharacterMotor.WaterInteraction(WaterInteraction);
		equipment.ItemEquipped += new InvEquipment.ItemEquippedDelegate (OnItemEquipped);
		// Called once at start with no item so the materials get an initial light; the slot and
		// item arguments are not read by OnItemEquipped.
		OnItemEquipped (InvBaseItem.Slot.LeftHand, null);
	}

	/// <summary>
	/// Finds the item by name, checks that its slot holds that same base item, and only then
	/// subtracts that item's added RGB light stats from the running totals. Returns whether it
	/// subtracted.
	/// </summary>
	bool SubstractIfEquiped (string itemName, ref float red, ref float green, ref float blue) {
		InvBaseItem baseItem = InvDatabase.FindByName(itemName);
		
		Debug.Log("base item is " + baseItem.name);
		
		InvGameItem item = equipment.GetItem (baseItem.slot);
		if (item == null)
			return false; // nothing equipped in that slot
		
		if (item.baseItem != baseItem)
			return false; // something else equipped in that slot
		
		red -= item.AddStats (InvStat.Identifier.RedLight, InvStat.Modifier.Added);
		green -= item.AddStats (InvStat.Identifier.GreenLight, InvStat.Modifier.Added);
		blue -= item.AddStats(InvStat.Identifier.BlueLight, InvStat.Modifier.Added);

		return true;
	}

	public void UpdateLight () {
		float red = equipment.ApplyStats (InvStat.Identifier.RedLight);
		float green = equipment.ApplyStats (InvStat.Identifier.GreenLight);
		float blue = equipment.ApplyStats (InvStat.Identifier.BlueLight);
			
		if (motor.swimming.swimming) {
			SubstractIfEquiped("Hand Torch", ref red, ref green, ref blue);
			SubstractIfEquiped("Candle", ref red, ref green, ref blue);
		}
		else {
			SubstractIfEquiped("Trident", ref red, ref green, ref blue);
		}

		float intensity = red + green + blue;
		// keep at least some light source
		if (intensity < (minRed + minGreen + minBlue)) {
			red = minRed;
			green = minGreen;
			blue = minBlue;
			intensity = minRed + minGreen + minBlue;
		}

		Debug.Log (string.Format ("Light {0:F2} {1:F2} {2:F2}", red, green, blue));

		float maxColor = Mathf.Max (new float[] {red, green, blue});
		float torchIntensity = intensity;
		
		// Equals (intensity·15 + 18) / 11, so an intensity of 1 gives an extra distance of 3.
		float torchExtraDistance = (torchIntensity * 15.0f + 33.0f - 15.0f) / 11.0f;
		
		// Dividing by the largest channel makes the brightest channel 1: (0.6,0.3,0.3) becomes
		// (1,0.5,0.5). Brightness is carried separately by _TorchIntensity.
		Color torchColor = new Color (red / maxColor, green / maxColor, blue / maxColor, 1.0f);
		
		foreach (Material material in materials) {
			material.SetFloat("_TorchIntensity", torchIntensity);
			material.SetFloat("_TorchExtraDistance", torchExtraDistance);
			material.SetColor("_TorchColor", torchColor);
		}
	}
	
	public void OnItemEquipped(InvBaseItem.Slot slot, InvGameItem item) {
		UpdateLight();
	}

	public void WaterInteraction(bool inWater) {
		Debug.Log ("Water interaction");
		UpdateLight ();
	}
}
