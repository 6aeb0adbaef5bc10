/*
 * Checks the terrain library's pure rules without a running scene. Block coordinates are shifted
 * into chunk coordinates, and a ray is traced cell by cell. A capsule is tested against single
 * voxels. A chunk's spawner list is checked as blocks are set, and the generator's seeded heights
 * against the blocks it returns. The run-length renderer's quads, colours and model list are
 * counted on a hand-built chunk.
 */
using System.Linq;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using Blocksters.Terrain.renderer;
using UnityEngine;
using Xunit;

/// <summary>The terrain library's rules: coordinates, the ray, the capsule, chunks, generator and mesh.</summary>
public class TerrainTests
{
	[Fact]
	public void ShiftRightIsArithmeticSoNegativeBlocksFallInNegativeChunks()
	{
		// The expected values hold for a shift of 4, which gives 16-block chunks. The arithmetic
		// shift floors, so 37 gives 2, -1 gives -1 and -17 gives -2 rather than rounding towards
		// zero.
		Assert.Equal(new Vector3i(2, -1, -2), new Vector3i(37, -1, -17).ShiftRight(Chunk.LogSize));
		// These are the chunk edges: 15 is the last block of chunk 0, and -16 is the first block
		// of chunk -1.
		Assert.Equal(new Vector3i(0, -1, 0), new Vector3i(15, -16, 0).ShiftRight(Chunk.LogSize));
	}

	[Fact]
	public void RayVisitsCellsInOrderAndEachFaceLeadsBackToThePreviousCell()
	{
		// Starting at y 2.5 and heading straight down, the ray visits y 2, 1, 0 and -1, and the
		// tiny step size does not change the cells visited. It enters cell y 1 through that cell's
		// Top face, and prevFace names the Bottom face of the cell it left.
		var straight = RayTracer.trace(new Vector3(0.5f, 2.5f, 0.5f), new Vector3(0, -0.01f, 0)).Take(4).ToList();
		Assert.Equal(new[] { 2, 1, 0, -1 }, straight.Select(h => h.y));
		Assert.Equal((int)Side.Top, straight[1].face);
		Assert.Equal((int)Side.Bottom, straight[1].prevFace);

		var hits = RayTracer.trace(new Vector3(0.2f, 0.7f, 0.4f), new Vector3(1, 0.3f, -0.6f)).Take(12).ToList();
		for (int i = 1; i < hits.Count; i++)
		{
			// Each hit's face normal points back to the previous cell, and prevFace is the
			// opposite face, checked here on a slanted ray.
			Vector3i n = BlockFace.normal[hits[i].face], back = BlockFace.normal[hits[i].prevFace];
			Assert.Equal(new Vector3i(hits[i - 1].x, hits[i - 1].y, hits[i - 1].z), new Vector3i(hits[i].x + n.X, hits[i].y + n.Y, hits[i].z + n.Z));
			Assert.Equal(new Vector3i(-n.X, -n.Y, -n.Z), back);
		}
		// The first hit is the cell holding the origin.
		Assert.Equal(new Vector3i(0, 0, 0), new Vector3i(hits[0].x, hits[0].y, hits[0].z));
		Assert.True(hits[11].x > 4 && hits[11].z < -2);
	}

	[Fact]
	public void CapsuleCollidesWithTheCellAtItsFeetButNotWithTheGroundItStandsOn()
	{
		// The centre is at x 0.8 and y 11, which is the top of cell y 10. The expected pushes fit
		// a radius of 0.4.
		var player = new Capsule(new Vector3d(0.8, 11, 0.5), 2, 0.4f);
		Vector3d push;
		float depth;
		// Cell y 10 reports a straight upward push with depth 1. Cell y 9 lies wholly below and
		// does not collide.
		Assert.True(player.CollidesVoxel(new Vector3i(0, 10, 0), out push, out depth));
		Assert.Equal(1.0, push.Y, 5);
		Assert.Equal(1f, depth, 5);
		Assert.False(player.CollidesVoxel(new Vector3i(0, 9, 0), out push, out depth));
		Assert.True(player.CollidesVoxel(new Vector3i(1, 11, 0), out push, out depth));
		// Cell x 1 starts 0.2 inside the reach of 0.8 + 0.4 = 1.2, so the push is -0.2 along x
		// only.
		Assert.Equal(-0.2, push.X, 5);
		Assert.Equal(0, push.Y);
	}

