/*
 * Registers its object as the UI camera's fall-through and generic event handler, so input that
 * hits no widget arrives here and is rebroadcast down its own hierarchy as ClickedBlock, Dragged,
 * SelectBlockMobile or ClickBlockPC. It also turns inventory items dropped outside the UI into
 * loot spawned in front of the player.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;

//telling the callbacks we need them
public class EventFallthrough : MonoBehaviour {

	public const int DoorLayer=29;
	public GameObject lootObj;

	public Transform player;

	//We need to check for active UIWindows before we lock 
	//up the character's movement
	public Inventory inventory;

	void Start()
	{
		UICamera.fallThrough=gameObject;
		UICamera.genericEventHandler=gameObject;

		if(player==null)
		{
			player=GameObject.FindGameObjectWithTag("Player").transform;
		}
	}

	public void OnClick(){
		BroadcastMessage("ClickedBlock",SendMessageOptions.DontRequireReceiver);
	}
	public void OnDrag(){
		BroadcastMessage("Dragged",SendMessageOptions.DontRequireReceiver);
	}
	public void OnPress(bool pressed)
	{
		// Presses that land on other objects are ignored unless that object is on the door layer.
		if(UICamera.currentTouch.pressed!=this.gameObject && (UICamera.currentTouch.pressed.layer!=DoorLayer))return;

		if(inventory!=null)
		{
			// While an inventory window is open, presses neither lock the cursor nor reach the dig
			// handlers.
			if(inventory.isWindowOpen())return;
		}

		UnityEngine.Screen.lockCursor=true;
		try{
			if(Input.multiTouchEnabled)
			{
				// In Digger, ClickBlockPC only forwards to SelectBlockMobile, so both branches
				// share that handling there.
				BroadcastMessage("SelectBlockMobile",pressed,SendMessageOptions.DontRequireReceiver);
			}else
			{
				BroadcastMessage("ClickBlockPC",pressed,SendMessageOptions.DontRequireReceiver);
			}
		}catch(System.Exception e)
		{
			Debug.LogError(e,this.gameObject);
		}
	}

	/// <summary>
	/// Accepts only drags coming from inventory slots holding a collectable item; the slot is
	/// emptied through DropOnDesktop and the loot appears two units ahead of the player.
	/// </summary>
	void OnDrop(GameObject go)
	{
		if(go.tag=="InventorySlot")
		{
			UIItemSlot slot=go.GetComponent<UIItemSlot>();
			InvGameItem iitem= UIItemSlot.GetDraggedItem();
			if(iitem!=null)
			{
				if(iitem.baseItem.collectable) {
					slot.DropOnDesktop();
					if(iitem.baseItem.loot!=null)
					{
						//instantiate loot at player's position and forward
						GameObject obj=(GameObject)Instantiate(iitem.baseItem.loot,player.position+player.forward*2.0f,player.rotation);
						obj.BroadcastMessage("SetCount",iitem.count);
					}else
					{
						GameObject obj=(GameObject)Instantiate(lootObj,player.position+player.forward*2.0f,player.rotation);
						Block block=new Block(BlockTypes.GetByName(iitem.baseItem.name),iitem.data);
						Debug.Log ("block obtained "+block.type.name);
						obj.BroadcastMessage("SelectBlock",block);
						BlockLoot loot=obj.GetComponentInChildren<BlockLoot>();
						Debug.Log (string.Format("Obtained loot script {0} with count {1}",loot,iitem.count));
						// The count is passed directly to BlockLoot as well as broadcasting the
						// block, so the spawned pile gets the dragged stack size.
						loot.SelectBlock(block,iitem.count);
					}
				}
			}
		}	
	}
}
