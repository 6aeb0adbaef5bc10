// A stack of an item in a slot (NGUI's inventory example, as the project extended it).
public class InvGameItem
{
	public delegate void OnCountChangeDelegate(InvGameItem item);

	public event OnCountChangeDelegate OnCountChange;

	public byte data;

	int baseItemID;
	InvBaseItem mBaseItem;
	int mCount = 1;

	public InvGameItem(int id)
	{
		baseItemID = id;
	}

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		baseItemID = id;
		mBaseItem = baseItem;
	}

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null)
				mBaseItem = InvDatabase.FindByID(baseItemID);
			return mBaseItem;
		}
	}

	public int count
	{
		get { return mCount; }
		set
		{
			mCount = value;
			if (OnCountChange != null)
				OnCountChange(this);
		}
	}

	/// <summary>
	/// This item's own contribution to the stat: the sum of its base item's stats of that id and kind.
	/// </summary>
	public float AddStats(InvStat.Identifier id, InvStat.Modifier modifier)
	{
		float sum = 0;
		foreach (InvStat stat in baseItem.stats)
		{
			if (stat.id == id && stat.modifier == modifier)
				sum += stat.amount;
		}
		return sum;
	}
}
