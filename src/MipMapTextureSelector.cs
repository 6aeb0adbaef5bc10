/*
 * Builds a texture the size of sampleTexture in which each mip level is a flat gray that encodes
 * the level number. At Start it assigns this texture to each material's _MipMap slot, so a shader
 * sampling it can recover the level from the value it reads.
 */
using UnityEngine;

public class MipMapTextureSelector : MonoBehaviour
{
    public Material[] materials;

    public Texture2D sampleTexture;

    private void fillArray(Color color, Color[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = color;
        }
    } 

    /// <summary>
    /// Returns the floor of the base-2 logarithm by counting right shifts until the value reaches
    /// zero. For example, 256 takes 9 shifts and gives 8, and 300 also gives 8. Zero or a negative
    /// input throws.
    /// </summary>
    public static int log2(int x)
    {
        if (x <= 0)
            throw new System.ArgumentException(string.Empty + x + " <= 0");

        int n = 0;
        int val = x;

        while (val > 0)
        {
            val >>= 1;
            n++;
        }

        return n - 1;
    }

    private Texture2D createTexture()
    {
        Texture2D result = new Texture2D(sampleTexture.width, sampleTexture.height, TextureFormat.ARGB32, true);

        int w = sampleTexture.width;
        int h = sampleTexture.height;

        int miplevel = 0;
        int last_secondary_level = log2(w)-1;

        // The loop stops when either side halves to zero, so a non-square texture only gets levels
        // until its shorter side runs out.
        while (w > 0 && h > 0)
        {
            Color[] pixels = new Color[w * h];
            // Level n gets n/32, capped at log2(width)-1. For width 256, levels 0 to 7 get 0 to
            // 7/32, and level 8 repeats 7/32.
            float color = (((miplevel > last_secondary_level)? last_secondary_level : miplevel) / 32.0f);
            fillArray(new Color(color, color, color, color), pixels);
            result.SetPixels(pixels, miplevel);

            w >>= 1;
            h >>= 1;

            miplevel += 1;
        }

        result.wrapMode = TextureWrapMode.Repeat;
        // Mipmaps are not regenerated here, so the hand-filled levels stay as written. The CPU
        // copy of the pixels is released after upload.
        result.Apply(false, true);

        return result;
    }

    void Start()
    {
        Texture2D texture = createTexture();

        foreach(Material m in materials)
        {
            m.SetTexture("_MipMap", texture);
        }
    }
}
