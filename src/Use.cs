/*
 * On a short tap, casts a ray from the main camera through the touch point. It sends a Use message
 * carrying the first diggable block within reach up the object hierarchy. A press must first latch
 * forMe through SelectBlockMobile or ClickBlockPC, and ClickedBlock clears it.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.MathLib;

public class Use : MonoBehaviour
{
    public int reach = 10;

    public bool onlyLeftClick;

    private void SelectBlockMobile(bool pressed)
    {
        this.forMe = this.forMe || pressed;
    }

    private void ClickBlockPC(bool pressed)
    {
        SelectBlockMobile(pressed);
    }

    public TerrainLoader terrain;
    public bool forMe = false;
    private void OnEnable()
    {
        forMe = false;
    }

    public Camera camera;
    private void ClickedBlock()
    {
        UICamera.MouseOrTouch mot = UICamera.currentTouch;
        // With onlyLeftClick set, only touch ID -1 is accepted. Otherwise any ID passes.
        if (onlyLeftClick && UICamera.currentTouchID != -1) return;
        if ((Time.time - mot.startTime > 0.2f) || !forMe)
        {
            return;
        }

        Camera camera = Camera.main;
        // Looks up the loader by the Terrain tag only while the field is null, then keeps it.
        terrain = terrain ?? GameObject.FindGameObjectWithTag("Terrain").GetComponent<TerrainLoader>();
        Ray ray = camera.ScreenPointToRay(new Vector3(mot.pos.x, mot.pos.y));
        HitBlocks(ray.origin, ray.direction);

        forMe = false;
    }

    protected void HitBlocks(Vector3 pos, Vector3 dir)
    {
        IWorld world = terrain.world;
        foreach (var hit in RayTracer.trace(pos, dir))
        {
            double dx = hit.x + 0.5 - pos.x;
            double dy = hit.y + 0.5 - pos.y;
            double dz = hit.z + 0.5 - pos.z;
            double distSq = (dx * dx + dy * dy + dz * dz);

            // A voxel beyond reach ends the trace without sending anything. Non-diggable voxels
            // are passed over.
            if (distSq > reach * reach)
            {
                break;
            }
            else if (world[hit.x, hit.y, hit.z].type.diggable)
            {
                Block block = world[hit.x, hit.y, hit.z];
                // RequireReceiver makes Unity log an error if no object up the hierarchy has a Use
                // method.
                SendMessageUpwards("Use", block, SendMessageOptions.RequireReceiver);
                break;
            }
        }
    }
}
