/*
 * Blinks a widget between its normal and attention colors, one second each, while enabled, and
 * restores the normal color when disabled.
 */
using UnityEngine;
using System.Collections;

public class Attention : MonoBehaviour {
	
	public UIWidget button;
	public Color normalColor;
	public Color attentionColor;
	
	void OnEnable(){
		StartCoroutine("StartAttention");
	}
	
	void OnDisable(){
		StopAllCoroutines();
		button.color = normalColor;
	}
	
	IEnumerator StartAttention(){
		while(true){
			button.color = normalColor;
			yield return new WaitForSeconds(1);
			button.color = attentionColor;
			yield return new WaitForSeconds(1);
		}
	}
}
