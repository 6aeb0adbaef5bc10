using UnityEngine;

// The player's bow: StatsCollector raises its force, PlayerStateSave keeps it.
public class Bow : MonoBehaviour
{
	public float force = 20;
}
