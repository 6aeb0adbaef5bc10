/*
 * A dropped item in the world that flies to the player and disappears once collected. Start looks
 * up the inventory, settings, sound source and player by tag. It also starts a timer that destroys
 * the object after timeBeforeDestroy seconds, whether or not the item was collected. GetCollected
 * adds the item to the inventory, and only on success does Update take over movement from
 * ItemMotor.
 */
using System.Collections;
using UnityEngine;

public class Loot : MonoBehaviour
{
    public string lootName;


    public int count = 1;
    private Transform player;
    private GameObject lootSoundSource;
    public float minDistance;
    public float speed;
    public float timeBeforeDestroy = 60;
    public BoxCollider collider;
    private GameSettings settings;
    private StatsCollector stats;

    public UILabel countLabel;
    private InventoryCollector inventory;

    void Start()
    {
        GameObject invObj = GameObject.FindGameObjectWithTag("Inventory");
        Debug.Log("Inventory object I got is  "+invObj);
        inventory = invObj.GetComponent<InventoryCollector>();
        StartCoroutine(Kill());
        stats = GameObject.FindWithTag("Settings").GetComponent<StatsCollector>();


        collider.size = new Vector3(stats.colliderSize, stats.colliderSize, stats.colliderSize);
        settings = GameObject.FindWithTag("Settings").GetComponent<GameSettings>();
        lootSoundSource = GameObject.FindWithTag("LootSounds");
        player = GameObject.FindWithTag("Player").GetComponent<Transform>();
    }

    private byte data;

    private void SetData(byte data)
    {
        this.data = data;
    }

    private void SetCount(int count)
    {
        this.count = count;
        // A single item shows no number.
        if (count <= 1)
        {
            countLabel.text = string.Empty;
        }
        else
        {
            countLabel.text = count.ToString();
        }
    }

    IEnumerator Kill()
    {
        yield return new WaitForSeconds(timeBeforeDestroy);
        Destroy(gameObject);
    }

    private bool flyToPlayer;

    public void GetCollected()
    {
        // The flag stops a second add while the loot is already flying. A failed Collect leaves it
        // false, so a later call can try again.
        if(flyToPlayer)
            return;
        if (inventory.Collect(lootName,data,count))
            flyToPlayer = true;
    }

    void Update()
    {
        if (flyToPlayer)
        {
            var motor = gameObject.GetComponent<ItemMotor>();
            motor.enabled = false;
            Transform myTransform = transform;
            Vector3 dir = player.position - myTransform.position;
            // minDistance is compared with the squared distance, so a value of 4 ends the flight
            // within 2 units.
            if (dir.sqrMagnitude < minDistance)
            {
                if(settings.enableSound)
                    lootSoundSource.audio.Play();
                Destroy(gameObject);
            }
            else
            {
                myTransform.position += (dir.normalized*speed*Time.deltaTime);
            }
        }
    }
}
