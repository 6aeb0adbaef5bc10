/*
 * On each terrain collider hit, reports a downward speed faster than 28 units per second to the
 * player's health as a fall.
 */
using Blocksters.Terrain.collider;
using UnityEngine;

public class FallCheck : MonoBehaviour
{
	public CharacterMotor motor;
	public PlayerHealth health;
	private float maxFall;

	private void Start()
	{
		if (health == null) {
			health = GameObject.FindWithTag("Player").GetComponent<PlayerHealth>();
		}
	}
	
	void OnTerrainColliderHit(TerrainColliderHit hit)
	{
		if (motor.movement.velocity.y < -28.0f) {
			maxFall = motor.movement.velocity.y;
			health.FallCheck(maxFall);
		}
	}
}
