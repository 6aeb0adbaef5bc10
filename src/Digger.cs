/*
 * Picks the terrain block under the camera or a touch point, shows a selector cube on it and
 * breaks it after a hold time set by the tool and the block's strength. Update calls
 * UpdateSelection each frame; that ray-traces through HitBlocks, which moves the selector and sets
 * breakrate, then calls BreakBlock while the selector renderer is visible. Touch state arrives
 * through the SelectBlockMobile, ClickBlockPC and Dragged messages. UnbreakBlock resets progress,
 * hides the selector and restarts the activation delay. A finished break empties the cell in the
 * world and then spawns particles, sound, experience and loot.
 */
using UnityEngine;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Logger;
using Blocksters.Terrain.renderer;

public class Digger : MonoBehaviour
{
	public const int DoorLayer=29;
	/// <summary>
	/// Selects the factor HitBlocks applies to a block's strength to get breakrate; Hand uses the
	/// strength unchanged, and a smaller factor means a faster break.
	/// </summary>
	public enum DiggerPower{
		Hand,
		WoodDigger,
		IronDigger,
		Weapon,
		Item,
		HandBlock,
	}
		
	public DiggerPower diggerPower;

	/// <summary>
	/// Cell last picked by HitBlocks; BreakBlock destroys this position, not whatever the ray hits
	/// at that moment.
	/// </summary>
	protected Vector3i selected { get; set;}
	double breakstart;
	protected bool breaking;
	/// <summary>
	/// Stops BreakBlock from destroying more than once while percentage stays above 1; it is only
	/// cleared once percentage drops below 1 again, which needs a new start time.
	/// </summary>
	bool broken;


	//sound
	public AudioClip[] digSounds;
	
	public TerrainLoader terrain;
	public Transform playerCamera;
	public bool canConsume;
	public Material selectorMaterial;
	public GameObject handTool;

	private GameSettings settings;


	public int reach = 10;
	bool exploringMode{get{return TerrainLoader.Exploring;}}

	public float breakrate = 0.5f;

	public float activateTime = 0.3f;
	/// <summary>
	/// Delay before a held touch starts digging; reset to activateTime by UnbreakBlock and Dragged,
	/// and pinned at zero once it runs out.
	/// </summary>
	float selectorTimer = 0.3f;

	public GameObject particleEffect;
	public GameObject drops;
	public InventoryCollector inventoryCollector;
	public bool hilightSelected;
	
	public float percentage = 0.0f;
	
	// Use this for initialization
	void OnEnable ()
	{
		// BreakBlock reads enableDigParticles and enableSound from these settings, so an object
		// with this name and component must exist whenever the digger is enabled.
		settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
		if(handTool!=null)
		{
			handTool.SetActiveRecursively(true);
			handTool.SendMessage("Enable",SendMessageOptions.DontRequireReceiver);
		}
		UnbreakBlock();
	}
	
	void OnDisable()
	{
		if(handTool!=null)
		{
			handTool.BroadcastMessage("Disable",SendMessageOptions.DontRequireReceiver);
		}
	}

	protected void SetBreakLevel(float percent)
	{
		// percentage can pass 1 before the break fires, so it is clamped before being written into
		// all four channels of the _BreakLevel shader colour.
		percent = Mathf.Clamp(percent,0.0f,1.0f);
		selectorMaterial.SetColor("_BreakLevel", new Color(percent,percent,percent,percent));
	}

	GameObject lootObj;

