/*
 * Turns its GameObject and all its children off at startup whenever the game is in exploring mode.
 */
using UnityEngine;

public class IfCreative : MonoBehaviour {
    bool exploringMode { get { return TerrainLoader.Exploring; } }
    // Use this for initialization
    void Start() {
        if (exploringMode) {
            gameObject.SetActiveRecursively(false);
        }
    }
}
