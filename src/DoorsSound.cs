/*
 * Plays the shared door sound on click, but only when sound is enabled in settings.
 */
using UnityEngine;

public class DoorsSound : MonoBehaviour {
	
	private GameSettings settings;
	private GameObject sound;

	void Start() {
		settings = GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
		sound = GameObject.FindGameObjectWithTag("DoorSound");
	}

	void OnClick() {
        if (settings.enableSound)
            sound.audio.Play();
	}
}