	/// <summary>
	/// Spawns a pickup only for a name found in InvDatabase and marked collectable; unknown or
	/// non-collectable names drop nothing. Items with their own loot prefab use it, and all others
	/// use the generic drops prefab showing the block.
	/// </summary>
	void DropLoot(Vector3i currentBlock,string name, byte data, int count)
	{
		InvBaseItem item=InvDatabase.FindByName(name);
		
		if(item!=null)
		{
			if(item.collectable)
			{
				if(item.loot!=null)
				{
					//rotate the block if we are a smallthing
					try
					{
						BlockType type=BlockTypes.GetByName(name);
						if(type.shape==BlockType.Shape.SmallThing)
						{
							data=RYBUtil.setFace(data,2);
						}
					}catch(System.Exception)
					{
						
					}
					// The loot prefab is centred on the cell in X and Z at the cell's floor, while
					// the generic drop below is placed at the cell corner.
					lootObj=(GameObject)Instantiate(item.loot,new Vector3(currentBlock.X+0.5f,currentBlock.Y,currentBlock.Z+0.5f),transform.rotation);
					lootObj.BroadcastMessage("SetData",data);
					lootObj.BroadcastMessage("SetCount",count);
				}else
				{
					lootObj=(GameObject)Instantiate(drops,new Vector3(currentBlock.X,currentBlock.Y,currentBlock.Z),transform.rotation);
					Block block=new Block(BlockTypes.GetByName(name),data);
					lootObj.BroadcastMessage("SelectBlock",block);
					lootObj.BroadcastMessage("SetCount",count);
				}
			}
		}
	}

	/// <summary>
	/// Drops every stack with a positive count, then deletes the chest record so its content cannot
	/// be dropped a second time.
	/// </summary>
	protected void DropLootFromSafe(Vector3i currentBlock)
	{
		var list=terrain.world.GetChestContent(currentBlock);
		foreach(var loot in list)
		{
			if(loot.count>0)
			{
				DropLoot(currentBlock,loot.name, loot.data, loot.count);	
			}
		}
		terrain.world.DeleteChest(currentBlock);
	}

	protected void BreakBlock()
	{
		float ctime=Time.time;
		
		if(!breaking)
		{
			breakstart=ctime;
			breaking=true;
		}
		
		float useBreakRate=breakrate;
		
		//preview mode
		if(exploringMode)
		{
			useBreakRate=0.5f;
		}
		
		// Seconds held divided by seconds per break; for example breakrate 0.8 held for 0.4 s
		// gives 0.5. Exactly 1.0 neither breaks nor clears broken.
		percentage=(float)((ctime-breakstart)/useBreakRate);
		SetBreakLevel(percentage);
		
		// breakstart is not reset after a break, so later calls keep yielding values above 1 until
		// a new cell or UnbreakBlock clears breaking.
		if(percentage<1.0f)
		{
			//clean broken flag
			broken=false;
		}

		if(percentage>1.0f && !broken)
		{
			IWorld world=terrain.world;
			Vector3i hitPos=this.selected;

			Debug.Log (string.Format("Destroy block ({0},{1},{2})",hitPos.X,hitPos.Y,hitPos.Z));
			broken=true;

			//award the player
			GameObject.FindWithTag("Player").SendMessage("AddjustCurrentExperience",1); 

			//consume current tool in hand
			if(canConsume)
			{
				inventoryCollector.Consume();
			}

			Block block=new Block(BlockTypes.None);

			// The old block is read before the cell is overwritten so its type can drive the
			// particles, sound, special cases and the drop.
			Block lastBlock=world[hitPos.X,hitPos.Y,hitPos.Z];
			world[hitPos.X, hitPos.Y, hitPos.Z]=block;

			percentage=0;
			BlockType type=lastBlock.type;

			//play blowup particles
			if(settings.enableDigParticles)
			{
				if(type.HasParticles)
				{
					GameObject particleObj=(GameObject)Instantiate(particleEffect, new Vector3(hitPos.X,hitPos.Y,hitPos.Z),transform.rotation);
					particleObj.BroadcastMessage("SelectBlock",lastBlock);
				}
			}
			if(settings.enableSound)
			{
				// Clips are indexed by dig sound kind from 0 to 9, so the array needs ten entries
				// for every mapped kind to play.
				if(digSounds.Length>0)
				{
					if(type.digSound==BlockType.DigSound.EarthDig)
						gameObject.audio.clip=digSounds[0];
					else if(type.digSound==BlockType.DigSound.StoneDig)
						gameObject.audio.clip=digSounds[1];
					else if(type.digSound==BlockType.DigSound.WoodDig)
						gameObject.audio.clip=digSounds[2];
					else if(type.digSound==BlockType.DigSound.GrassDig)
						gameObject.audio.clip=digSounds[3];
					else if(type.digSound==BlockType.DigSound.GlassDig)
						gameObject.audio.clip=digSounds[4];
					else if(type.digSound==BlockType.DigSound.Bush)
						gameObject.audio.clip=digSounds[5];
					else if(type.digSound==BlockType.DigSound.Fence)
						gameObject.audio.clip=digSounds[6];
					else if(type.digSound==BlockType.DigSound.SmallThings)
						gameObject.audio.clip=digSounds[7];
					else if(type.digSound==BlockType.DigSound.Crystals)
						gameObject.audio.clip=digSounds[8];
					else if(type.digSound==BlockType.DigSound.Safebox)
						gameObject.audio.clip=digSounds[9];
					if(type.digSound!=BlockType.DigSound.NoSound)
					{
						gameObject.audio.Play();
					}
				}
			}
				if(type.model==6){
					GameObject.FindWithTag("Player").SendMessage("StopClimbing",SendMessageOptions.DontRequireReceiver);
				}
				// Beds are also removed from the world's bed records, and safeboxes spill their
				// contents before the box itself drops as a single item.
				if(type.id==BlockTypes.Bed.id){
					world.removeBed(hitPos);
				}
				if(type.id==BlockTypes.Safebox.id)
				{
					DropLootFromSafe(hitPos);
				}
			DropLoot(hitPos,lastBlock.type.name,lastBlock.data,1);
		}
	}
	
