/*
 * Places the equipped block next to the block the player targets. HitBlocks walks a ray through
 * the voxel grid. At the first diggable block within reach, it moves this object, whose renderer
 * is the highlight, onto the cell across the hit face and stores that cell in selected. Update
 * runs this while the cursor is locked, and ClickedBlock runs it on a short tap. If the highlight
 * is visible after a tap, PlaceBlock checks the player's capsule against that cell. It then awards
 * experience, plays the animation and sound, and writes a block taken from the inventory into the
 * world.
 */
using UnityEngine;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain;

public class Placer : MonoBehaviour
{
    protected Vector3i selected { get; set; }
    protected int selectedFace { get; set; }
    public int reach = 10;
    public bool highlight = true;
    private GameSettings settings;
    public AudioClip placeSound;
    public InventoryCollector collector;
    public InvEquipment equipment;
    public TerrainLoader terrain;
    public Transform playerCamera;
    public float placerate = 0.5f;
    public float touchClickThreshold = 40;
    public GameObject handTool;
    public Material selectorMaterial;

    private void OnEnable()
    {
        // The hand tool is shown the item in the weapon slot, converted by name to a block type
        // together with its data byte.
        string BlockToPlace = equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name;
        settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
        Debug.Log("Placer was enabled for block *" + BlockToPlace + "*");
        if (handTool != null)
        {
            handTool.SetActiveRecursively(true);
            handTool.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
            Block B = new Block(BlockTypes.GetByName(BlockToPlace), equipment.GetItem(InvBaseItem.Slot.Weapon).data);
            handTool.BroadcastMessage("SelectBlock", B, SendMessageOptions.DontRequireReceiver);
        }
        // Clears any break-level tint left on the selector material and forgets any press latched
        // before the component was enabled.
        selectorMaterial.SetColor("_BreakLevel", new Color(0, 0, 0, 0));
        forMe = false;
    }

