/*
 * Saves and restores the player's stats, movement, combat and control settings through
 * PlayerPrefs, and the day time through the world persistence store. Start defers loading to the
 * end of the first frame and begins an autosave loop. SaveCharacterData writes the keys that
 * LoadCharacterData, PlayerHealth.Start and PlayerMana.Start read back. It also tells inventories,
 * terrain and spawner to save. Each save or load flashes a status label for 3 seconds.
 */
using UnityEngine;
using System.Collections;

using Blocksters.Terrain.chunk;

public class PlayerStateSave : MonoBehaviour {
    Vector3 pos;
    public GameObject saving;
    public UILabel label;
    public SwordAttack[] swordAttacks;
    public MagicAttack[] magicAttacks;
    public Arrow arrow;
    public GameObject[] inventories;
    public Transform player;
    public Vector3 defPosition;
    public TouchLook[] touchLook;
    public bool autoSave = true;
    public TerrainLoader terrain;
    public BlockLoot loot;
    public Bow bow;
    public float saveEvery = 300;
    public StatsCollector stats;
    public DayTimeManager time;
    public GameSettings settings;
    public TerrainAwareSpawner playerSpawner;
    void Start () {
        StartCoroutine(Load());
        label.color = Color.red;
        StartCoroutine (AutoSave());
    }
    IEnumerator Load()
    {
        // Loading waits until the end of the first frame. The values it applies then overwrite
        // whatever other components set during their own Start that frame.
        yield return new WaitForEndOfFrame();
        LoadCharacterData();
    }
    IEnumerator AutoSave () {
        while (true) {
            // The interval is re-read from the saved key on every pass, defaulting to 300 seconds.
            // A change takes effect after the current wait ends.
            yield return new WaitForSeconds (PlayerPrefs.GetFloat("Save Every", 300));
            if (autoSave) {
                Debug.Log("Saving character data");
                SaveCharacterData();
            }
        }
    }
    IEnumerator LoadText () {
        label.text = Language.Get("Loading_label",this);
        saving.SetActiveRecursively (true);
        yield return new WaitForSeconds (3);
        saving.SetActiveRecursively (false);
    }
    
