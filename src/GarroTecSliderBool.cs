/*
 * Holds a sliderOpen flag; navigation is always reported hidden.
 */
using UnityEngine;

public class GarroTecSliderBool : MonoBehaviour {

	public bool sliderOpen;
	
	public bool IsNavigationVisible() 
	{
		return false;
	}
}
