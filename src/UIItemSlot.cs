using UnityEngine;

// The project's inventory slot: slot `index` of `storage`, or, with no storage, the equipment's `slot`.
// A click picks the item up as the dragged item (it stays in its slot until put down) or puts the
// dragged item down: on a storage slot the two slots swap, on the equipment slot it is equipped.
public class UIItemSlot : MonoBehaviour
{
	public ItemStorage storage;
	public int index;
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;
	public UISprite icon;
	public UILabel label;

	static UIItemSlot dragged;

	/// <summary>
	/// Null for an empty slot, also when it holds an item without a base item or with nothing left.
	/// </summary>
	InvGameItem item
	{
		get
		{
			InvGameItem it = storage != null ? storage[index] : equipment.GetItem(slot);
			return it == null || it.baseItem == null || it.count <= 0 ? null : it;
		}
	}

	public static InvGameItem GetDraggedItem()
	{
		return dragged != null ? dragged.item : null;
	}

	void OnClick()
	{
		InvGameItem carried = GetDraggedItem();
		if (storage == null)
		{
			if (carried != null)
				equipment.Equip(carried);
			else if (item != null)
				equipment.Replace(slot, null);
		}
		else if (carried == null)
		{
			dragged = item != null ? this : null;
			return;
		}
		else
		{
			InvGameItem mine = storage[index];
			if (dragged.storage != storage)
			{
				Unequip(mine);
				Unequip(carried);
			}
			dragged.storage[dragged.index] = mine;
			storage[index] = carried;
		}
		dragged = null;
	}

	void Unequip(InvGameItem it)
	{
		if (equipment.HasEquipped(it))
			equipment.Replace(it.baseItem.slot, null);
	}

	/// <summary>
	/// Takes the dragged item out of its slot (and the equipment) so it can be thrown into the world.
	/// </summary>
	public void DropOnDesktop()
	{
		InvGameItem carried = GetDraggedItem();
		if (carried == null)
			return;
		dragged.Unequip(carried);
		dragged.storage[dragged.index] = null;
		dragged = null;
	}

	void Update()
	{
		InvGameItem it = item;
		icon.enabled = it != null;
		if (it != null)
		{
			icon.atlas = it.baseItem.iconAtlas;
			icon.spriteName = it.baseItem.iconName;
		}
		label.text = it != null && it.count > 1 ? it.count.ToString() : string.Empty;
	}
}
