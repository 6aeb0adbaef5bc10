/*
 * Puts this object at a spawn point and keeps the world loading around it. Start restores the
 * position saved as last.pos. If loading throws, it calls Respawn, which uses the newest bed or
 * else a free spot above the generated terrain at column (0, 0). SaveLastPos writes the position
 * back.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.generator;
using Blocksters.Terrain.chunk;
using Blocksters.MathLib;
using System.Collections.Generic;

public class TerrainAwareSpawner : MonoBehaviour
{
    public TerrainLoader terrain;
    public int spawnOffset;



    private Vector3i GetSpawnPoint()
    {
        List<Bed> beds = terrain.world.GetBeds();
        IChunkGenerator g = terrain.generator;
        int x = 0;
        int z = 0;
        int y = 0;

        if (beds.Count > 0)
        {
            // The last bed in the list wins, and the spawn is two blocks above its coordinate.
            Bed b = beds[beds.Count - 1];
            x = b.coord.X;
            y = b.coord.Y;
            z = b.coord.Z;
            return new Vector3i(x, y + 2, z);
        }
        else
        {
            float g_height = g.GetTerrainHeight(x, z);
            y = Mathf.FloorToInt(g_height);
            Block b = g.get(x, y, z);
            y++;
            Block b2 = g.get(x, y, z);
            // Climbs until two stacked cells are both non-solid. With terrain height 63.7, a solid
            // cell at 63 and air at 64 and 65, b and b2 end at 64 and 65, and the result is 64.
            while (b.IsSolid || b2.IsSolid)
            {
                y++;
                b = b2;
                b2 = g.get(x, y, z);
            }
        }

        // Returns y-1, the lower of the two free cells.
        return new Vector3i(x, y - 1, z);
    }

    public PlayerStateSave state;

    private void Respawn()
    {
        Vector3i pos = GetSpawnPoint();
        // Centers the object in the cell horizontally, with Y at the cell's bottom. FollowPlayer
        // is given the floored cell.
        transform.position = new Vector3(
            pos.X + 0.5f,
            pos.Y,
            pos.Z + 0.5f);
        terrain.world.FollowPlayer(
            new Vector3i(Mathf.FloorToInt(transform.position.x),
                Mathf.FloorToInt(transform.position.y),
                Mathf.FloorToInt(transform.position.z)));
    }


    private void RespawnAt(Bed bed)
    {
        Vector3i pos = bed.coord;
        transform.position = new Vector3(
            pos.X + 0.5f,
            pos.Y + 2,
            pos.Z + 0.5f);
        terrain.world.FollowPlayer(
            new Vector3i(Mathf.FloorToInt(transform.position.x),
                Mathf.FloorToInt(transform.position.y),
                Mathf.FloorToInt(transform.position.z)));
    }

    public void SaveLastPos()
    {
        if (terrain != null && terrain.world != null)
        {
            terrain.world.persistence.Save("last.pos", transform.position);
        }
    }

    public GameObject bedNamePanel;
    public UILabel bedNameLable;

    void Start()
    {
        try
        {
            // Any exception from the load falls through to Respawn. A restored position does not
            // call FollowPlayer.
            transform.position = terrain.world.persistence.Load("last.pos");
            return;
        }
        catch (System.Exception e)
        { }


        Respawn();
    }
}
