/*
 * Shows one item's icon and localized name in a slot. Each click on the slot adds countByClick of
 * that item to the inventory object tagged Inventory.
 */
using UnityEngine;

public class DisplayCreativeItem : MonoBehaviour
{
	public UISlicedSprite icon;
	public UILabel name;
	public int countByClick;
	
	private InventoryCollector inventory;
	private InvBaseItem baseItem;
	
	public void ShowItem(InvBaseItem item)
	{
		// The lookup happens inside ShowItem, so OnClick needs ShowItem to have run first.
		inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
		
		baseItem = item;
		icon.atlas = item.iconAtlas;
		icon.spriteName = item.iconName;
		OnCultureChange();
	}
	
	public void OnCultureChange () {
		name.text = Language.Get(baseItem.name, "Sheet1", this);
	}
	
	public void OnClick(){
		inventory.Collect(baseItem.name, 0, countByClick);
	}
}
