/*
 * Counts placements of required block types toward per-entry totals for a quest step. BeginStep
 * subscribes OnBlockPlaced to the world's BlockPlacedEvent, and EndStep or a successful Complete
 * removes it. Each matching placement raises that entry's count, shows a red or green hint, and
 * messages questManager with OnStepCompleted once every entry reaches its total.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain;
using Blocksters.MathLib;
using System;
using System.Text;

[AddComponentMenu( "Quest/Place Step" )]
public class PlaceStep : Step
{
	[System.Serializable]
	public class RequiredBlock
	{
		public string name;
		public int data;
		public int total;
		public int completed;
	}
	public bool autoTransition;
	public RequiredBlock[] requiredBlock = new RequiredBlock[0];

	public TerrainLoader terrain;
	bool stepActivated = false;
	public override bool IsCompleted()
	{
		// An empty requiredBlock array counts as completed.
		foreach( RequiredBlock required in requiredBlock )
		{
			if( required.completed < required.total )
			{
				return false;
			}
		}
		return true;
	}
	public override string summary()
	{
		var str = new StringBuilder();
		foreach( var required in requiredBlock )
		{
			if( required.total > required.completed )
			{
				var fmt = Language.Get( "Place_Incomplete", "Quests" );
				str.AppendFormat( fmt, Language.Get( required.name ), required.completed, required.total );
			}
			else
			{
				var fmt = Language.Get( "Place_Complete", "Quests" );
				str.AppendFormat( fmt, Language.Get( required.name ), required.completed, required.total );
			}
			str.Append( "\n" );
		}
		return str.ToString();
	}
	void NotifyUpdate( RequiredBlock bl )
	{
		var str = new StringBuilder();
		if( bl.total == bl.completed )
		{
			str.AppendFormat( "{0}: [00FF00]{1}/{2}", bl.name, bl.completed, bl.total );
		}
		else
		{
			str.AppendFormat( "{0}: [FF0000]{1}/{2}", bl.name, bl.completed, bl.total );
		}
		Hint( str.ToString() );

	}

	public override bool Complete()
	{
		if( !IsCompleted() ) return false;
		terrain.world.BlockPlacedEvent -= OnBlockPlaced;
		return true;
	}

	public void OnBlockPlaced( Vector3i coord, Block block )
	{
		Debug.Log( "Block " + block.type.name + " was placed" );

		foreach( RequiredBlock bl in requiredBlock )
		{
			// A match needs both the type name and the data value, and duplicate entries would
			// each be counted by one placement.
			if( bl.name == block.type.name && bl.data == block.data )
			{
				bl.completed++;
				// For total 3, a fourth placement makes completed 4, which is set back to 3 with
				// no hint or message, so notifications stop once an entry is full.
				if( bl.completed > bl.total )
				{
					bl.completed = bl.total;
				}
				else
				{
					NotifyUpdate(bl);
					if( IsCompleted() )
					{
						questManager.SendMessage( "OnStepCompleted", this );
					}
				}
			}
		}
		if (autoTransition && IsCompleted()) {
			// Only works for 1 step quests!
			GameObject.FindWithTag("Quests").SendMessage("OnQuestButton");
		}
	}

	public override void BeginStep()
	{
		base.BeginStep();
		stepActivated = true;
		terrain.world.BlockPlacedEvent += OnBlockPlaced;
	}

	public void OnReloadWorld()
	{
		// EndStep removes the handler first, so when BeginStep adds it again there is still a
		// single subscription.
		if( stepActivated )
		{
			EndStep();
			BeginStep();
		}
	}

	public override void EndStep()
	{
		base.EndStep();
		stepActivated = false;
		terrain.world.BlockPlacedEvent -= OnBlockPlaced;
	}
}
