/*
 * Lets another caller switch one assigned behaviour on or off.
 */
using UnityEngine;

public class ComponentToggle : MonoBehaviour
{
	public MonoBehaviour component;

	private void Start()
	{

	}

	public void EnableComponent(bool v)
	{
		component.enabled = v;
	}
}