	/// <summary>
	/// After this the selector stays hidden until HitBlocks picks a cell again, and UpdateSelection
	/// does not call BreakBlock while it is hidden.
	/// </summary>
	protected void UnbreakBlock()
	{
		SetBreakLevel(0);
		breaking=false;
		percentage=0f;
		renderer.enabled=false;

		selectorTimer=activateTime;
	}
	
	/// <summary>
	/// Walks the traced cells in order. The first cell whose centre lies beyond reach hides the
	/// selector and stops the walk; the squared distance is compared with reach squared, so 10
	/// gives 100. The first diggable cell becomes the selection. Hitting the same cell with the
	/// selector visible only repositions it and keeps progress, while a new cell resets progress
	/// and recomputes breakrate.
	/// </summary>
	protected void HitBlocks(Vector3 pos, Vector3 dir)
	{
		IWorld world=terrain.world;

		foreach (RayTracer.Hit hit in RayTracer.trace(pos, dir)) {
			
			double dx = hit.x+0.5 - pos.x;
			double dy = hit.y+0.5 - pos.y;
			double dz = hit.z+0.5 - pos.z;
			double l = dx * dx + dy * dy + dz * dz;
			
			if (l > reach * reach) {
				renderer.enabled = false;
				return;
			}
			
			if (world[hit.x, hit.y, hit.z].type.diggable) {
				if (selected.X == hit.x && selected.Y == hit.y && selected.Z == hit.z && renderer.enabled) {
					transform.position = new Vector3(hit.x + 0.5f , hit.y + 0.5f , hit.z + 0.5f );
					return;
				}else
				{
					breaking=false;
					SetBreakLevel(0);
					selected=new Vector3i (hit.x,hit.y, hit.z);
					transform.position = new Vector3(hit.x + 0.5f, hit.y + 0.5f, hit.z + 0.5f);
					renderer.enabled = true;
				}
				
				Block block=world[selected.X,selected.Y,selected.Z];
				
				// breakrate is seconds for a full break; for example strength 1.0 with IronDigger
				// gives 0.2 s, and with Hand gives 1.0 s.
				if (diggerPower == DiggerPower.Hand) {
					breakrate = block.type.strength;
				} else if (diggerPower == DiggerPower.WoodDigger) {
					breakrate = block.type.strength * 0.4f;
				} else if (diggerPower == DiggerPower.IronDigger) {
					breakrate = block.type.strength * 0.2f;
				} else if(diggerPower== DiggerPower.Weapon) {
					breakrate = block.type.strength * 0.75f;
				} else if(diggerPower== DiggerPower.Item) {
					breakrate = block.type.strength * 0.8f;
				} else if(diggerPower== DiggerPower.HandBlock) {
					breakrate = block.type.strength * 0.7f;
				}
				break;
			}	
		}
	}

