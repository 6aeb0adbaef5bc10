/*
 * Leaves its object active through the first frame, then deactivates it and moves inventoryObj
 * back to startPosition.
 */
using UnityEngine;
using System.Collections;

public class InitAndDisable : MonoBehaviour {
    public GameObject inventoryObj;
    public Vector3 startPosition;

    IEnumerator Start() {
        yield return new WaitForEndOfFrame();
        gameObject.SetActiveRecursively(false);
        inventoryObj.transform.localPosition = startPosition;
    }
}
