/*
 * Drives a character from a Behave behaviour tree. Start parses the inspector string `tree` into
 * the TreeType enum of the library picked by libraryType and builds that tree with this component
 * as its handler. It then caches the motor, health, player, settings and terrain loader, and ticks
 * the tree in a coroutine every 1/Frequency seconds until the root stops returning Running. The
 * tree calls back into the Init, Tick and Reset task methods below. Actions steer by writing
 * motor.lookat and motor.inputMoveDirection, and decorators test distance, health and flight
 * state. The shared state is direction (carried from the random-direction inits to their ticks),
 * the counter and timer dictionaries keyed by node string parameters, and previoushealth between
 * hit checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

#pragma warning disable 168
#pragma warning disable 219

/// <summary>
/// Start fetches both components with GetComponent, and almost every task dereferences motor or
/// health, so they must be present.
/// </summary>
[RequireComponent(typeof(AICharacterMotor))]
[RequireComponent(typeof(Health))]
public class BehaviourController : BABehaviourLibrary_BehaviourImpl
{

	/// <summary>
	/// Each value maps to exactly one case in Start's switch, which decides which library's
	/// TreeType enum the `tree` string is parsed against.
	/// </summary>
	public enum LibraryType {Terrestrial, Aquatic, Epic, Wild, NPC, Prehistoric, Countryside, 
		WildAngry, Byrds, Fantasy};
	
	public int treeNumber;
	
	/// <summary>
	/// Hides the inherited Component.animation member; the animation actions call it without a null
	/// check, so it must be assigned.
	/// </summary>
	public new Animation animation;
	
	public GameObject dieEffect;
	/// <summary>
	/// Added to the world y of the spawn point in InitDieEffectAction.
	/// </summary>
	public float effectOffset;
	
	/// <summary>
	/// Compared squared in CanAttack, so 3 means a 9 square-unit limit.
	/// </summary>
	public float attackRange=3f;
	/// <summary>
	/// Minimum cosine between facing and the direction to the player; 0.3 allows a cone of roughly
	/// 72.5 degrees either side of forward.
	/// </summary>
	public float attackForwardCosine = 0.3f;
	public int experienceGain;
	
	public GameObject breathEffect;
	
	/// <summary>
	/// Makes TickWhileNotHitDecorator fail on any health drop instead of only on drops above the 5%
	/// tolerance.
	/// </summary>
	public bool instantHitAnimation;
	
	/// <summary>
	/// Sent negated to the player, so a positive value means damage.
	/// </summary>
	public float attackDamage;
	/// <summary>
	/// When false, the seek, look and evade tasks zero the vertical offset so the character only
	/// turns horizontally; InitFlyAction turns it on and InitStopFlyingAction turns it off.
	/// </summary>
	public bool seekUpDown;
	
	// Create a field to store a reference to the Behave Tree that will be set in the inspector.
    public string tree;
    /// <summary>
    /// Built in Start; AIUpdate ticks it and its Frequency sets the wait between ticks.
    /// </summary>
    private Tree m_Tree;
	
	AICharacterMotor motor;
	/// <summary>
	/// Public, but Start overwrites it with the object tagged "Player".
	/// </summary>
	public GameObject player;
	Health health;
	TerrainLoader terrainLoader;
	GameSettings settings;
	// Create any additional fields you need to store state or reference.
    private Dictionary<string, int> m_Counters = new Dictionary<string, int>();
    /// <summary>
    /// Both dictionaries are keyed by the node's string parameter, so nodes that use the same name
    /// share one counter or start time.
    /// </summary>
    private Dictionary<string, float> m_Timer = new Dictionary<string, float>();
    public LibraryType libraryType;
    /// <summary>
    /// Set by InitWalkRandomDirAction or InitFlyRandomDirAction. Its magnitude is the speed used by
    /// the matching tick, and the fly init blends into its previous value.
    /// </summary>
    Vector3 direction=Vector3.zero;
    
    /// <summary>
    /// Reads the static TerrainLoader.Exploring flag; while it is set, CanAttack always refuses.
    /// </summary>
    bool exploringMode{get{return TerrainLoader.Exploring;}}
    /// <summary>
    /// True only if every check passes in order: not exploring, within range, inside the forward
    /// cone, and no solid between the two positions. For example, with range 3, a player 2.5 units
    /// straight ahead gives 6.25 ≤ 9 and dot 1 ≥ 0.3, so the result rests on the raycast.
    /// </summary>
    public bool CanAttack() {
    	if (exploringMode)
    		return false;
    		
    	Vector3 dToP = player.transform.position - transform.position;
    	if (dToP.sqrMagnitude > attackRange*attackRange)
    		return false;
    	Vector3 forward = transform.forward;
    	// Both vectors are unit length, so the dot product is the cosine of the angle between
    	// facing and the player.
    	float dot = Vector3.Dot(dToP.normalized,forward);
    	if (dot < attackForwardCosine)
    		return false;
    		
    	// A solid hit between the player and this character blocks the attack.
    	if (terrainLoader.RayCastForSolid(player.transform.position,transform.position))
    		return false;
    	return true;
    }
    /// <summary>
    /// Starts at 0; TickWhileNotHitDecorator refreshes it on every call, so it holds the health
    /// seen on the previous check.
    /// </summary>
    float previoushealth;
    
	/// <summary>
	/// Runs as a coroutine so it can wait between tree ticks.
	/// </summary>
	IEnumerator Start()
	{
        // Load the tree from the Unity Resources folder with the name specified in the inspector.
        // This is used so that you can modify multiple instances of the BehaviourController
        // at the same time with out explicitly creating instances of the behaviour trees yourself.
        // If it is done this way it also means that trees can be swapped in and out at runtime.
        switch(libraryType){
        // Each case parses the same `tree` string against a different library's enum. Enum.Parse
        // is case-sensitive and throws ArgumentException when the name is not defined there.
        case LibraryType.Terrestrial:
        	BLBehaviourLibrary.TreeType tType= (BLBehaviourLibrary.TreeType) Enum.Parse(typeof(BLBehaviourLibrary.TreeType), tree);
        	m_Tree = BLBehaviourLibrary.InstantiateTree(tType, this);
    		break;
    		
    	case LibraryType.Aquatic:
    		BLBehaviourLibraryWater.TreeType wType= (BLBehaviourLibraryWater.TreeType) Enum.Parse(typeof(BLBehaviourLibraryWater.TreeType), tree);
        	m_Tree = BLBehaviourLibraryWater.InstantiateTree(wType, this);
    		break;
    	case LibraryType.Epic:
    		BLBehaviourLibraryEpic.TreeType eType= (BLBehaviourLibraryEpic.TreeType) Enum.Parse(typeof(BLBehaviourLibraryEpic.TreeType), tree);
        	m_Tree = BLBehaviourLibraryEpic.InstantiateTree(eType, this);
        	break;
        case LibraryType.Wild:
    		BLBehaviourLibraryWild.TreeType wilType= (BLBehaviourLibraryWild.TreeType) Enum.Parse(typeof(BLBehaviourLibraryWild.TreeType), tree);
        	m_Tree = BLBehaviourLibraryWild.InstantiateTree(wilType, this);
        	break;
        case LibraryType.NPC:
    		BLBehaviourLibraryNPC.TreeType npcType= (BLBehaviourLibraryNPC.TreeType) Enum.Parse(typeof(BLBehaviourLibraryNPC.TreeType), tree);
        	m_Tree = BLBehaviourLibraryNPC.InstantiateTree(npcType, this);
        	break;
        case LibraryType.Prehistoric:
    		BLBehaviourLibraryPrehistoric.TreeType preType= (BLBehaviourLibraryPrehistoric.TreeType) Enum.Parse(typeof(BLBehaviourLibraryPrehistoric.TreeType), tree);
        	m_Tree = BLBehaviourLibraryPrehistoric.InstantiateTree(preType, this);
        	break;
        case LibraryType.Countryside:
    		BLBehaviourLibraryCountryside.TreeType couType= (BLBehaviourLibraryCountryside.TreeType) Enum.Parse(typeof(BLBehaviourLibraryCountryside.TreeType), tree);
        	m_Tree = BLBehaviourLibraryCountryside.InstantiateTree(couType, this);
        	break;
        case LibraryType.WildAngry:
    		BLBehaviourLibraryWildAngry.TreeType waType= (BLBehaviourLibraryWildAngry.TreeType) Enum.Parse(typeof(BLBehaviourLibraryWildAngry.TreeType), tree);
        	m_Tree = BLBehaviourLibraryWildAngry.InstantiateTree(waType, this);
        	break;
        case LibraryType.Byrds:
    		BLBehaviourLibraryByrds.TreeType byType= (BLBehaviourLibraryByrds.TreeType) Enum.Parse(typeof(BLBehaviourLibraryByrds.TreeType), tree);
        	m_Tree = BLBehaviourLibraryByrds.InstantiateTree(byType, this);
        	break;
        case LibraryType.Fantasy:
    		BLBehaviourLibraryFantasy.TreeType fType= (BLBehaviourLibraryFantasy.TreeType) Enum.Parse(typeof(BLBehaviourLibraryFantasy.TreeType), tree);
        	m_Tree = BLBehaviourLibraryFantasy.InstantiateTree(fType, this);
        	break;
        }
        // Get a reference to the CharacterMotor.
		motor = GetComponent<AICharacterMotor>();
        // Get a reference to Health.
        health = GetComponent<Health>();
        
        // This check only logs; execution carries on to the tick loop.
        if(m_Tree.Frequency==0){
        	Debug.LogError("Behaviour Tree "+tree+" Frequency is set to 0");
        }
        
        // The Settings and Terrain lookups are dereferenced at once, so those tagged objects must
        // exist when Start runs.
        player=GameObject.FindGameObjectWithTag("Player");
       	settings=GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
        
        terrainLoader = GameObject.FindGameObjectWithTag("Terrain").GetComponent<TerrainLoader>();
        // Tick the tree with the AI Update until we want to stop
		for (;;) {

			// Ends the coroutine once the root returns Success or Failure, so the tree runs only
			// one pass to completion.
			if (!AIUpdate())
			{
				break; // we can break out of the coroutine by simply yielding nothing..we could also return a value
			}
			
			// Meter intervals are used so that the tick rate can be modified on the tree frequency.
			// The Frequency value does no change from 0 to 1 evenly. That is to say the Frequency
			// value is not linear when used to set tick rate.
			if (!Application.isPlaying) {

				break;
			} else {
				// The tick interval is the reciprocal of the tree's Frequency, read on every
				// iteration.
				yield return new WaitForSeconds(1/m_Tree.Frequency);
			}
			
		}
	}
	
	/// <summary>
	/// True only while the root reports Running.
	/// </summary>
	bool AIUpdate() {
    	return m_Tree.Tick() == BehaveResult.Running;
    }
    
    #region Tasks
	/// <summary>
	/// Cross-fades to the clip named by the node's string parameter and returns Running, so the
	/// node stays active for later ticks.
	/// </summary>
	public override BehaveResult InitStartAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// This method should be called during the animation action on first tick. Mostly should be used
        // to update the state and re-enter or play the animation.
        
        animation.CrossFade(stringParameter);
		        
        return BehaveResult.Running;
    }
    /// <summary>
    /// Keeps the node running until the named clip stops playing, then succeeds.
    /// </summary>
    public BehaveResult TickWaitAnimationAction(Tree sender, string animationName, float floatParameter, IAgent agent, object data)
    {
    	// This method should return running while the animation is still active.
    	if (animation.IsPlaying(animationName))
    		return BehaveResult.Running;
    	else
        	return BehaveResult.Success;
    }
    /// <summary>
    /// Picks a random horizontal heading and stores it scaled to a speed. For example,
    /// maxForwardSpeed 6 and maxspeed 0.5 give a magnitude of 3.
    /// </summary>
    public override BehaveResult InitWalkRandomDirAction(Tree sender, string stringParameter, float  maxspeed, IAgent agent, object data)
    {
    	Vector2 insidedir = UnityEngine.Random.insideUnitCircle;
    	insidedir.Normalize();
    	direction = new Vector3(insidedir.x,0,insidedir.y);
    	direction.Normalize();
    	//if direction is not null
    	if (direction.sqrMagnitude>0.0001){
    		direction = direction * motor.movement.maxForwardSpeed * maxspeed;
    		motor.lookat=Quaternion.LookRotation(direction);
    	}
    	
    	return BehaveResult.Running;
    }
    public override BehaveResult TickWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Moves along the current facing rather than along direction; direction supplies only the
    	// speed, and the heading comes from the motor turning toward lookat.
    	Vector3 moveDir = transform.forward * direction.magnitude;
    	motor.inputMoveDirection = moveDir;
    	return BehaveResult.Running;
    }
    
    public BehaveResult InitFlyRandomDirAction(Tree sender, string stringParameter, float maxspeed, IAgent agent, object data)
    {
    	// Adds a random unit vector scaled by 1.5 to the previous direction, so the new heading
    	// leans toward the old one; the old value is still speed-scaled, which changes how strong
    	// that lean is.
    	direction += UnityEngine.Random.onUnitSphere*1.5f;
    	direction.Normalize();
    	
    	// Caps the upward component at 0.5 before renormalizing, which flattens steep climbs.
    	if (direction.y>0.5f){
    		direction.y=0.5f;
    		direction.Normalize();
    	}
    	// On the ground or in water the vertical part is made non-negative, so the character never
    	// picks a downward heading there.
    	if (motor.grounded || motor.swimming.swimming){
    		direction.y=Mathf.Abs(direction.y);
    	}
    	
    	direction = direction * motor.movement.maxForwardSpeed * maxspeed;
    	motor.lookat=Quaternion.LookRotation(direction);
    	return BehaveResult.Running;
    }
    public BehaveResult TickFlyRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	Vector3 moveDir = transform.forward * direction.magnitude;
    	
    	motor.inputMoveDirection = moveDir;
    	return BehaveResult.Running;
    }
    
    
    public override BehaveResult InitStopAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Clears the movement input so the motor stops; it does not touch lookat.
    	motor.inputMoveDirection = new Vector3(0,0,0);
        return BehaveResult.Success;
    }

    /// <summary>
    /// The generic Tick succeeds at once, and Reset has nothing to clear.
    /// </summary>
    public override BehaveResult Tick(Tree sender, bool init)
    {
        return BehaveResult.Success;
    }

    public override void Reset(Tree sender)
    {
    }

    /// <summary>
    /// Picks one of the given ids uniformly at random. An empty array makes Random.Range(0, 0)
    /// return 0, and ids[0] then throws.
    /// </summary>
    public override int SelectTopPriority(Tree sender, params int[] ids)
    {
        // The default behaviour must implement the Select Top Priority method even if
        // it is left unimplemented.
        int selected = UnityEngine.Random.Range(0, ids.Length);
        return ids[selected];
    }
    
    /// <summary>
    /// Each init adds one to the named counter and fails once the count passes max. With max 3,
    /// inits 1 to 3 run and the fourth fails. ResetRepeaterDecorator sets the count back to 0.
    /// </summary>
    public BehaveResult InitRepeaterDecorator(Tree sender, string counter, float max, IAgent agent, object data)
    {
        if(!m_Counters.ContainsKey(counter))
        {
            m_Counters[counter] = 0;
        }
		
		if (++m_Counters[counter] > max)
		{
			return BehaveResult.Failure;
		}

        return BehaveResult.Running;
    }
    
    public BehaveResult TickRepeaterDecorator(Tree sender)
    {
        // Always running; the repeat ends only when its init fails.
        return BehaveResult.Running;
    }
    
    public void ResetRepeaterDecorator(Tree sender, string counter, float max, IAgent agent, object data)
    {
        m_Counters[counter] = 0;
    }
    
    /// <summary>
    /// Records the start time under the timer name; TickWaitAction reads it back, and a tick on a
    /// name that was never initialised throws KeyNotFoundException.
    /// </summary>
    public override BehaveResult InitWaitAction(Tree sender, string timer, float totalTime, IAgent agent, object data)
    {
        m_Timer[timer]=Time.time;
        return BehaveResult.Running;
    }

    public override BehaveResult TickWaitAction(Tree sender, string timer, float totalTime, IAgent agent, object data)
    {
        // Succeeds once totalTime seconds have passed since InitWaitAction.
        if (Time.time - m_Timer[timer] < totalTime)
        {
            return BehaveResult.Running;
        }
        return BehaveResult.Success;
    }
    
    public override BehaveResult InitDurationDecorator(Tree sender, string timer, float floatParameter, IAgent agent, object data)
    {
        m_Timer[timer] = Time.time;
        return BehaveResult.Running;
    }

    /// <summary>
    /// Same timing as the wait action, but it fails when the time runs out, which ends the
    /// decorated subtree.
    /// </summary>
    public override BehaveResult TickDurationDecorator(Tree sender, string timer, float totalTime, IAgent agent, object data)
    {
        if (Time.time - m_Timer[timer] < totalTime)
        {
            return BehaveResult.Running;
        }
        return BehaveResult.Failure;
    }

    public override BehaveResult InitRandomRotateAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Random yaw only; the y component is 0, so the character never tilts.
    	Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f,1f),0f,UnityEngine.Random.Range(-1f,1f));
    	motor.lookat = Quaternion.LookRotation(dir);
    	
    	return BehaveResult.Running;
    }
    
    /// <summary>
    /// Turns toward the player and pushes forward at full speed each tick, succeeding as soon as
    /// CanAttack passes so the tree can move on to the attack.
    /// </summary>
    public override BehaveResult TickSeekPlayerAction(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
    	Vector3 dToP = player.transform.position - transform.position;
    	if (!seekUpDown)
    		dToP.y = 0;
    	motor.lookat = Quaternion.LookRotation(dToP);
    	motor.inputMoveDirection = transform.forward*motor.movement.maxForwardSpeed;
    	if (CanAttack())
    		return BehaveResult.Success;
    	else
    		return BehaveResult.Running;
    }
    /// <summary>
    /// Only turns toward the player and never finishes by itself.
    /// </summary>
    public BehaveResult TickLookAtPlayerAction(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
    	Vector3 dToP = player.transform.position - transform.position;
    	if (!seekUpDown)
    		dToP.y = 0;
    	motor.lookat = Quaternion.LookRotation(dToP);
    	return BehaveResult.Running;
    }
    
    /// <summary>
    /// Runs while the player is at least `distance` away. With distance 10 and a player 8 units
    /// off, 64 &lt; 100 and it fails.
    /// </summary>
    public override BehaveResult TickWhilePlayerNotInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
    	if (player == null)
    		return BehaveResult.Failure;
    	float sqrmagnitude = (player.transform.position-transform.position).sqrMagnitude;
    	if (sqrmagnitude < distance*distance)
    		return BehaveResult.Failure;
    	else
        return BehaveResult.Running;
    }
    
    public override BehaveResult TickWhileAliveDecorator(Tree sender, string stringParameter, float  floatParameter, IAgent agent, object data)
    {
    	// Fails once health reaches zero or below.
    	if (health.curHealth>0)
    		return BehaveResult.Running;
    	else
    		return BehaveResult.Failure;
    }
    
    /// <summary>
    /// The exact opposite test; a player exactly at `distance` counts as out of range here and as
    /// not in range for the decorator above.
    /// </summary>
    public override BehaveResult TickWhilePlayerInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
    	if (player == null)
    		return BehaveResult.Failure;
    	float sqrmagnitude = (player.transform.position-transform.position).sqrMagnitude;
    	if (sqrmagnitude >= distance*distance)
    		return BehaveResult.Failure;
    	else
    		return BehaveResult.Running;
    }
    
    /// <summary>
    /// One-shot form of the in-range check: it succeeds instead of running.
    /// </summary>
    public BehaveResult TickIfPlayerInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
    	if (player == null)
    		return BehaveResult.Failure;
    	float sqrmagnitude = (player.transform.position-transform.position).sqrMagnitude;
    	if (sqrmagnitude >= distance*distance)
    		return BehaveResult.Failure;
    	else
    		return BehaveResult.Success;
    }
    
    /// <summary>
    /// percent is a fraction of max health. With maxHealth 100 and percent 0.3, it runs while
    /// curHealth is at least 30.
    /// </summary>
    public override BehaveResult TickWhileHealthDecorator(Tree sender, string stringParameter, float percent, IAgent agent, object data)
    {
    	if (health.curHealth >= (health.maxHealth*percent)){
    		return BehaveResult.Running;
    	} else {
    		return BehaveResult.Failure;
    	}
    }
    /// <summary>
    /// Runs only below the same threshold, so exactly one of the two health decorators runs at any
    /// moment.
    /// </summary>
    public override BehaveResult TickWhileNotHealthDecorator(Tree sender, string stringParameter, float percent, IAgent agent, object data)
    {
    	if (health.curHealth < (health.maxHealth*percent)){
    		return BehaveResult.Running;
    	} else {
    		return BehaveResult.Failure;
    	}
    } 
    
    public override BehaveResult TickEvadePlayerAction(Tree sender, string stringParameter, float  floatParameter, IAgent agent, object data)
    {
    	// Vector from the player to this character, so facing along it moves away.
    	Vector3 awayFromPlayer = -player.transform.position + transform.position;
    	if (!seekUpDown)
    		awayFromPlayer.y = 0;
    	motor.lookat = Quaternion.LookRotation(awayFromPlayer);
    	motor.inputMoveDirection = transform.forward*motor.movement.maxForwardSpeed;
    	return BehaveResult.Running;
    }
    
    /// <summary>
    /// Applies damage with no range check of its own; TickSeekPlayerAction's CanAttack gate decides
    /// when the tree reaches it.
    /// </summary>
    public override BehaveResult InitAttackAction(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	player.SendMessage("Attacked",-attackDamage);
    	return BehaveResult.Success;
    }
    
    public override BehaveResult InitDestroyAction(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	// Unity destroys the object at the end of the frame, so the node still reports Success.
    	Destroy(gameObject);
    	
    	return BehaveResult.Success;
    }
    
    public override BehaveResult InitNotifyDeathAction(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	health.NotifyDeath();
    	return BehaveResult.Success;
    }
    
    public override BehaveResult InitAdjustExperienceAction(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	// Passes experienceGain to a receiver on the player named AddjustCurrentExperience.
    	player.SendMessage("AddjustCurrentExperience",experienceGain);
    	return BehaveResult.Success;
    }
    
    public override BehaveResult InitDieEffectAction(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	// Skipped entirely when effects are disabled in settings, though the node still succeeds.
    	if (settings.enableEffects){
    		Instantiate(dieEffect,new Vector3(transform.position.x,transform.position.y+effectOffset,transform.position.z),transform.rotation);
    	}
    	return BehaveResult.Success;
    }
    
    public override BehaveResult TickWhileNotHitDecorator(Tree sender, string stringParameter, float  floatParameter, IAgent agent, object data)
    {
    	// Compares current health with the last check. Without instantHitAnimation, a drop of up
    	// to 5% of current health is tolerated: from 100, health 96 passes (96 ≥ 95.2) but 90
    	// fails (90 < 95.5). With it, any drop fails. previoushealth is updated on both paths, so
    	// each drop fails only one check.
    	if ((health.curHealth >=previoushealth - health.curHealth*0.05f && !instantHitAnimation) || (health.curHealth >=previoushealth && instantHitAnimation)){
    		previoushealth = health.curHealth;
    		return BehaveResult.Running;
    	} else {
    		previoushealth = health.curHealth;
    		return BehaveResult.Failure;
    	}
    }
    
    public BehaveResult TickIfFlyingDecorator(Tree sender, string stringParameter,  float  floatParameter, IAgent agent, object data)
    {
    	if (motor.flying.flying){
    		return BehaveResult.Success;
    	} else {
    		return BehaveResult.Failure;
    	}
    }
    public BehaveResult TickIfNotFlyingDecorator(Tree sender, string stringParameter, float  floatParameter, IAgent agent, object data)
    {
    	if (motor.flying.flying){
    		return BehaveResult.Failure;
    	} else {
    		return BehaveResult.Success;
    	}
    }
    public BehaveResult TickIfPlayerHighDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Succeeds only when the player is more than 5 units above this character.
    	if (player.transform.position.y>transform.position.y+5f){
    		return BehaveResult.Success;
    	} else {
    		return BehaveResult.Failure;
    	}
    }
    
    public BehaveResult TickIfRandomDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// floatParameter is the success chance; 0.25 succeeds about one tick in four.
    	if (UnityEngine.Random.value<floatParameter){
    		return BehaveResult.Success;
    	} else {
    		return BehaveResult.Failure;
    	}
    }
    
    public BehaveResult TickIfGroundedDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Swimming counts as grounded here, as in InitFlyRandomDirAction.
    	if (motor.grounded || motor.swimming.swimming){
    		return BehaveResult.Success;
    	} else {
    		return BehaveResult.Failure;
    	}
    }
    
    
    
    public override BehaveResult InitSendMessageAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Calls the method named by the string parameter on this object and its children.
    	BroadcastMessage(stringParameter);
    	return BehaveResult.Success;
    }
    
    public BehaveResult InitFlyAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	// Flying also enables vertical seeking so the seek tasks can climb toward the player.
    	motor.flying.flying=true;
    	seekUpDown=true;
    	return BehaveResult.Success;
    }
    
    public BehaveResult InitEnableBreathAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	if (settings.enableEffects){
    		// The string parameter must parse as a boolean ("true" or "false" in any case), or
    		// Boolean.Parse throws FormatException.
    		breathEffect.SetActiveRecursively(Boolean.Parse(stringParameter));
    	}
    	return BehaveResult.Success;
    }
    
    public BehaveResult InitStopFlyingAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
    	motor.flying.flying=false;
    	seekUpDown=false;
    	// Flattens the stored heading before facing it, so the character levels out.
    	direction.y=0;
    	motor.lookat=Quaternion.LookRotation(direction);	
    	return BehaveResult.Success;
    }
	#endregion
}
