using System.Collections.Generic;
using UnityEngine;

// An item's definition, kept in an InvDatabase (NGUI's inventory example, as the project extended it).
[System.Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		LeftHand,
		Body,
	}

	public int id;
	public string name;
	public Slot slot;
	public List<InvStat> stats = new List<InvStat>();
	public bool collectable = true;
	public GameObject loot;
	public bool showInCreativeBook;
	public float hp;
	public float mp;
	public UIAtlas iconAtlas;
	public string iconName;
}
