/*
 * Fades the screen in a colour or texture, runs an action such as a level load while fully
 * covered, then fades back and cleans up. Each entry point builds a GameObject named "Fade" on
 * layer 24 with a GUITexture at the viewport centre and starts DoFade on its own component. The
 * colour path makes a 1x1 texture that is destroyed at the end; a supplied texture is kept, and a
 * null one falls back to white.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelLoadFadeMenu : MonoBehaviour
{
	public static void FadeAndLoadLevel(string level, Texture2D fadeTexture, float fadeLength)
	{
		if (fadeTexture == null)
		{
			FadeAndLoadLevel(level, Color.white, fadeLength);
			return;
		}
		
		GameObject g = new GameObject("Fade");
		g.layer = 24;
		
		g.AddComponent<LevelLoadFadeMenu>();
		g.AddComponent<GUITexture>();
		g.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		g.guiTexture.texture = fadeTexture;
		
		LevelLoadFadeMenu levelLoadFadeMenu = g.GetComponent<LevelLoadFadeMenu>();
		levelLoadFadeMenu.StartCoroutine(levelLoadFadeMenu.DoFade( () => { Application.LoadLevel(level); }, fadeLength, false));
	}
	
	public static void FadeAndLoadLevel(string level, Color color, float fadeLength)
	{
		FadeAndLoadLevel(() => { Application.LoadLevel(level); }, color, fadeLength);
	}
	
	public static void FadeAndLoadLevel(Action function, Color color, float fadeLength)
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, color);
		texture.Apply();
		
		GameObject g = new GameObject("Fade");
		g.layer = 24;
		
		g.AddComponent<LevelLoadFadeMenu>();
		g.AddComponent<GUITexture>();
		g.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		g.guiTexture.texture = texture;
		
		DontDestroyOnLoad(texture);
		
		LevelLoadFadeMenu levelLoadFadeMenu = g.GetComponent<LevelLoadFadeMenu>();
		levelLoadFadeMenu.StartCoroutine(levelLoadFadeMenu.DoFade(function, fadeLength, true));
	}
	
	IEnumerator DoFade(Action action, float fadeLength, bool destroyTexture)
	{
		// Keeping the object across the load lets the fade back out run in the new level.
		DontDestroyOnLoad(gameObject);
		
		Color col = guiTexture.color;
		col.a = 0;
		guiTexture.color = col;
		
		float time = 0;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			// With fadeLength 2 and time 0.5 alpha is 0.25; the later assignment of 1 covers the
			// last frame's overshoot.
			col.a = Mathf.InverseLerp(0, fadeLength, time);
			guiTexture.color = col;
			yield return 0;
		}
		
		col.a = 1;
		guiTexture.color = col;
		
		yield return 0;
		
		// level load
		action();
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		time = 0;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			col.a = Mathf.InverseLerp(fadeLength, 0, time);
			guiTexture.color = col;
			yield return 0;
		}
		
		col.a = 0;
		guiTexture.color = col;
		
		yield return 0;
		
		Destroy(gameObject);
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		if (destroyTexture)
		{
			Destroy (guiTexture.texture);
		}
	}
}
