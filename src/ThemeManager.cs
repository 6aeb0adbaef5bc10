/*
 * At Awake, starts a coroutine that looks for an image named by filename in the persistent data
 * folder and, if it exists, loads it over the pixels of the assigned texture. On Android it
 * otherwise tries the same name in a fixed folder on the SD card. If neither file exists, the
 * texture is left unchanged.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class ThemeManager : MonoBehaviour {
	public Texture2D texture; 
    public string filename = "textures.png";

	// Use this for initialization
	void Awake () {
	    StartCoroutine("ChangeTexture");	
	}
	
    IEnumerator ChangeTexture()
    {
        string fullpath = Path.Combine(Application.persistentDataPath, filename);
        string androidPath = Path.Combine("/sdcard/BlockStory", filename);
        if (File.Exists(fullpath))
        {
            Debug.Log("Loading file " + fullpath + " for texture " + texture.name);


            WWW loader = new WWW("file://" + fullpath);
            // Waits for the file read to finish before copying the image into the texture.
            yield return loader;
            loader.LoadImageIntoTexture(texture);
            loader.Dispose();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (File.Exists(androidPath))
            {
                WWW loader = new WWW("file://" + androidPath);
                yield return loader;
                loader.LoadImageIntoTexture(texture);
                loader.Dispose();
            }
        }
    }
}
