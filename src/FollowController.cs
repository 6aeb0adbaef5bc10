/*
 * Steers an enemy through three states, one step per frame from Update: patrolling with a drifting
 * heading, chasing the player, and fleeing. Each state measures the flat distance to the player
 * and the Health ratio, and may switch state and return without moving that frame. Only fleeing
 * broadcasts Scared as true.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(Health))]
public class FollowController : MonoBehaviour {
	private CharacterMotor motor;
	public Transform player;
	public enum EnemyState { Patrolling, Chasing, Scared }
	public EnemyState state;
	
	private Transform myTransform;
	
	private Health health;
	
	private int viewDistance = 10;
	public float ScaredThreshold = 0.33f;
	
	public float rotationSpeed = 20.0f;
	
	void Start () {
		motor = GetComponent<CharacterMotor>();
		myTransform = transform;
		BroadcastMessage("SetSpeed",1,SendMessageOptions.DontRequireReceiver);
		health = GetComponent<Health>();
	}
	
	/// <summary>
	/// Slerps toward the heading, then keeps only the yaw so the body stays upright; the motor
	/// still gets the full direction vector.
	/// </summary>
	void moveTowards(Vector3 direction) {
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		motor.inputMoveDirection = direction;
	}
	
	void Patrol() {	
		BroadcastMessage("Scared",false);			
		//switch to chase if player is in view
		var dir = player.position - myTransform.position;
		dir.y = 0;
		
		// The player counts as seen within 10 units when the dot with forward exceeds 0.2, about
		// 78 degrees either side. With 30 of 100 health the ratio 0.3 is below 0.33, so the state
		// becomes Scared.
		if (dir.sqrMagnitude < viewDistance*viewDistance && Vector3.Dot(dir.normalized, myTransform.forward) > 0.2f) {
			if(health.curHealth/health.maxHealth<ScaredThreshold)  state = EnemyState.Scared;  else  state = EnemyState.Chasing;
			return;
		}

		//otherwise meander
		Vector3 dirChange = new Vector3(Random.Range(-0.05f, 0.05f), 0.0f, Random.Range(-0.05f, 0.05f));
		// Adding the current move direction keeps the heading close to last frame's, so it drifts
		// by at most 0.05 per axis each frame.
		dirChange = dirChange + motor.inputMoveDirection; //smooth it out while still changing direction a bit
		if ( dirChange.sqrMagnitude > 1 ) {            
			dirChange.Normalize(); //prevent speed up on diagonal moves
		}
		moveTowards(dirChange);
	}

	void Chase() {
		BroadcastMessage("Scared",false);
		//move towards target position
		var dir = (player.position - myTransform.position);
		dir.y = 0;
		
		if (dir.sqrMagnitude > viewDistance*viewDistance) {
			state = EnemyState.Patrolling;
			return;
		}
		
		if(health.curHealth<health.maxHealth*ScaredThreshold){
			state = EnemyState.Scared;
			return;
		}
		
		moveTowards(dir.normalized);
	}
	
	void RunScared(){ 
		BroadcastMessage("Scared",true);
		//run other way fast
		var dir = (player.position - myTransform.position); 
		dir.y = 0;
		
		if (dir.sqrMagnitude > viewDistance*viewDistance) {
			state = EnemyState.Patrolling;
			return;
		}

		// Health exactly at the threshold stays in this state.
		if(health.curHealth>health.maxHealth*ScaredThreshold){
			state = EnemyState.Chasing;
			return;
		}
		
		Vector3 dirChange = new Vector3(Random.Range(-0.05f, 0.05f), 0.0f, Random.Range(-0.05f, 0.05f)); 
		dirChange = dirChange + motor.inputMoveDirection; //smooth it out while still changing direction a bit
		moveTowards( -(dir + dirChange).normalized);
	}
	
	void Update () {
		switch(state){
			case EnemyState.Patrolling:
				Patrol();
				break;
			case EnemyState.Chasing:
				Chase();
				break;
			case EnemyState.Scared:
				RunScared();
				break;
		}
	}
}
