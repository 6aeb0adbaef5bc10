/*
 * Keeps a player's slots in PlayerPrefs, with four keys per slot for name, count, data and an
 * equipped flag. Keys start with storageName, or with the GameObject name when storageName is
 * empty. They get an _explore suffix while TerrainLoader.Exploring is set, so exploring and normal
 * play keep separate inventories. Load rebuilds items and re-equips flagged ones. ItemChangeSave
 * writes one slot on each change, and ItemEquipChange rewrites every slot's flag.
 */
using UnityEngine;

public class PlayerItemStorage : ItemStorage
{
    public string storageName;
    public InvEquipment equipment;
    public int selected = -1;

    protected override void Load()
    {
        // Example: storageName Bag while exploring gives keys such as Bag_explore_name_3 for slot
        // 3.
        string saveName = string.IsNullOrEmpty(storageName) ? gameObject.name : storageName;
        if (TerrainLoader.Exploring)
        {
            saveName = saveName +"_explore";
        }
        Debug.Log("Loading storage "+saveName);
        for (int i = 0; i < slots.Length; i++)
        {
            var name = PlayerPrefs.GetString(saveName + "_name_" + i);
            // A missing count key reads as 1 and a missing data key reads as 0. A slot loads only
            // when its name is found in the database and its count is above 0, so slots saved as
            // cleared with count 0 stay empty.
            int count = PlayerPrefs.GetInt(saveName + "_count_" + i,1);
            int data = PlayerPrefs.GetInt(saveName + "_data_" + i, 0);
            int equip = PlayerPrefs.GetInt(saveName + "_eq_" + i, 0);
            if (name != null && InvDatabase.FindByName(name) != null && count>0)
            {
                var item = InvDatabase.FindByName(name);
                var invItem = new InvGameItem(InvDatabase.FindItemID(item));
                invItem.count = count;
                invItem.data = (byte)data;
                this[i] = invItem;
                if (equip > 0)
                {
                    Debug.Log("Equiping ");
                    equipment.Equip(invItem);
                }
            }
        }
    }

    /// <summary>
    /// Same order as the base Awake. Equips made during Load happen before ItemEquipped is hooked,
    /// so they trigger no flag rewrite.
    /// </summary>
    void Awake()
    {
        Init();
        Load();
        SaveOnChange();
    }

    protected override void SaveOnChange()
    {
        base.SaveOnChange();
        if (equipment != null)
        {
            equipment.ItemEquipped += ItemEquipChange;
        }
    }

    /// <summary>
    /// Both arguments are ignored and every slot's flag is recomputed from HasEquipped, so items
    /// that are no longer equipped are written back as 0 too.
    /// </summary>
    void ItemEquipChange(InvBaseItem.Slot slot, InvGameItem equippedItem)
    {
        string saveName = string.IsNullOrEmpty(storageName) ? gameObject.name : storageName;
        if (TerrainLoader.Exploring)
        {
            saveName = saveName + "_explore";
        }
        for (int i = 0; i < slots.Length; i++)
        {
            var item = slots[i].item;
            var equipped = item != null && equipment != null && equipment.HasEquipped(item);
            int equip = equipped ? 1 : 0;
            if(equipped)
                Debug.Log("saving this as true, " + saveName + "_eq_" + i + " with a " + equip);
            PlayerPrefs.SetInt(saveName + "_eq_" + i, equip);
        }
    }

    protected override void ItemChangeSave(int key, InvGameItem item)
    {
        string saveName = string.IsNullOrEmpty(storageName) ? gameObject.name : storageName;
        if (TerrainLoader.Exploring)
        {
            saveName = saveName + "_explore";
        }
        // All four keys are written on every change. A cleared slot gets an empty name and a count
        // of 0; an item without a baseItem gets an empty name too.
        PlayerPrefs.SetString(saveName + "_name_" + key, item == null || item.baseItem == null ? string.Empty : item.baseItem.name);
        PlayerPrefs.SetInt(saveName + "_count_" + key, item == null ? 0 : item.count);
        PlayerPrefs.SetInt(saveName + "_data_" + key, item == null ? 0 : item.data);
        var equipped = item != null  && equipment != null && equipment.HasEquipped(item);
        int equip = equipped ? 1 : 0;
        if(equipped)
            Debug.Log("saving this as true, "+saveName+"_eq_" + key + " with a "+equip);
        PlayerPrefs.SetInt(saveName + "_eq_" + key, equip);

    }

}
