using Blocksters.MathLib;
using Blocksters.Terrain;
using UnityEngine;

public class ChestStorage : ItemStorage
{
    private System.Collections.Generic.List<LootItem> lootList = new System.Collections.Generic.List<LootItem>();
    public TerrainLoader terrain;

    private Vector3i position;

    private bool loading;

    /// <summary>
    /// Fills the slots from the world's saved content for this position. Slots past the saved
    /// entries, and entries naming no item (the empty padding of cleared slots), are set to null,
    /// so nothing from a previously shown chest remains. Content longer than size would index past
    /// the slot array.
    /// </summary>
    public void LoadChest(Vector3i position)
    {
        // Assigning slots below raises ItemChangeSave. The flag stops it from writing back to the
        // world and from changing lootList while the list is enumerated.
        loading = true;
        Debug.Log(string.Format("Loading chest at position {0},{1},{2}",position.X,position.Y,position.Z));
        this.position = position;
        lootList = terrain.world.GetChestContent(position);


        int i = 0;
        foreach (LootItem lootItem in lootList)
        {
            
            InvBaseItem item = InvDatabase.FindByName(lootItem.name);
            InvGameItem newInvItem = new InvGameItem(InvDatabase.FindItemID(item), item);
            newInvItem.count = lootItem.count;
            newInvItem.data = lootItem.data;
            this[i++] = item != null ? newInvItem : null;
        }
        while (i < size)
        {
            this[i++] = null;
        }


        loading = false;
    }

    protected override void Load()
    {
    }

    protected override void ItemChangeSave(int key, InvGameItem item)
    {
        if (loading)
            return;
        LootItem lootItem;
        if (item == null)
        {
            lootItem = new LootItem {name = string.Empty};
        }
        else
        {
            lootItem = new LootItem {name = item.baseItem.name, count = item.count, data = item.data};
        }

        // Pads the list so any slot index is in range. Empty slots stay as empty-name entries,
        // which keeps list positions matching slot indices.
        while (lootList.Count < size)
        {
            lootList.Add(new LootItem {name = string.Empty});
        }
        lootList[key] = lootItem;


        terrain.world.SetChestContent(position, lootList);


    }
}
