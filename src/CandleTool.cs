/*
 * Drives a held candle's flame and crackle sound. A coroutine started on enable polls every
 * updateEvery seconds, lighting the flame only when effects are on and the player's head is above
 * water, and putting it out and stopping the sound when effects are off or the head goes under.
 */
using System.Collections;
using UnityEngine;

public class CandleTool : MonoBehaviour
{
    private GameSettings settings;
    private CharacterMotor motor;
	
	public GameObject fire;
	public AudioSource fireSound;
	public float updateEvery = 1.0f;

    private void OnEnable()
    {
        motor = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMotor>();
        settings = GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
        StartCoroutine(CustomUpdate());
        // The sound starts as soon as the tool is enabled, before the first poll has looked at the
        // settings.
        if (fireSound != null && !fireSound.isPlaying)
        {
            fireSound.Play();
        }
    }

    private IEnumerator CustomUpdate()
    {
        while (true)
        {
            if (settings.enableEffects && !fire.active && fire != null && !motor.swimming.headUnderwater)
            {
                fire.SetActiveRecursively(true);
                if (fireSound != null && !fireSound.isPlaying)
                {
                    fireSound.Play();
                }
            }
            else if (!settings.enableEffects && fire.active && fire != null)
            {
                fire.SetActiveRecursively(false);
                if (fireSound != null && fireSound.isPlaying)
                {
                    fireSound.Stop();
                }
            }
            else if (motor.swimming.headUnderwater)
            {
                // Reaching this branch with the head submerged puts the flame out even though
                // effects may be enabled.
                fire.SetActiveRecursively(false);
                if (fireSound != null && fireSound.isPlaying)
                {
                    fireSound.Stop();
                }
            }
            yield return new WaitForSeconds(updateEvery);
        }
    }
}
