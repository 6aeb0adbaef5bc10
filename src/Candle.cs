/*
 * Keeps a candle's flame object in step with the effects setting: every three seconds a coroutine
 * lights the flame when effects are enabled and puts it out when they are disabled.
 */
using System.Collections;
using UnityEngine;

public class Candle : MonoBehaviour {
    private GameSettings settings;
    public GameObject fire;

    private void OnEnable(){
        settings = GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
        StartCoroutine(CustomUpdate());
    }
    
    private IEnumerator CustomUpdate(){
        while (true){
            if (settings.enableEffects && !fire.active && fire != null){
                fire.SetActiveRecursively(true);
            }
            else if (!settings.enableEffects && fire.active && fire != null){
                fire.SetActiveRecursively(false);
            }
            yield return new WaitForSeconds(3.0f);
        }
        
    }
}