    private void OnDisable()
    {
        if (handTool != null)
        {
            handTool.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// forMe latches true on any press. It is cleared only by ClickedBlock or OnEnable, so a click
    /// counts only after a press has been reported.
    /// </summary>
    bool forMe = false;

    public MouseLook mouse;

    protected Block TakeEquippedBlock()
    {
        // One item is consumed before the block is built. Any exception in this block yields a
        // BlockTypes.None block, which PlaceBlock still writes into the world.
        try
        {
            InvGameItem it = collector.equiped();
            string blockName = it.baseItem.name;
            byte data = it.data;
            collector.Consume();
            Debug.Log("block equipped is " + blockName);
            return new Block(
            BlockTypes.GetByName(blockName), data);
        }
        catch (System.Exception e)
        {
            return new Block(BlockTypes.None);
        }
    }

    /// <summary>
    /// Subclasses may override this. The base version writes the taken block straight into the
    /// target world cell.
    /// </summary>
    protected virtual void PlaceBlock(IWorld world, Vector3i placePos, GameObject player)
    {
        Block block = TakeEquippedBlock();
        world[placePos.X, placePos.Y, placePos.Z] = block;
    }

    protected void PlaceBlock()
    {
        Debug.Log("Trying to place a block");
        Vector3i pos = selected;
        IWorld world = terrain.world;
        GameObject playerObj = GameObject.FindWithTag("Player");
        CharacterController ctrl = (CharacterController)playerObj.collider;
        Vector3 playerpos = playerObj.transform.position;
        Vector3d ppos = new Vector3d(playerpos.x, playerpos.y, playerpos.z);
        Capsule cap = new Capsule(ppos,
            ctrl.height,
            ctrl.radius);

        Vector3d collision;
        float fraction;
        // Tests the target voxel against a capsule built at the player's position from the
        // controller's height and radius.
        bool collided = cap.CollidesVoxel(pos,
            out collision,
            out fraction);
        if (collided)
        {
            // Placement is refused only when all three hold: the capsule overlaps the voxel, the
            // overlap's Y exceeds 0.1, and the cell above the player's position (Y+1 rounded up)
            // is solid. In every other case the block is placed.
            if (collision.Y > 0.1)
            {
                if (world[Mathf.FloorToInt(playerpos.x), Mathf.CeilToInt(playerpos.y + 1), Mathf.FloorToInt(playerpos.z)].IsSolid)
                {
                    return;
                }
            }
        }

        // Experience, the hand animation and the sound all happen before the world write. They
        // occur even when TakeEquippedBlock falls back to None.
        playerObj.SendMessage("AddjustCurrentExperience",1);
        GameObject hands = GameObject.FindWithTag("Placer");
        if (hands != null)
            hands.SendMessage("PlaceAnim", SendMessageOptions.DontRequireReceiver);

        if (settings.enableSound)
        {
            gameObject.audio.clip = placeSound;
            gameObject.audio.Play();
        }
        
        PlaceBlock(world, pos, playerObj);
        
    }

    protected void HitBlocks(Vector3 pos, Vector3 dir)
    {
        IWorld world = terrain.world;
        foreach (var hit in RayTracer.trace(pos, dir))
        {
            double dx = hit.x + 0.5 - pos.x;
            double dy = hit.y + 0.5 - pos.y;
            double dz = hit.z + 0.5 - pos.z;
            // Distance is measured from the ray origin to the voxel center and compared squared.
            // With reach 10, anything beyond 100 ends the trace and hides the highlight.
            double distSq = (dx * dx + dy * dy + dz * dz);

            if (distSq > reach * reach)
            {
                renderer.enabled = false;
                break;
            }
            else if (world[hit.x, hit.y, hit.z].type.diggable)
            {
                // The target is the neighbor across the face the ray hit. If that face's normal is
                // (0,1,0), a hit at (3,5,7) targets (3,6,7).
                Vector3i normal = BlockFace.normal[hit.face];
                Vector3i p = new Vector3i(
                    hit.x + normal.X,
                    hit.y + normal.Y,
                    hit.z + normal.Z);
                // If the target is unchanged and already visible, the position and selectedFace
                // are left as they are.
                if (selected.X ==
                    p.X && selected.Y == p.Y
                    && selected.Z == p.Z && renderer.enabled)
                {
                    break;
                }
                selected = p;
                selectedFace = hit.prevFace;



                // Moves this object to the center of the target cell. Its renderer's enabled state
                // is what ClickedBlock reads.
                transform.position = new Vector3(selected.X + 0.5f, selected.Y + 0.5f, selected.Z + 0.5f);
                renderer.enabled = true;
                break;
            }
        }
    }

    private void SelectBlockMobile(bool pressed)
    {
        this.forMe = this.forMe || pressed;
    }

    private void ClickBlockPC(bool pressed)
    {
        SelectBlockMobile(pressed);
    }

    public Camera camera;
    private void ClickedBlock()
    {
        UICamera.MouseOrTouch mot = UICamera.currentTouch;
        // Touch ID -1 is ignored here. It is the only ID that Use.ClickedBlock accepts when
        // onlyLeftClick is set.
        if (UICamera.currentTouchID == -1) return;
        Debug.Log(System.String.Format("Clicked to place, for me? {0}", forMe));
        // A click counts as a tap only if it is shorter than 0.2 s and a press has been latched
        // into forMe.
        if ((Time.time - mot.startTime > 0.2f) || !forMe)
        {
            return;
        }

        // With a free cursor, the ray goes through the touch point. With a locked cursor, it
        // follows the camera's view direction.
        if (!Screen.lockCursor)
        {
            Ray ray = camera.ScreenPointToRay(new Vector3(mot.pos.x, mot.pos.y));
            HitBlocks(ray.origin, ray.direction);
        }
        else
        {
            Vector3 ipos = playerCamera.position;
            Vector3 idir = playerCamera.forward;
            HitBlocks(ipos, idir);
        }

        // A visible highlight means HitBlocks found a target within reach, or kept an earlier one.
        if (renderer.enabled)
        {
            PlaceBlock();
        }

        this.forMe = false;
    }

    float mouseUpTime;
    private void Update()
    {
        if (Screen.lockCursor && highlight)
        {
            Vector3 pos = playerCamera.position;
            Vector3 dir = playerCamera.forward;
            // mouseUpTime is the last time the button was up. After 0.2 s of holding, the
            // highlight stops following the view.
            if (!Input.GetMouseButton(0))
            {
                mouseUpTime = Time.time;
            }

            if (Time.time - mouseUpTime > 0.2)
            {
                return;
            }
            HitBlocks(pos, dir);
        }
    }
}
