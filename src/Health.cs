using UnityEngine;
using System.Collections;

using Random = UnityEngine.Random;

/// <summary>
/// NPC health with per-second regeneration, floating heal and damage labels, coloured NGUI bar, and
/// loot and quest notification on destruction.
/// </summary>
public class Health : MonoBehaviour {
	
	[System.Serializable]
	public class LootDrop {
		public GameObject prefab;
		public int count = 1;
		public float probability = 1.0f;
	}
	/// <summary>
	/// Each entry is rolled independently, so several drops can come from one kill.
	/// </summary>
	public LootDrop[] loot = new LootDrop[0];
	
	public float curHealth; //current health inNPCS
	public float maxHealth;	//max health in NPCs
	public float healthRecoverySpeed;	//speed of hp regeneration
	public float scaredHealthRecoverySpeed;	//speed of hp regeneration when seems enemy is near
	public GameObject hitLable;						//3D object with the label of lost or adapted health points
	
	private GameObject objSpawn;						//spawn point for enemies by NPCSpawning script
	public int SpawnerID;								//ID for enemies by spawning
	
	public GameObject barObject;						//3D bar
	public UILabel HPLabel;	
	public UILabel NameLabel;							//name and hp labe
	
	private float healthBarLength;
	private bool scared;
	private bool killed;
	public bool hit = false;
	
	public Color goodHealthLvl = new Color(0.6f, 1.0f, 0.2f, 1.0f);		//colors for 3D bar and label
	public Color normalHealthLvl = new Color(0.6f, 1.0f, 0.2f, 1.0f);
	public Color lowHealthLvl = new Color(0.6f, 1.0f, 0.2f, 1.0f);
	
	private UIWidget widget;
	void Start () {
		// Health always starts full; any value set in the inspector for curHealth is overwritten.
		curHealth = maxHealth;
		objSpawn = GameObject.FindWithTag("Spawner");
		widget = barObject.GetComponent<UIWidget>();	//link widget for 3D bar
		widget.color = goodHealthLvl;					//green fro start
		StartCoroutine(Heal());							//activate coroutine
        UpdateBars();
	}
	
	public string GetName() {		//get name from label
		return NameLabel.text;
	}
	
	public IEnumerator Heal() {				//coroutine for regeneration
		// The coroutine ends once killed is set and is not restarted, so a killed NPC never
		// regenerates.
		while (!killed) {					//if NPC is alive continue
			yield return new WaitForSeconds(1);		//wait one sec
			if(!scared){				//NPC askare about player...
				if(curHealth<maxHealth){				//if health not twice ;)	
					HealMe(healthRecoverySpeed);				//so let's heal
				}
			} else if(scared && curHealth<maxHealth){	//scared NPC ;)
				HealMe(scaredHealthRecoverySpeed);		//healing speed up
			}
		}
	}
	
	public void HealMe(float adj) {			//healing but not on max valie ;)
		curHealth += adj;
    	hit = true;
    	if(hitLable!=null){				//if we has 3D lebel prefab
         		GameObject hitDamage =(GameObject) Instantiate(hitLable,
                     	new Vector3(transform.position.x + Random.Range(-0.5f,0.5f), transform.position.y, transform.position.z + Random.Range(-0.5f,0.5f)),
                     	transform.rotation);					//new gameobject by instantiating 3D label prefab
        		// Healing is shown with one decimal, e.g. "+2.5".
        		hitDamage.SendMessage("SetLable", "+"+adj.ToString("F1"), SendMessageOptions.DontRequireReceiver); //set hp bonus to it's child label component
         		hitDamage.SendMessage("SetColor", Color.green, SendMessageOptions.DontRequireReceiver);			//set color green
        		hitDamage.transform.parent = transform;				//3D label child of enemy		
        		hitDamage.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);	//it's strongly tiny
    	}        
    	// The label shows the requested amount even when the clamp below cuts the actual gain.
    	if(curHealth>=maxHealth)				//hping is over
        		curHealth=maxHealth;					//cur hp = max hp, no cheating!
        