	UICamera.MouseOrTouch touch;

	/// <summary>
	/// On press, stores the current touch unless one is still held. On release, only the stored
	/// touch or a stale one cancels digging, so lifting a second finger does not stop the first.
	/// </summary>
	void SelectBlockMobile(bool pressed)
	{
		if(pressed)
		{
			if(touch==null || touch.pressed==null)touch=UICamera.currentTouch;
		}else
		{
			if(touch==UICamera.currentTouch || touch==null || touch.pressed==null)
			{
				//no block has been selected
				UnbreakBlock();
				touch=null;
			}
		}
	}
	void ClickBlockPC(bool pressed)
	{
		SelectBlockMobile(pressed);
	}
	void Dragged()
	{
		// A drag whose delta has a squared length above 2 cancels only before digging has started;
		// once selectorTimer has been pinned at zero, drags no longer interrupt.
		if(touch==UICamera.currentTouch && touch.delta.sqrMagnitude>2.0f && selectorTimer!=0.0f)
		{
			//dragged to far way from camera
			//to preven satboffs

			selectorTimer=activateTime;

			//THIS IS A ONE TIME ACTIVATION BLOCKER
			UnbreakBlock();
		}
	}

	/// <summary>
	/// First releases a touch whose pressed object is gone. With a locked cursor and highlighting
	/// on, it highlights along the camera's forward ray every frame. A touch over the fall-through
	/// object or a door-layer object counts down selectorTimer. After that it aims from the touch
	/// point when the cursor is free, or along the camera's forward direction when it is locked,
	/// and breaks if a cell is selected.
	/// </summary>
	protected void UpdateSelection ()
	{
		if(touch!=null)
		{
			if(touch.pressed==null)
			{
				//pressed object has been destroyed
				//release the block
				UnbreakBlock();
				touch=null;
			}
		}

		//mark as selected
		if (UnityEngine.Screen.lockCursor && hilightSelected) {
			Vector3 pos=playerCamera.position;
			Vector3 dir=playerCamera.forward;

			HitBlocks (pos, dir);	
		}
		
		if(touch!=null)
		{
			if(touch.current==UICamera.fallThrough ||(touch.current!=null && touch.current.layer==DoorLayer))
			{
				selectorTimer-=Time.deltaTime;
				
				
				if(selectorTimer<=0.0f)
				{
					selectorTimer=0.0f;
					if (!UnityEngine.Screen.lockCursor) {
						Ray ray=camera.ScreenPointToRay(new Vector3(touch.pos.x,touch.pos.y,0f));
						HitBlocks (ray.origin, ray.direction);	
					}else
					{
						Vector3 pos=playerCamera.position;
						Vector3 dir=playerCamera.forward;
						
						HitBlocks (pos, dir);
					}
				
					if(renderer.enabled)BreakBlock();
				}
			}
		}
	}
	
	void Update ()
	{		
		UpdateSelection();		
	}

	/// <summary>
	/// Hides the inherited camera property; UpdateSelection uses this camera to turn the touch
	/// position into a ray.
	/// </summary>
	public new Camera camera;
}
