using System.Collections.Generic;
using UnityEngine;

// A list of item definitions in the scene (NGUI's inventory example); lookups go through every database.
public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	static InvDatabase[] list
	{
		get { return (InvDatabase[]) FindObjectsOfType(typeof(InvDatabase)); }
	}

	/// <summary>
	/// The id packs the database id in the high 16 bits and the item id in the low ones.
	/// </summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != (id >> 16))
				continue;
			foreach (InvBaseItem item in db.items)
			{
				if (item.id == (id & 0xFFFF))
					return item;
			}
		}
		return null;
	}

	public static InvBaseItem FindByName(string name)
	{
		foreach (InvDatabase db in list)
		{
			foreach (InvBaseItem item in db.items)
			{
				if (item.name == name)
					return item;
			}
		}
		return null;
	}

	/// <summary>
	/// -1 when no database holds the item.
	/// </summary>
	public static int FindItemID(InvBaseItem item)
	{
		foreach (InvDatabase db in list)
		{
			if (db.items.Contains(item))
				return (db.databaseID << 16) | item.id;
		}
		return -1;
	}
}
