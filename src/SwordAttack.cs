/*
 * Melee attack driven from Update: while Fire1 is held and the cooldown has run out, it casts a
 * ray from the cursor or the screen centre. It skips hits blocked by solid terrain and damages
 * objects tagged Enemy, or tagged NPC when attackNPC is set. A hit spawns an optional effect,
 * consumes an item through InventoryCollector, restarts the cooldown, triggers the hand tool's
 * attack animation and plays a random sound. Enabling or disabling the component tells the hand
 * tool by message.
 */
using UnityEngine;

public class SwordAttack : MonoBehaviour
{
    #region variables
    public InventoryCollector InventoryCollector;
    public float damage;
    public int attackDistance;
    public float attackTimer;
    public float coolDown;
    private GameObject barObject;
    public GameObject attackEffect;
    public float effectOffset;
    public GameObject handTool;
    public AudioClip[] attackSounds;
    public GameObject soundSource;
    public MouseLook mouse;
    public GameSettings settings;
    public GarroTecSliderBool slider;
    private Transform target;
    private Ray ray;
    public TerrainLoader terrainLoader;
    public bool attackNPC = true;
    #endregion

    /// <summary>
    /// Returns true when the finger has no tracked touch, or when it pressed something other than
    /// the fall-through object. Either way the touch belongs to a UI widget and must not attack.
    /// </summary>
    public bool IsTouchForGui(int fingerId)
    {
        UICamera.MouseOrTouch touch = UICamera.TryGetTouch(fingerId);
        if (touch == null)
            return true;
        if (touch.pressed != UICamera.fallThrough)
            return true;
        return false;
    }

    void OnEnable()
    {
        // Shows the hand tool with all its children and tells it to enable; DontRequireReceiver
        // means no error is raised if nothing handles the message.
        handTool.SetActiveRecursively(true);
        handTool.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
    }

    void OnDisable()
    {
        // The null check covers teardown, when the hand tool may already be destroyed.
        if (this.handTool != null)
            this.handTool.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
    }

    protected void ConsumeItem()
    {
        this.InventoryCollector.Consume();
    }

    void Update()
    {
        // Counts the cooldown down and clamps it at zero, because the attack check needs
        // attackTimer to equal exactly 0. A frame that overshoots to -0.01 would otherwise never
        // allow another attack.
        if (attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
        }
        if (attackTimer < 0)
        {
            attackTimer = 0;
        }
        RaycastHit hit;


        // A single touch on a UI widget skips the whole frame's attack handling.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (this.IsTouchForGui(touch.fingerId)) return;
        }

        // Attacker
        if (Input.GetButton("Fire1") && attackTimer == 0)
        {
		
			//Check if not play on pc, and mouse mode not enable
            if (!mouse.enabled || slider.sliderOpen)
            {
                // Uses the cursor position when mouse look is off or the slider is open; otherwise
                // it aims straight out from the camera centre.
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {

                ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
            }
			
            // Bit mask of layers 20 and 26, inverted so the ray hits every layer except those two.
            int ignoreLayer = (1 << 20) | (1 << 26);
            ignoreLayer = ~ignoreLayer;

            if (Physics.Raycast(ray, out hit, attackDistance, ignoreLayer))
            {
                GameObject hitGameObject = hit.collider.gameObject;
                // The attack lands only when RayCastForSolid returns false for the stretch between
                // the ray origin and the hit point.
                bool check = terrainLoader.RayCastForSolid(ray.origin, hit.point);
                if (!check)
                {
                    if (hitGameObject.CompareTag("Enemy") || (hitGameObject.CompareTag("NPC") && attackNPC))
                    {
                        target = hit.collider.transform;

                        if (settings.enableEffects)
                        {
                            Instantiate(attackEffect, new Vector3(target.position.x, target.position.y + effectOffset, target.position.z), target.rotation);
                        }
                        // Expects the target to carry a Health component; damage is applied as a
                        // negative adjustment.
                        Health health = (Health)target.GetComponent("Health");
                        health.AddjustCurrentHealth(-damage);
						ConsumeItem();
                        attackTimer = coolDown;

                        handTool.BroadcastMessage("AttackAnim", SendMessageOptions.DontRequireReceiver);

                        if (settings.enableSound)
                        {
                            // Random.Range with int bounds excludes the upper bound, so any index
                            // of attackSounds can be picked and none past the end.
                            soundSource.audio.clip = attackSounds[Random.Range(0, attackSounds.Length)];
                            soundSource.audio.Play();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds adj to damage; a negative value lowers it.
    /// </summary>
    public void AddjustDamage(float adj)
    {
        damage += adj;
    }

}
