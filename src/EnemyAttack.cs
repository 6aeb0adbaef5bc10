/*
 * Counts attackTimer down every frame and clamps it at zero. While it is zero, it tries to attack
 * the target: within 4 units and in front (positive dot), it damages the target's PlayerHealth,
 * broadcasts AttackAnim and restarts the cooldown. Die disables the component, which stops Update.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
	public GameObject target;
	public int attackDamage;
	
	public float attackTimer;
	public float coolDown;
	
	void Start ()
	{
		attackTimer=0;
		
	}
	
	void Update ()
	{
		
		if(attackTimer >0)
		{
			attackTimer -= Time.deltaTime;
		}
		
		if(attackTimer<0)
		{
			attackTimer=0;
		}

		if(attackTimer==0)
		{
			Attack();
		}
	}
	
	void Attack(){
		float dist = Vector3.Distance(target.transform.position,transform.position);
		Vector3 direction = (target.transform.position - transform.position).normalized;
		
		float dot = Vector3.Dot(direction, transform.forward);
		if((dist < 4f) && (dot > 0f)){
			
			//damage the player
			PlayerHealth thePlayerHealth = (PlayerHealth)target.GetComponent(typeof(PlayerHealth));
			thePlayerHealth.AddjustCurrentHealth(-attackDamage);
			
			//just play an attack animation thru the RAIN
			BroadcastMessage("AttackAnim");
			
			attackTimer=coolDown;
		}
		
	}
	
	
	void Die ()
	{
		enabled=false;
	}		
}
