/*
 * Places the equipped block with its face data set to the selected face, using face 4 in place of
 * faces 0 and 1.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain;
using Blocksters.MathLib;
using Blocksters.Terrain.renderer;

public class OrientedPlacer : Placer {

	protected override void PlaceBlock (IWorld world, Vector3i placePos, GameObject player)
	{
		Block block = TakeEquippedBlock();
		int selectedFace=this.selectedFace;

		//orientate equipped block relative to player
		if(selectedFace==0 || selectedFace==1)
		{
			selectedFace=4;
		}
		byte data=RYBUtil.setFace(block.data,selectedFace);
		
		// The block is rebuilt with the same type and light, so only its data changes.
		block=new Block(block.type,data,block.light);

		world[placePos.X, placePos.Y, placePos.Z] = block;
	}
}
