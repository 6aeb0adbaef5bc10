/*
 * Tracks the player's health, breath and lava exposure, and drives the heart, breath-bubble and
 * damage-label UI. Damage enters through Attacked, which applies armor and can hand the hit to an
 * active shield, or through fall, drowning and lava paths; every change funnels into
 * AddjustCurrentHealth. That method clamps health, fires the death panel once and redraws the
 * hearts. Several looping coroutines run once per second for healing, liquid checks and
 * earthquakes. The shared hittable flag starts false and gates all health changes until the
 * Hittable coroutine sets it.
 */
using UnityEngine;
using System.Collections;

using Blocksters.Terrain.chunk;
using Blocksters.Terrain.collider;
public class PlayerHealth : MonoBehaviour {
    public InvEquipment equipment;
    /// <summary>
    /// Mirrors the terrain loader's static exploring flag. When it is set, the damage coroutines
    /// are never started and AddjustCurrentHealth ignores every change.
    /// </summary>
    private bool exploringMode {
        get {
            return TerrainLoader.Exploring;
        }
    }
    /// <summary>
    /// Each stat getter passes its stored base value through the equipped items' modifiers. Callers
    /// therefore always see the equipment-adjusted figure, while saves store only the underscored
    /// base.
    /// </summary>
    public float maxHealth {
        get {
            return equipment.ApplyStats (InvStat.Identifier.Health, _maxHealth);
        }
    }
    public float healthRecoverySpeed {
        get {
            return equipment.ApplyStats (InvStat.Identifier.HealthRecover, _healthRecoverySpeed);
        }
    }
    public float maxBreath {
        get {
            return equipment.ApplyStats (InvStat.Identifier.Breath, _maxBreath);
        }
    }
    public float armor {
        get {
            return equipment.ApplyStats (InvStat.Identifier.Armor, _armor);
        }
    }
    private float _armor;
    public bool vibrateWhenHit;
    public int earthQuakeMinFreaquency;
    public int earthQuakeMaxFreaquency;
    public UILabel warning; 
    public TerrainLoader worldLoader;
    public CameraEffect cameraEffect;
    public Transform Player;
    public GameObject[] hearts;
    public GameObject breathBarObj;
    public UIWidget[] breathBubblesBar;
    public GameObject bubblesEffect;
    public GameObject underLavaEffect;
    private bool underwater;
    private bool underlava;
    private bool underswamp;
    private bool breathOverDamageRunning;
    private bool lavaDamageRunning;
    /// <summary>
    /// Holds the last downward velocity that passed the fall threshold, so it is a negative number.
    /// </summary>
    public float maxFall = 0;
    public AudioClip[] damageSounds;
    public AudioClip[] dieSounds;
    public GameObject soundSource;
    public GameObject earthQuakeSoundSource;
    public GameObject[] shieldsTools;
    public GameObject hitLable;
    public GameObject healLable;
    public Transform hitLablePos;
    public CharacterMotor motor;
    public GameSettings settings;
    public GUIShaking guiShaking;
    public DayTimeManager dayTime;
    public PlayerMana mana;
    public float _maxHealth=100.0f;
    public float curHealth=100.0f;
    public float _maxBreath=30.0f;
    public float curBreath=30.0f;
    public float lavaDamage=30.0f;
    public float breathOverDamage=40.0f;
    public float _healthRecoverySpeed=0.2f;
    public float inLiquidOffsetY=0.5f;
    public float fallDamageSpeed=10.0f;
    public float fallDamage=1.0f;
    /// <summary>
    /// Latches once death has been signalled so the die panel and sound fire only once, until
    /// RespawnPlayer clears it.
    /// </summary>
    private bool ifDie=false;
    public bool hittable=true;

