using UnityEngine;

/// <summary>
/// The world list of the menu: one row per saved world, made from a row template under this object.
/// </summary>
public class UIWorldStorage : MonoBehaviour {
	public WorldManager worldManager;
	public GameObject template;

	public void ClearList() {
		foreach (Transform row in transform)
			Destroy(row.gameObject);
	}

	/// <summary>
	/// Each row's UILabel gets the world's name, which the row's MenuCross reads.
	/// </summary>
	public void Start() {
		foreach (WorldManager.WorldDescription world in worldManager.List()) {
			var row = (GameObject) Instantiate(template);
			row.transform.parent = transform;
			row.GetComponentInChildren<UILabel>().text = world.name;
		}
	}
}
