/*
 * Holds a fixed row of slots, each wrapping one item, and turns item replacement or count changes
 * into per-slot events that carry the slot index. Subclasses supply Load and ItemChangeSave.
 * SaveOnChange hooks ItemChangeSave to every slot, and other code can listen to single slots
 * through subscribe. Enumeration yields each slot's item, nulls included.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ItemStorage : MonoBehaviour, IEnumerable<InvGameItem>
{
    protected Slot[] slots;
    public int size = 43;

    public delegate void OnItemChangedDelegate(int index, InvGameItem item);

    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (Slot slot in slots)
        {
            yield return slot.item;
        }
    }

    public void Init()
    {
        slots = new Slot[size];
        for (int i = 0; i < size; i++)
        {
            slots[i] = new Slot();
            slots[i].index = i;
        }
        
    }

    /// <summary>
    /// Load runs before SaveOnChange, so items placed while loading cause no save calls. Init must
    /// come first because both of them use slots.
    /// </summary>
    private void Awake()
    {
        Init();
        Load();
        SaveOnChange();
    }



    protected abstract void Load();

    protected virtual void SaveOnChange()
    {
        foreach (Slot slot in slots)
        {
            slot.OnItemChange += ItemChangeSave;
        }
    }

    protected abstract void ItemChangeSave(int key, InvGameItem item);

    public IEnumerator<InvGameItem> GetEnumerator()
    {
        foreach (Slot slot in slots)
        {
            yield return slot.item;
        }
    }

    protected class Slot
    {
        internal int index;

        public event OnItemChangedDelegate OnItemChange;

        private void OnCountChanged(InvGameItem item)
        {
            if (OnItemChange != null)
            {
                OnItemChange(index, item);
            }
        }

        private InvGameItem _item;

        public InvGameItem item
        {
            get { return _item; }
            // Moves the count subscription from the old item to the new one, so a replaced item no
            // longer reports to this slot. The event is raised on every assignment, including
            // null.
            set
            {
                if (_item != null)
                {
                    _item.OnCountChange -= OnCountChanged;
                }
                _item = value;
                if (_item != null)
                {
                    _item.OnCountChange += OnCountChanged;
                }
                OnCountChanged(value);
            }
        }
    }

    public void subscribe(int key, OnItemChangedDelegate del)
    {
        slots[key].OnItemChange += del;
    }
    public void unsubscribe(int key, OnItemChangedDelegate del)
    {
        slots[key].OnItemChange -= del;
    }

    public InvGameItem this[int key]
    {
        get { return slots[key].item; }
        set { slots[key].item = value; }
    }
}