    void Start ()
    {
        // The player is immune until Hittable flips this flag after 10 seconds. In exploring mode
        // that coroutine is not started, so the player stays immune.
        hittable = false;
        if (!exploringMode)
        {
            StartCoroutine (Hittable ());
            StartCoroutine (Heal ());
            StartCoroutine (Drown ());
        }
        StartCoroutine (EarthQuake());
        // These keys match the ones PlayerStateSave writes. The coroutines above wait before their
        // first tick, so they see these loaded values.
        curHealth = PlayerPrefs.GetFloat ("Current Health", 100.0f);
        _maxHealth = PlayerPrefs.GetFloat ("Max Health", 100.0f);
        _maxBreath = PlayerPrefs.GetFloat ("Max Breath", 30f);
    }
    /// <summary>
    /// Damage arrives as a negative adj, and armor is added to soften it. Any hit weaker than 5 is
    /// raised to 5: -20 with armor 8 becomes -12, while -3 with no armor becomes -5. Each active
    /// shield tool gets the adjusted value via Protect. Health is only touched here directly when
    /// no shield is active.
    /// </summary>
    public void Attacked(float adj)
    {
        adj += armor;
        if (adj >= -5)
        {
            adj = -5;
        }
        bool hasShield = false;
        foreach (GameObject t in shieldsTools)
        {
            if(t.active)
            {
                t.SendMessage("Protect",adj, SendMessageOptions.DontRequireReceiver);
                hasShield = true;
            }
        }
        if(!hasShield)
        {
            GetAttacked(adj);
        }
    }
    public void GetAttacked(float adj)
    {
        AddjustCurrentHealth(adj);
        if(settings.enableSound && hittable)
        {
            // Random.Range with ints excludes the upper bound, so any index of damageSounds can be
            // picked.
            soundSource.audio.clip = damageSounds[Random.Range(0,damageSounds.Length)];
            soundSource.audio.Play();
        }
        // Receivers get the hit scaled by 0.01 as a float, e.g. -5 arrives as -0.05.
        BroadcastMessage("GetHit",adj*0.01f);
        if(!guiShaking.shake)
        {
            StartCoroutine(GUIShake());
        }
            
    }
    /// <summary>
    /// Falls only count when the motor's vertical speed on terrain impact is below -28. Slower
    /// landings never reach FallCheck.
    /// </summary>
    void OnTerrainColliderHit(TerrainColliderHit hit)
    {
        if (motor.movement.velocity.y < -28f)
        {
            maxFall = motor.movement.velocity.y;   
            FallCheck(maxFall);
        }
    }
    /// <summary>
    /// The thresholds are not exclusive, so a harder fall triggers every lower tier as well. With
    /// fallDamage 1, a fall of -37 applies -37 times 20, 10, 5, 2 and 1, which is -1406 in total. A
    /// fall of -30 applies only -30.
    /// </summary>
    public void FallCheck(float fall)
    {
        if (fall < -36f)
        {            
            AddjustCurrentHealth(fall * fallDamage*20);            
        }
        if (fall < -35f)
        {            
            AddjustCurrentHealth(fall * fallDamage * 10);
        }

        if (fall < -33f)
        {
            AddjustCurrentHealth(fall * fallDamage * 5);
        }
        if (fall < -31f)
        {
            AddjustCurrentHealth(fall * fallDamage *2);
        }
        if (fall < -28f)
        {
            AddjustCurrentHealth(fall * fallDamage);
        }

        if (settings.enableSound && hittable)
        {
            soundSource.audio.clip = damageSounds[Random.Range(0, damageSounds.Length)];
            soundSource.audio.Play();
        }
        if (!guiShaking.shake)
        {
            StartCoroutine(GUIShake());
        }
        if(settings.enableSound && hittable)
        {
            soundSource.audio.clip = damageSounds[Random.Range(0,damageSounds.Length)];
            soundSource.audio.Play();
        }

    }
    /// <summary>
    /// Loops forever. It waits a random number of seconds between the two frequency fields, starts
    /// a camera quake with random strength and duration, then pauses 2 seconds before checking it.
    /// </summary>
    public IEnumerator EarthQuake()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(earthQuakeMinFreaquency, earthQuakeMaxFreaquency));
            cameraEffect.DoEarthQuake(Random.Range(0.01f, 0.1f), Random.Range(0.01f, 0.1f), Random.Range(10, 40));
            yield return new WaitForSeconds(2);
            while (cameraEffect.isEarthQuakeActive)
            {
                StartCoroutine(Warning());
                yield return new WaitForSeconds(Random.Range(2, 6));
                if (motor.grounded)
                {
                    // This passes a positive 0 to 2. After Attacked adds armor and applies its
                    // floor, every quake hit on a grounded player deals exactly 5 before shields.
                    Attacked(Random.Range(0, 3));
                }
            }
        }
    }
    IEnumerator Warning()
    {
        warning.text = Language.Get("EarthQuake_Warning_label",this);
        yield return new WaitForSeconds(1);
        warning.text = string.Empty;
    }
    IEnumerator GUIShake()
    {
        guiShaking.enabled = true;
        guiShaking.shake = true;
        yield return new WaitForSeconds(1);
        guiShaking.shake = false;
        guiShaking.enabled = false;
    }
    /// <summary>
    /// Once per second, reads the block at the player's position raised by inLiquidOffsetY to
    /// decide whether the player is in water, swamp or lava.
    /// </summary>
    public IEnumerator Drown ()
    {
        float prevBreath = 0;
        while (true) {
            yield return new WaitForSeconds(1);
            
            Block block = worldLoader.world [Mathf.FloorToInt (Player.position.x), Mathf.FloorToInt (Player.position.y + inLiquidOffsetY), Mathf.FloorToInt (Player.position.z)];
            underwater = (block.type == BlockTypes.Water);
            underlava  = (block.type == BlockTypes.Lava);
            underswamp = (block.type == BlockTypes.Swamp);

            if (underwater || underswamp) {
                bubblesEffect.SetActiveRecursively(true);
                // Breath drains 1 per second submerged and refills 3 per second out of liquid. A
                // maxBreath of 30 therefore lasts 30 seconds and refills in 10.
                curBreath--;
                if(curBreath <= 0 && !breathOverDamageRunning)
                {
                    // Started once when breath reaches zero; StopCoroutine by name stops it once
                    // the player surfaces.
                    breathOverDamageRunning = true;
                    StartCoroutine("BreathOverDamage");                    
                }
            } else {
                // Stopping by name works only because the coroutine was started by its string
                // name.
                StopCoroutine("BreathOverDamage");
                breathOverDamageRunning = false;
                bubblesEffect.SetActiveRecursively(false);
                curBreath += 3;
                if(curBreath >= maxBreath)
                {
                    curBreath = maxBreath;
                }
            }

            if(underlava)
            {
                underLavaEffect.SetActiveRecursively(true);
                // Like breath damage, one LavaDamage coroutine runs while in lava; it stops by
                // name on leaving.
                if (!lavaDamageRunning)
                {
                    lavaDamageRunning = true;
                    StartCoroutine("LavaDamage");
                }
            }
            else
            {
                underLavaEffect.SetActiveRecursively(false);
                StopCoroutine("LavaDamage");
                lavaDamageRunning = false;
            }

            // The breath bar shows only while breath is below the equipment-adjusted maximum.
            if (curBreath < maxBreath && !breathBarObj.active) {
                breathBarObj.SetActiveRecursively (true);
            }
            if (curBreath >= maxBreath && breathBarObj.active) {
                breathBarObj.SetActiveRecursively (false);
            }
            // prevBreath skips redrawing when breath is unchanged. The index fills bubbles 0
            // through idx: 15 of 30 gives idx 5, so six bubbles show. breathBubblesBar must hold
            // at least 10 entries.
            if (prevBreath != curBreath) {
                int idx = (int)(curBreath * 10 / maxBreath);
                for (var i = 0; i < 10; i++) {
                    breathBubblesBar [i].enabled = (i <= idx);
                }
                prevBreath = curBreath;
            }
            // The quake sound plays only while the camera quake is active and its time value is
            // over 5. Otherwise any playing quake sound is stopped.
            if (cameraEffect.isEarthQuakeActive && cameraEffect.m_EarthQuakeTime > 5)
            {
                if (!earthQuakeSoundSource.audio.isPlaying)
                {
                    earthQuakeSoundSource.audio.Play();
                }
            }
            else if(earthQuakeSoundSource.audio.isPlaying)
            {
                earthQuakeSoundSource.audio.Stop();
            }
            
        }
    }
    /// <summary>
    /// Deals breathOverDamage every second until Drown stops it on surfacing. AddjustCurrentHealth
    /// still ignores the damage while the player is not hittable.
    /// </summary>
    public IEnumerator BreathOverDamage()
    {
        while (true) {
            yield return new WaitForSeconds(1);
            AddjustCurrentHealth(-breathOverDamage);
            if (settings.enableSound && hittable) {
                soundSource.audio.clip = damageSounds [Random.Range (0, damageSounds.Length)];
                soundSource.audio.Play ();
            }
        }
    }
    public IEnumerator LavaDamage()
    {
        while (true) {
            yield return new WaitForSeconds(1);
            AddjustCurrentHealth(-lavaDamage);
            if (settings.enableSound && hittable) {
                soundSource.audio.clip = damageSounds [Random.Range (0, damageSounds.Length)];
                soundSource.audio.Play ();
            }
        }
    }
    /// <summary>
    /// Regenerates healthRecoverySpeed per second while below the equipment-adjusted maximum. Any
    /// overshoot is clamped inside AddjustCurrentHealth.
    /// </summary>
    public IEnumerator Heal ()
    {
        while (true) {
            yield return new WaitForSeconds (1);
            if (curHealth < maxHealth) {
                AddjustCurrentHealth (healthRecoverySpeed);
            }
        }
    }
    public void AddjustCurrentHealth (float adj)
    {
        if (!hittable)
            return;
        if (exploringMode)
        {
            return;
        }
        // Health is clamped at zero before the death check, so a value below 1 means dead.
        curHealth += adj;
        if (curHealth < 0) {
            curHealth = 0;
        }
        // The floor of 1 keeps the heart index division from dividing by zero or a negative
        // maximum.
        float maxHp = maxHealth;
        if (maxHp < 1f) {
            maxHp = 1f;
        }
        if (curHealth < 1) {
            if(!ifDie)
            {
            Debug.Log("current Health "+curHealth);
            GameObject.FindWithTag("Settings").SendMessage("DiePanel");
            ifDie=true;
            hittable = false;
            if(settings.enableSound)
            {
            soundSource.audio.clip = dieSounds[Random.Range(0,dieSounds.Length)];
            soundSource.audio.Play();
            }
            }

        }
        if (curHealth >= maxHp) {
            curHealth = maxHp;
        }
        // Ten hearts map to tenths of the maximum: 45 of 100 gives idx 4, so hearts 0 to 4 show.
        // Full health gives idx 10, lighting all ten. hearts needs at least 10 entries.
        int idx = (int)(curHealth * 10 / maxHp);
        for (var i = 0; i < 10; i++) {
            hearts [i].SetActiveRecursively (i <= idx);
        }
        // A zero adj is used elsewhere just to redraw the hearts, and it spawns no floating label.
        // Heals show one decimal, such as +0.2, in green. Hits show whole numbers in red.
        if(hitLable != null && adj != 0)
        {
            if (adj > 0)
            {
                GameObject hitLableObj = (GameObject)Instantiate(healLable, hitLablePos.position, hitLablePos.rotation);
                hitLableObj.transform.parent = hitLablePos;
                hitLableObj.SendMessage("SetLable", "+"+adj.ToString("F1"), SendMessageOptions.DontRequireReceiver);
                hitLableObj.SendMessage("SetColor", Color.green, SendMessageOptions.DontRequireReceiver);
            }
            else if(adj < 0)
            {
                GameObject hitLableObj = (GameObject)Instantiate(hitLable, hitLablePos.position, hitLablePos.rotation);
                hitLableObj.transform.parent = hitLablePos;
                hitLableObj.SendMessage("SetLable", adj.ToString("F0"), SendMessageOptions.DontRequireReceiver);
                hitLableObj.SendMessage("SetColor", Color.red, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Invoked by message after death. It resets the death latch and refills health and breath.
    /// Because hittable is still false, the zero adjustment here returns early, and the hearts are
    /// redrawn when Hittable re-enables damage 10 seconds later.
    /// </summary>
    void RespawnPlayer()
    {
        Debug.Log("Respawning player");
        GameObject fade = GameObject.FindWithTag("Fade");
        FadeDie fadeDie = fade.GetComponent<FadeDie>();
        fadeDie.FadeBack(2);
        ifDie = false;
        SendMessage("Respawn");
        SendMessage("LostExp");
        curHealth = maxHealth;
        curBreath = maxBreath;
        AddjustCurrentHealth(0);
        GameObject.FindWithTag("Settings").SendMessage("GameMode");
        StartCoroutine(Hittable());
    }
    IEnumerator Hittable()
    {
        yield return new WaitForSeconds(10);
        hittable = true;
        AddjustCurrentHealth(0);
    }
    /// <summary>
    /// Raises the base maximum and refills to the new equipment-adjusted value.
    /// </summary>
    public void HealthLevelUp(int adj)
    {
        _maxHealth += adj;
        curHealth = maxHealth;
        AddjustCurrentHealth(0);
    }
    public void Sleep() 
    {
        StartCoroutine(HaveSleep());
    }

    /// <summary>
    /// Fades to black for 2 seconds, advances the day clock and refills health, breath and mana
    /// directly, then fades back after 2 more seconds.
    /// </summary>
    IEnumerator HaveSleep()
    {
        FadeDie.DoFade(Color.black, 2);
        yield return new WaitForSeconds(2);
        dayTime.Sleep(0.33f);
        curHealth = maxHealth;
        curBreath = maxBreath;
        mana.curMana = mana.maxMana;
        yield return new WaitForSeconds(2);
        GameObject fade = GameObject.FindWithTag("Fade");
        FadeDie fadeDie = fade.GetComponent<FadeDie>();
        fadeDie.FadeBack(2);
    }
}
