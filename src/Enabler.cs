/*
 * Mirrors this object's active state onto enableWith, turning it on and off with it.
 */
using UnityEngine;

public class Enabler : MonoBehaviour
{
	public GameObject enableWith;

	private void OnEnable()
	{
		enableWith.SetActiveRecursively(true);
	}

	private void OnDisable()
	{
		if (enableWith != null) {
			enableWith.SetActiveRecursively(false);
		}
	}
}
