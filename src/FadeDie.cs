/*
 * Builds a screen overlay from a one-pixel texture of the given color and fades it in to full
 * opacity. FadeBack, called on that object's FadeDie, fades it out and then destroys the object
 * and its texture.
 */
using System.Collections;
using UnityEngine;

public class FadeDie : MonoBehaviour
{
    /// <summary>
    /// Holds only the latest overlay; each DoFade call replaces it.
    /// </summary>
    private static GameObject fade;

    public static void DoFade(Color color, float fadeLength)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, color);
        texture.Apply();
        fade = new GameObject("Fade");
        fade.tag = "Fade";
        fade.layer = 24;
        fade.AddComponent<FadeDie>();
        fade.AddComponent<GUITexture>();
        // GUITexture positions are in viewport units, so 0.5, 0.5 centers the overlay; z orders it
        // against other GUI elements.
        fade.transform.position = new Vector3(0.5f, 0.5f, 1000f);
        fade.GetComponent<GUITexture>().texture = texture;
        FadeDie fadeDie = fade.GetComponent<FadeDie>();
        // The fade coroutine runs on the new object's own component, so it ends when that object
        // is destroyed.
        fadeDie.StartCoroutine(fadeDie.DoFade(fadeLength));
    }

    public void FadeBack(float fadeLength)
    {
        StartCoroutine(DoFadeBack(fadeLength, true));
    }

    private IEnumerator DoFade(float fadeLength)
    {
        Color colour = base.GetComponent<GUITexture>().color;
        colour.a = 0f;
        base.GetComponent<GUITexture>().color = colour;
        float fadeTime = 0f;
        while (fadeTime < fadeLength)
        {
            fadeTime += Time.deltaTime;
            // Alpha rises linearly with elapsed time; with fadeLength 2, alpha is 0.5 after one
            // second.
            colour.a = Mathf.InverseLerp(0f, fadeLength, fadeTime);
            base.GetComponent<GUITexture>().color = colour;
            yield return 0;
        }
        // Ensures full opacity even when fadeLength is zero or less and the loop never runs.
        colour.a = 1f;
        base.GetComponent<GUITexture>().color = colour;
        yield return 0;
    }

    private IEnumerator DoFadeBack(float fadeLength, bool destroyTexture)
    {
        Color colour = base.GetComponent<GUITexture>().color;
        float fadeTime = 0f;
        while (fadeTime < fadeLength)
        {
            fadeTime += Time.deltaTime;
            // The reversed bounds give 1 - t/fadeLength, so alpha falls from 1 to 0 whatever alpha
            // the overlay had before.
            colour.a = Mathf.InverseLerp(fadeLength, 0f, fadeTime);
            base.GetComponent<GUITexture>().color = colour;
            yield return 0;
        }
        colour.a = 0f;
        base.GetComponent<GUITexture>().color = colour;
        yield return 0;
        // Destroy takes effect at the end of the frame, so the texture can still be read on the
        // next line.
        Destroy(base.gameObject);
        if (destroyTexture)
        {
            Destroy(base.GetComponent<GUITexture>().texture);
        }
    }
}
