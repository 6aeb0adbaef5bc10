using UnityEngine;

// The bow's arrow: StatsCollector raises its damage, PlayerStateSave keeps it.
public class Arrow : MonoBehaviour
{
	public float damage = 5;
}
