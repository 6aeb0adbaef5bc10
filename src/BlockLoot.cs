/*
 * Dropped-block loot: it holds a block and a stack count and shows the count on a label. When the
 * Player-tagged collider enters, it offers the stack to the inventory collector. Once the stack is
 * accepted, the loot flies toward the player each frame, then plays a sound if sound is enabled
 * and destroys itself.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;

public class BlockLoot : MonoBehaviour {
	public GameObject lootSoundSource;
	public Transform player;
	public float minDistance;
	public float speed;
	private Block lootBlock;
	public GameObject questEventsController;
	public string tagLoot;
	public int count = 1;
	public StatsCollector stats;
	private GameSettings settings;

	public UILabel countlabel;
	// Use this for initialization
	void Start () {
		settings = GameObject.FindGameObjectWithTag ("Settings").GetComponent<GameSettings> ();
		collector = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
		collider = gameObject.GetComponent<BoxCollider>();
		// The trigger volume becomes a cube whose side is stats.colliderSize on every axis.
		collider.size = new Vector3 (stats.colliderSize, stats.colliderSize, stats.colliderSize);
	}

	public void SelectBlock(Block block){
		this.lootBlock = block;
	}

	public void SetCount(int count){
		this.count = count;
		// A count of one or less shows no label, while a count of 3 shows "3".
		if (this.count <= 1) {
			countlabel.text = string.Empty;
		}
		if(this.count > 1){
			countlabel.text = string.Empty + this.count;
		}		

	}

	public void SelectBlock(Block block, int count){
		Debug.Log ("creating loot " + block.type.name  + " data" + block.data);
		Debug.Log ("this object is " + GetInstanceID ());
		this.lootBlock = block;
		this.count = count;
		if (this.count <= 1) {
			countlabel.text = string.Empty;
		}
		if(this.count > 1){
			countlabel.text = string.Empty + this.count;
		}		
	}

	private InventoryCollector collector;
	private BoxCollider collider;


	void OnTriggerEnter (Collider hit) {
		// flyToPlayer stops a second collection once the stack is taken, and if CollectBlock
		// returns false the loot stays where it is.
		if(hit.transform.tag == "Player" && !flyToPlayer && collector.CollectBlock(lootBlock, count)){
			flyToPlayer = true;
			
		}
	}

	// The loot's root answers its own DestroyLoot, sent once it reached the player.
	void DestroyLoot(){
		Destroy(gameObject);
	}

	bool flyToPlayer;
	// Update is called once per frame
	void Update () {
		if (flyToPlayer) {

			ItemMotor motor = gameObject.GetComponent<ItemMotor>();
			// This runs on every flying frame, so ItemMotor's own updates stay off while the item
			// is pulled in.
			motor.enabled = false;

			Transform loot = transform;
			Vector3 lengthVector = player.position - loot.position;
			float distanceSquared = lengthVector.sqrMagnitude;
			// minDistance is compared against the squared distance, so a minDistance of 4 ends the
			// flight within 2 units.
			if (distanceSquared < minDistance) {
				if(settings.enableSound){
					lootSoundSource.audio.Play ();
				}
				
				gameObject.SendMessageUpwards ("DestroyLoot");
			} else {
				loot.position += lengthVector.normalized * speed *Time.deltaTime;	
			}


		}

	}
}
