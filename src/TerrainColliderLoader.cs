/*
 * Keeps a 4 by 6 by 4 window of one-unit box colliders around the player that mirrors which world
 * blocks are solid. Start builds all 96 colliders, disabled, into a free queue, subscribes to
 * chunk loads and aligns the window. When the player leaves this object's trigger box,
 * adjustToPlayer moves the window. shift keeps the colliders still inside it and returns the rest
 * to the queue, then loadColliders fills the gaps from the queue. A chunk load that overlaps the
 * window refreshes every slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class TerrainColliderLoader : MonoBehaviour
{
    public Transform player;
    public TerrainLoader terrain;

    public PhysicMaterial[] materials;
    /// <summary>
    /// Slot [i,j,k] covers world cell (basex+i, basey+j, basez+k). A null slot has not been
    /// assigned a collider yet.
    /// </summary>
    [HideInInspector]
    GameObject[, ,] colliders;

    /// <summary>
    /// Free colliders are always disabled. Each of the 96 objects is either in a slot or in this
    /// queue, so Dequeue never finds the queue empty while a slot is null.
    /// </summary>
    [HideInInspector]
    Queue<GameObject> freecolliders = new Queue<GameObject>(MAXX*MAXY*MAXZ);
    /// <summary>
    /// Spare buffer for shift. It is all null whenever shift starts, because shift clears colliders
    /// before swapping the two arrays.
    /// </summary>
    [HideInInspector]
    GameObject[, ,] newcolliders;

    [HideInInspector]
    public BoxCollider loaderCollider;
    void Start()
    {
        loaderCollider = (BoxCollider)collider;

        Debug.Log("Starting TerrainColliderLoader");
        colliders = new GameObject[MAXX, MAXY, MAXZ];
        newcolliders = new GameObject[MAXX, MAXY, MAXZ];

        terrain.chunkLoaded += new TerrainLoader.ChunkLoaded(OnChunkLoaded);
        for (int i = 0; i < MAXX; i++)
        {
            for (int j = 0; j < MAXY; j++)
            {
                for (int k = 0; k < MAXZ; k++)
                {
                    GameObject obj = new GameObject();
                    obj.AddComponent("BoxCollider");
                    obj.transform.parent = this.transform;
                    obj.transform.position = new Vector3(i - 2, j - 3, k - 2);
                    BoxCollider col = (BoxCollider)obj.collider;
                    col.enabled = false;
                    col.size = new Vector3(1, 1, 1);
                    col.center = new Vector3(.5f, .5f, .5f);
                    freecolliders.Enqueue(obj);
                }
            }
        }

        adjustToPlayer();
    }

    private const int MAXX = 4;
    private const int MAXY = 6;
    private const int MAXZ = 4;

    private void shift(int sx, int sy, int sz)
    {
        for (int i = 0; i < MAXX; i++)
        {
            for (int j = 0; j < MAXY; j++)
            {
                for (int k = 0; k < MAXZ; k++)
                {
                    // Index i covers world x basex+i, so moving the base by sx moves that cell to
                    // index i-sx. With sx=1, index 0 drops out, indices 1 to 3 become 0 to 2, and
                    // index 3 is left null for loadColliders.
                    int newi = i - sx;
                    int newj = j - sy;
                    int newk = k - sz;
                    GameObject obj = colliders[i, j, k];
                    if (newi >= 0 && newi < MAXX &&
                        newj >= 0 && newj < MAXY &&
                        newk >= 0 && newk < MAXZ)
                    {
                        newcolliders[newi, newj, newk] = obj;
                    }
                    else if (obj != null)
                    {
                        // Dropped colliders are disabled before they go back to the queue, which
                        // keeps the invariant that loadColliders checks.
                        obj.collider.enabled = false;
                        freecolliders.Enqueue(obj);
                    }
                    colliders[i, j, k] = null;

                }
            }
        }

        GameObject[, ,] tmp = colliders;
        colliders = newcolliders;
        newcolliders = tmp;
    }

    private void loadColliders(bool reload)
    {
        var world = terrain.getWorld();
        for (int i = 0; i < MAXX; i++)
        {
            for (int j = 0; j < MAXY; j++)
            {
                for (int k = 0; k < MAXZ; k++)
                {

                    GameObject obj = colliders[i, j, k];
                    // Only null slots take a collider from the queue and get positioned. Filled
                    // slots keep the position they were given when loaded.
                    bool needs_load = obj == null;
                    if (needs_load)
                    {
                        obj = freecolliders.Dequeue();
                        if (obj.collider.enabled)
                        {
                            throw new System.Exception("Free collider should not be enabled");
                        }
                        obj.transform.position = new Vector3(i + basex, j + basey, k + basez);
                        colliders[i, j, k] = obj;
                    }

                    // reload forces every slot to re-read the world after terrain changes.
                    // Otherwise, only newly filled slots read it.
                    if (reload || needs_load)
                    {
                        Blocksters.Terrain.chunk.Block b = world[i + basex, j + basey, k + basez];
                        bool isSolid = world[i + basex, j + basey, k + basez].type.solid;
                        if (obj.collider.enabled != isSolid)
                        {
                            obj.collider.enabled = isSolid;
                        }
                        // The block type's physicalMaterial is used as an index into the materials
                        // array.
                        obj.collider.material = materials[b.type.physicalMaterial];

                    }
                }// for k
            }// for j
        }// for i                   
    }

    private void adjustToPlayer()
    {
        int px = Mathf.RoundToInt(player.position.x);
        int py = Mathf.RoundToInt(player.position.y);
        int pz = Mathf.RoundToInt(player.position.z);

        // The player sits at index 2 of 4 in X and Z and at index 3 of 6 in Y. At rounded position
        // (10, 64, -5), the base is (8, 61, -7).
        int newbasex = px - 2;
        int newbasey = py - 3;
        int newbasez = pz - 2;


        // If the base is unchanged, shifting and loading are skipped. The base starts at (0, 0,
        // 0).
        if (newbasex == basex && newbasey == basey && newbasez == basez)
        {
            return;
        }
        shift(newbasex - basex, newbasey - basey, newbasez - basez);
        basex = newbasex;
        basey = newbasey;
        basez = newbasez;

        loadColliders(false);
        // Re-centers the trigger box so that the player's next exit from it moves the window
        // again.
        loaderCollider.center = new Vector3(px, py, pz);
    }

    private void OnChunkLoaded(int cx, int cy, int cz)
    {
        // Treats cx, cy, cz as a chunk's minimum corner, with 32 blocks per side. bbase is the box
        // spanned by the window.
        Bounds bbase = new Bounds(new Vector3(basex + 2, basey + 3, basez + 2),
            new Vector3(MAXX, MAXY, MAXZ));
        Bounds bcx = new Bounds(new Vector3(cx + 16, cy + 16, cz + 16),
            new Vector3(32, 32, 32));
        if (bbase.Intersects(bcx))
        {
            loadColliders(true);
        }
    }

    int basex = 0;
    int basey = 0;
    int basez = 0;
    void OnTriggerExit(Collider other)
    {
        if (player.gameObject == other.gameObject)
        {
            adjustToPlayer();
        }
    }
}
