// Blocksters terrain library: what a character controller reports (message OnTerrainColliderHit)
// when it touches terrain; its receivers read only that it came.
namespace Blocksters.Terrain.collider
{
	public class TerrainColliderHit
	{
	}
}