    	UpdateBars();						//set latest bar and lable
	}
	
	public void AddjustCurrentHealth(float adj) {		//get damage if hit
    	curHealth += adj;	
    	hit = true;
    	if(hitLable!=null){					
         		GameObject hitDamage =(GameObject) Instantiate(hitLable,
                     	new Vector3(transform.position.x + Random.Range(-0.5f,0.5f), transform.position.y, transform.position.z + Random.Range(-0.5f,0.5f)),
                     	transform.rotation);						//the same in 3D but with adj
        		// Damage arrives negative and FloorToInt rounds down, so -2.5 shows as "-3".
        		hitDamage.SendMessage("SetLable", Mathf.FloorToInt(adj).ToString(), SendMessageOptions.DontRequireReceiver);
         		hitDamage.SendMessage("SetColor", Color.red, SendMessageOptions.DontRequireReceiver);			
        		hitDamage.transform.parent = transform;					
    	}
    	// A positive adjustment acts as healing and is capped the same way.
    	if(curHealth>=maxHealth)
        		curHealth=maxHealth;								
    	if (curHealth <= 0) 								//health at zero or below - NPC is killed
        		killed = true;
    	UpdateBars();											//3D bar and lable update
	}
	
	public void UpdateBars() {								//3D bar and lable update
	    healthBarLength = 400 * (curHealth / maxHealth);			//always full, e.g. 400*(100/100)
		// Bands: at or above 66% good, between 33% and 66% normal, at or below 33% low.
		if (curHealth >= maxHealth*0.66) {					//rules for color
			widget.color = goodHealthLvl;
			HPLabel.color = goodHealthLvl;
		} 
		if (curHealth > maxHealth*0.33 && curHealth < maxHealth*0.66) {
			widget.color = normalHealthLvl;
			HPLabel.color = normalHealthLvl;
		}
		if (curHealth <= maxHealth*0.33) {
			widget.color = lowHealthLvl;
			HPLabel.color = lowHealthLvl;
		}
		// Once health reaches zero the bar and label are hidden and are not re-enabled by later
		// updates here.
		if (healthBarLength > 0) {
			Vector3 localScale = barObject.transform.localScale;		//widget's scale is 400 - healthBarLength
			localScale.x = healthBarLength;
			barObject.transform.localScale = localScale;
			HPLabel.text = Mathf.FloorToInt(curHealth) + "/" + maxHealth;
		}		
		else {
			barObject.SetActiveRecursively(false);
			HPLabel.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void NotifyDeath() {							//notify to spawspoint when enemy die
		if(objSpawn != null)
			objSpawn.BroadcastMessage("killEnemy",SpawnerID);
	}
	
	void setName(int spawnerId){							//spawner ID tag
		SpawnerID = spawnerId;
	}
	
	void Scared(bool isTrue){							//status of NPC near player or not
		scared = isTrue;
	}
	
	void DropLoot() {		//if enemy die
		foreach (LootDrop drop in loot) {
			if (Random.value < drop.probability) {
				int count = Random.Range(1, drop.count + 1);
				var itemObj = (GameObject) Instantiate(drop.prefab, transform.position + Random.insideUnitSphere*0.3f, transform.rotation);
				itemObj.SendMessage("SetCount", count);
			}
		}
	}
	
	void OnDestroy() {								//when NPC maybe is desroyed
		// Only an NPC destroyed at zero health or below reports the kill and drops loot; other
		// removals do neither.
		if (curHealth <= 0) {
			// FindWithTag returns null when no object is tagged Quests; then no quest is told.
			var questsObj = GameObject.FindWithTag("Quests");
			if (questsObj != null)
				questsObj.BroadcastMessage("GetKilled", NameLabel.text);	//we need to look if player in same time has tis kind of quest
			DropLoot();											//and this kind of loot ;)
        }
	}
}
