/*
 * Queries and changes the stacks of an ItemStorage by item name and data value, and adjusts the
 * equipped weapon or left-hand stack. Collect tries AddToExisting first, then AddToEmpty, and
 * raises OnCollect on success. Slot writes go through the storage indexer, so they raise that
 * storage's slot-change events. The lookups skip null slots and items without a baseItem.
 */
using System;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Block = Blocksters.Terrain.chunk.Block;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class InventoryCollector : MonoBehaviour
{
    public GameObject[] playerPanelSlots;
    public GameObject[] craftTables;
    public GameObject inventory;
    public ItemStorage storage;
    public InvEquipment equipment;
    public UIItemSlot equipSlot;

    public delegate void OnCollectDelegate(InvGameItem item);

    public event OnCollectDelegate OnCollect;


    /// <summary>
    /// Only name and data are compared, and the result is true as soon as one stack has both.
    /// </summary>
    public bool CanGroup(string name,byte data,int count)
    {
        foreach (InvGameItem storageItem in storage)
        {
            if(storageItem == null)
                continue;
            if (storageItem.baseItem == null)
                continue;
            if (storageItem.baseItem.name == name)
            {
                if(storageItem.data==data)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A slot counts as empty when it is null, has no baseItem, or holds a count of 0 or less, so a
    /// stack that Remove drained to 0 is counted here.
    /// </summary>
    public int EmptyCount()
    {
        int count = 0;
        foreach (InvGameItem storageItem in storage)
        {
            if (storageItem == null || storageItem.baseItem == null || storageItem.count <= 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums the counts of every matching stack, and a data of -1 matches any data value. Example:
    /// stacks of 5 with data 0 and 3 with data 2 give 8 for -1 and 5 for 0.
    /// </summary>
    public int Count(string name, int data)
    {
        int count = 0;
        foreach (InvGameItem storageItem in storage)
        {
            if (storageItem != null && storageItem.baseItem != null)
            {
                if (storageItem.baseItem.name == name)
                {
                    if (storageItem.data == data || data==-1)
                        count += storageItem.count;
                }
            }
        }
        return count;
    }

    public InvGameItem equiped()
    {
        return equipment.GetItem(InvBaseItem.Slot.Weapon);
    }

    /// <summary>
    /// Takes one from the equipped weapon stack when its base item is collectable, except for an
    /// item named Boat. Any exception, such as one from a weapon with no baseItem, is caught and
    /// the count stays as it was.
    /// </summary>
    public void Consume()
    {
        try
        {
            InvGameItem equipItem = equipment.GetItem(InvBaseItem.Slot.Weapon);
            if (equipItem != null)
            {
                if (equipItem.baseItem.collectable)
                {
                    if(equipItem.baseItem.name != "Boat")
                        equipItem.count--;
                }
            }
        }
        catch (Exception)
        {

        }
    }

    public void ConsumeLeftHand()
    {

        try
        {
            InvGameItem equipItem = equipment.GetItem(InvBaseItem.Slot.LeftHand);
            if (equipItem != null)
            {
                if (equipItem.baseItem.collectable)
                {
                    equipItem.count--;
                }
            }
        }
        catch (Exception)
        {
        }
        
    }


    /// <summary>
    /// Takes count from matching stacks in slot order. A smaller stack is cleared through the
    /// indexer and its amount is subtracted, and the first large enough stack absorbs the rest.
    /// Example: stacks of 3 then 10 with count 5 clear the first and leave 8. A stack that exactly
    /// covers the rest stays in its slot with count 0.
    /// </summary>
    public void Remove(string name,int data,int count)
    {
        for (int i = 0; i < storage.size; i++)
        {
            InvGameItem item = storage[i];
            if (item != null && item.baseItem != null && item.baseItem.name == name  )
            {
                if (item.data == data || data==-1)
                {
                    if (item.count >= count)
                    {
                        item.count -= count;
                        return;
                    }
                    else
                    {
                        count -= item.count;
                        storage[i] = null;
                    }
                }
                
            }
        }
    }

    public bool CollectBlock(Block block,int count)
    {
        return Collect(block.type.name, block.data, count);
    }

    /// <summary>
    /// Merges into the first stack with the same name and data, or else fills the first null or
    /// used-up slot. Returns false when the name is unknown or no slot is free. OnCollect receives
    /// the whole stack, not just the added amount.
    /// </summary>
    public bool Collect(string name,byte data,int count)
    {
        Debug.Log("Collected block: "+name+ " Data: "+data);
        InvGameItem invItem;
        if (AddToExisting(name,data,count, out invItem))
        {
            if(OnCollect!= null)
                OnCollect(invItem);
            return true;
        }
        if (AddToEmpty(name,data,count,out invItem))
        {
            if (OnCollect != null)
                OnCollect(invItem);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the full count to the first stack with the same name and data, whatever that stack's
    /// current size, and hands the stack back for OnCollect.
    /// </summary>
    private bool AddToExisting(string name,byte data,int count, out InvGameItem invItem)
    {
        foreach (InvGameItem item in storage)
        {
            if (item != null && item.baseItem != null && item.baseItem.name == name)
            {
                if (item.data == data)
                {
                    item.count += count;
                    invItem =  item;
                    return true;
                }
            }
        }
        invItem = null;
        return false;
    }
 /// <summary>
 /// The base item is looked up first, so an unknown name logs an error and changes no slot.
 /// </summary>
 private bool AddToEmpty(string name, byte data, int count, out InvGameItem newItem)
    {
        InvBaseItem item = InvDatabase.FindByName(name);
        if (item == null)
        {
            Debug.LogError("Tried to collect block "+name+" but it was not in item database");
            newItem = null;
            return false;
        } 
        for (int i = 0; i < storage.size;i++ )
        {
            InvGameItem invItem = storage[i];
            // Null slots and used-up stacks are taken here, while EmptyCount also counts items
            // without a baseItem.
            if (invItem == null || invItem.count <= 0)
            {
                // Data and count are set before the slot assignment, so the change event raised by
                // the slot setter already carries them.
                newItem = new InvGameItem(InvDatabase.FindItemID(item));
                newItem.data = data;
                newItem.count = count;
                storage[i] = newItem;
                return true;
            }
        }
        newItem = null;
        return false;
    }
}
