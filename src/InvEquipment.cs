using UnityEngine;

// The player's equipped items, one per slot (NGUI's inventory example, as the project extended it).
// An equipped item stays in its storage slot; an item whose count runs out is unequipped.
public class InvEquipment : MonoBehaviour
{
	public delegate void ItemEquippedDelegate(InvBaseItem.Slot slot, InvGameItem item);

	/// <summary>
	/// Raised on every equip and unequip; an unequip passes a null item.
	/// </summary>
	public event ItemEquippedDelegate ItemEquipped;

	InvGameItem[] items = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	public void Equip(InvGameItem item)
	{
		if (item.baseItem != null && item.baseItem.slot != InvBaseItem.Slot.None)
			Replace(item.baseItem.slot, item);
	}

	public void Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (items[(int)slot] != null)
			items[(int)slot].OnCountChange -= CountChanged;
		items[(int)slot] = item;
		if (item != null)
			item.OnCountChange += CountChanged;
		if (ItemEquipped != null)
			ItemEquipped(slot, item);
	}

	void CountChanged(InvGameItem item)
	{
		if (item.count <= 0)
			Replace(item.baseItem.slot, null);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return items[(int)slot];
	}

	public bool HasEquipped(InvGameItem item)
	{
		return item != null && System.Array.IndexOf(items, item) >= 0;
	}

	/// <summary>
	/// The sum of the equipped items' Added stats of that id.
	/// </summary>
	public float ApplyStats(InvStat.Identifier id)
	{
		return ApplyStats(id, 0f);
	}

	/// <summary>
	/// The base value plus every equipped item's Added stats, then scaled by their Percent stats:
	/// base 100 with +20 and +10% gives 132.
	/// </summary>
	public float ApplyStats(InvStat.Identifier id, float baseValue)
	{
		float added = 0, percent = 0;
		foreach (InvGameItem item in items)
		{
			if (item == null)
				continue;
			added += item.AddStats(id, InvStat.Modifier.Added);
			percent += item.AddStats(id, InvStat.Modifier.Percent);
		}
		return (baseValue + added) * (1f + percent / 100f);
	}
}
