/*
 * Gives an equipped shield a chance to block a hit forwarded by PlayerHealth.Attacked. A block
 * plays an animation and sound and consumes the left-hand item. A miss passes the armor-adjusted
 * damage to GetAttacked. Enabling the component shows the shield tool and caches its animation.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
    public InventoryCollector inventoryCollector;
    public float random;
    public GameObject shieldTool;
    public PlayerHealth health;
    float percent;
    Animation animationObj;
    public string[] attackedAnimationName;
    public GameSettings settings;
    public AudioClip[] protectSounds;
    public GameObject soundSource;
    void Protect(float adj)
    {
        
        // The block chance is 2 divided by random: with random 10, rolls up to 2 block about 20%
        // of hits. Any random of 2 or less always blocks.
        percent = Random.Range(0f,random);
        if(percent <= 2)
        {
            UseShield();
        }
        else
        {
            health.GetAttacked(adj);
        }
    }
    void UseShield()
    {
        if(animationObj != null)
            animationObj.CrossFade(attackedAnimationName[Random.Range(0,attackedAnimationName.Length)], 0.1f);
        if (settings.enableSound && soundSource != null)
        {
            soundSource.audio.clip = protectSounds[Random.Range(0,protectSounds.Length)];
            soundSource.audio.Play();
        }
        inventoryCollector.ConsumeLeftHand();
    }
    void OnEnable()
    {
        if(shieldTool != null)
        {
            shieldTool.SetActiveRecursively(true);
            shieldTool.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
            // The Animation is cached only here, so UseShield skips the animation if the tool has
            // none.
            animationObj = shieldTool.GetComponentInChildren<Animation>();
        }
    }
    void OnDisable()
    {
        if(shieldTool != null)
        {
            shieldTool.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
        }
    }
}