    IEnumerator SaveText () {
        label.text = Language.Get("Saving_label",this);
        saving.SetActiveRecursively (true);
        yield return new WaitForSeconds (3);
        saving.SetActiveRecursively (false);
    }
    public void SaveCharacterData () {
        GameObject player = GameObject.FindWithTag ("Player");
        Experience exp = player.GetComponent<Experience> ();
        PlayerHealth health = player.GetComponent<PlayerHealth> ();
        PlayerMana mana = player.GetComponent<PlayerMana> ();
        CharacterMotor motor = player.GetComponent<CharacterMotor> ();
        TouchControl input = player.GetComponent<TouchControl> ();
        // Level and experience are written here but read back by other components, not by
        // LoadCharacterData.
        PlayerPrefs.SetInt ("Current Level", exp.curLvl);
        PlayerPrefs.SetInt ("Current Experience", exp.curExp);
        PlayerPrefs.SetInt ("Max Experience", exp.maxExp);
        PlayerPrefs.SetInt ("Skill Points", exp.skillPoints);

        PlayerPrefs.SetFloat ("Current Health", health.curHealth);
        PlayerPrefs.SetFloat ("Max Health", health._maxHealth);
        PlayerPrefs.SetFloat ("Max Breath", health._maxBreath);

        // Mana is skipped in exploring mode, so the inflated exploring value never overwrites the
        // saved mana.
        if (!TerrainLoader.Exploring)
        {
            PlayerPrefs.SetFloat("Current Mana", mana.curMana);
            PlayerPrefs.SetFloat("Max Mana", mana._maxMana);
        }
        PlayerPrefs.SetFloat ("Flying Speed", motor.flying.flySpeed);

        // Keys are indexed by array position, such as Sword Damage 0. Reordering the arrays in the
        // scene would pair saved damage with a different attack.
        for (int i =0;i<swordAttacks.Length;i++)
            PlayerPrefs.SetFloat ("Sword Damage "+i, swordAttacks[i].damage);

        for (int i = 0; i < magicAttacks.Length; i++)
            PlayerPrefs.SetFloat("Magic Damage " + i, magicAttacks[i].damage);

        PlayerPrefs.SetFloat("Bow Damage", arrow.damage);
        PlayerPrefs.SetFloat("Loot Distance", stats._colliderSize);
        PlayerPrefs.SetFloat ("Bow Shoot Force", bow.force);

        PlayerPrefs.SetFloat ("Forward Speed", motor.movement.maxForwardSpeed);
        PlayerPrefs.SetFloat ("Backward Speed", motor.movement.maxBackwardsSpeed);
        PlayerPrefs.SetFloat ("Sideway Speed", motor.movement.maxSidewaysSpeed);
        // Booleans are stored as 1 or 0. Only the first TouchLook's state is saved, and on load it
        // is applied to all of them.
        PlayerPrefs.SetInt ("Drag To Look", (touchLook[0].enabled) ? 1 : 0);
        PlayerPrefs.SetInt ("Tilt Rotation", input.tiltRotation ? 1 : 0);
        PlayerPrefs.SetInt ("Joy Rotation", input.joyRotation ? 1 : 0);
        PlayerPrefs.SetFloat ("Tilt Calibrate X", input.tilt.calibrate.x);
        PlayerPrefs.SetFloat ("Tilt Calibrate Y", input.tilt.calibrate.y);
        PlayerPrefs.SetFloat ("Tilt Calibrate Z", input.tilt.calibrate.z);
        PlayerPrefs.SetInt ("Joy Move", input.joyMove ? 1 : 0);
        foreach (GameObject obj in inventories)
            obj.BroadcastMessage ("Save", SendMessageOptions.DontRequireReceiver);
        terrain.Save ();
        SaveTime ();
        playerSpawner.SaveLastPos();
        StartCoroutine (SaveText ());
        Debug.Log("Saved Succesfull");
    }
    public void LoadCharacterData () {
        LoadTime();
        GameObject player = GameObject.FindWithTag ("Player");
        CharacterMotor motor = player.GetComponent<CharacterMotor> ();

        motor.flying.flySpeed = PlayerPrefs.GetFloat ("Flying Speed", 5);
        for (int i =0;i<swordAttacks.Length;i++)
            swordAttacks[i].damage = PlayerPrefs.GetFloat ("Sword Damage "+i, swordAttacks[i].damage);
        for (int i = 0; i < magicAttacks.Length; i++)
            magicAttacks[i].damage = PlayerPrefs.GetFloat("Magic Damage " + i, magicAttacks[i].damage);

        arrow.damage = PlayerPrefs.GetFloat("Bow Damage", 5);
        stats._colliderSize = PlayerPrefs.GetFloat("Loot Distance", 4);
        bow.force = PlayerPrefs.GetFloat ("Bow Shoot Force", 20);
        motor.movement.maxForwardSpeed = PlayerPrefs.GetFloat ("Forward Speed", 6);
        motor.movement.maxBackwardsSpeed = PlayerPrefs.GetFloat ("Backward Speed", 4);
        motor.movement.maxSidewaysSpeed = PlayerPrefs.GetFloat ("Sideway Speed", 4);
        bool toLook = (PlayerPrefs.GetInt ("Drag To Look",1) == 1 ? true : false);
        foreach(TouchLook touch in touchLook)
        {
            touch.enabled = toLook;
        }
        TouchControl touchControl = player.GetComponent<TouchControl>();
        // These two keys have no explicit default, so they read 0 and come out false on a fresh
        // install. Drag To Look and Joy Move default to on.
        touchControl.tiltRotation = (PlayerPrefs.GetInt ("Tilt Rotation") == 1 ? true : false);
        touchControl.joyRotation = (PlayerPrefs.GetInt ("Joy Rotation")==1 ? true : false);
        touchControl.tilt.calibrate.x = PlayerPrefs.GetFloat ("Tilt Calibrate X", 0);
        touchControl.tilt.calibrate.y = PlayerPrefs.GetFloat ("Tilt Calibrate Y", 0);
        touchControl.tilt.calibrate.z = PlayerPrefs.GetFloat ("Tilt Calibrate Z", 0);
        bool toMove = (PlayerPrefs.GetInt ("Joy Move", 1) == 1 ? true : false);
        if (toMove)
        {
            settings.JoyMove();
        }
        else
        {
            settings.CrossMove();
        }
        StartCoroutine (LoadText ());
        
        
        Debug.Log("Load Succesfull");
    }
    public void DeleteCharacterData()
    {
        // Removes every PlayerPrefs key, including settings such as the autosave interval, not
        // just character data.
        PlayerPrefs.DeleteAll();
        
        Debug.Log("Deleted Succesfull");
    }
    public void LoadTime()
    {
        // The saved current time becomes the new day start. Any exception, such as a missing time
        // file, is swallowed and leaves dayStart unchanged.
        IWorldPersistence persistence = terrain.world.persistence;
        try
        {
            time.dayStart = persistence.LoadFloat("time.dat");
        }
        catch (System.Exception)
        {
        }
    }
    public void SaveTime()
    {
        IWorldPersistence persistence = terrain.world.persistence;
        persistence.Save("time.dat", time.time);
    }
}