	[Fact]
	public void ChunkReplacesItsSpawnerSetWhenASpawnerComesAndKeepsADugOnesPosition()
	{
		var chunk = new Chunk(new Vector3i(16, 0, -16));
		// The set is read before the spawner is placed, and it stays empty. The chunk therefore
		// installs a new collection instead of adding to this one.
		var before = chunk.Spawners;
		chunk[1, 2, 3] = new Block(BlockTypes.AnimalSpawner, 4);
		Assert.Empty(before);
		Assert.Equal(new[] { new Vector3i(1, 2, 3) }, chunk.Spawners);
		// Digging the spawner out leaves its position listed.
		chunk[1, 2, 3] = new Block(BlockTypes.None);
		Assert.Equal(new[] { new Vector3i(1, 2, 3) }, chunk.Spawners);
		Assert.Equal(BlockTypes.None, chunk[0, 0, 0].type);
	}

	[Fact]
	public void GeneratorIsDeterministicFromItsSeedWithGroundUpToTheHeight()
	{
		ChunkGenerator a = new ChunkGenerator("seed"), b = new ChunkGenerator("seed"), c = new ChunkGenerator("other");
		bool differs = false;
		for (int x = -40; x < 40; x += 3)
		{
			Assert.Equal(a.GetTerrainHeight(x, 2 * x), b.GetTerrainHeight(x, 2 * x));
			differs |= a.GetTerrainHeight(x, 2 * x) != c.GetTerrainHeight(x, 2 * x);
			// The floor of the terrain height is the highest solid block, and the block above it
			// is empty.
			int top = (int)System.Math.Floor(a.GetTerrainHeight(x, 2 * x));
			Assert.True(a.get(x, top, 2 * x).IsSolid);
			Assert.False(a.get(x, top + 1, 2 * x).IsSolid);
		}
		// A different seed must change the height in at least one sampled column.
		Assert.True(differs);
		for (int i = 0; i < 4096; i += 7)
			Assert.Equal(a.get(i >> 8, (i >> 4 & 15) - 4, i & 15).type, b.get(i >> 8, (i >> 4 & 15) - 4, i & 15).type);
	}

	[Fact]
	public void RendererEmitsOnlyFacesTowardsNonSolidCellsAndListsModels()
	{
		var chunk = new Chunk(new Vector3i(0, 0, 0));
		// A chunk with no blocks renders to null, not to an empty mesh.
		Assert.Null(new ChunkRendererRLE3().Render(chunk));
		chunk[0, 5, 5] = new Block(BlockTypes.Rock);
		chunk[1, 5, 5] = new Block(BlockTypes.Dirt);
		chunk[1, 6, 5] = new Block(BlockTypes.Bed, RYBUtil.setFace(0, 3));
		var mesh = new Mesh();
		MeshParams mp = new ChunkRendererRLE3().Render(chunk);
		mp.ToMesh(mesh);
		// Two cubes side by side: 10 quads; the bed on top hides nothing and is a model.
		Assert.Equal(40, mesh.vertices.Length);
		Assert.Equal(60, mesh.triangles.Length);
		Assert.DoesNotContain(mesh.vertices, v => v.x == 1 && v.y > 5 && v.y < 6);
		// Models are keyed by chunk-local position, and the bed's model is the Bed type's model.
		Assert.Equal(BlockTypes.Bed.model, mp.getModels()[new Vector3i(1, 6, 5)]);
		Assert.Equal(3, RYBUtil.getFace(chunk[1, 6, 5].data));

		// Water on rock beside more water: faces towards the air only, in the water's hue.
		chunk[8, 5, 5] = new Block(BlockTypes.Water);
		chunk[9, 5, 5] = new Block(BlockTypes.Water);
		chunk[8, 4, 5] = new Block(BlockTypes.Rock);
		// The same Mesh is refilled from a new render of the whole chunk.
		new ChunkRendererRLE3().Render(chunk).ToMesh(mesh);
		// There are 100 vertices, or 25 quads: the first 10 and 15 new ones.
		Assert.Equal(100, mesh.vertices.Length);
		Color32 water = RYBUtil.ToRGB32(BlockTypes.Water.GetSurface(Side.Top, 0).Hue);
		// The two water cells have 10 outer faces, less the one resting on rock, which leaves 9
		// quads or 36 water-coloured vertices. The other 6 new quads belong to the rock.
		Assert.Equal(36, mesh.colors32.Count(c => c.Equals(water)));
	}
}
