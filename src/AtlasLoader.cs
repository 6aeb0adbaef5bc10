/*
 * Splits a texture atlas of HorizontalTextures by VerticalTextures equal cells into UV rectangles,
 * shrinks each one by Padding around its center, gives the shrunken size to the material as
 * _TextureSize, and publishes the rectangles to MeshBuilder.textureUv once at Start.
 */
using UnityEngine;
using Blocksters.Terrain.renderer;

public class AtlasLoader : MonoBehaviour
{
    public int HorizontalTextures;
    public int VerticalTextures;
    public Material material;
    public float Padding;
    // Use this for initialization
    void Start()
    {
        // Padding is a fraction of a cell. With 4 columns and Padding 0.1, the width is 0.25 * 0.9
        // = 0.225.
        float textureWidth = (1f / HorizontalTextures) * (1f - Padding);
        float textureHeight = (1f / VerticalTextures) * (1f - Padding);
        Vector4 textureSize = new Vector4(textureWidth, textureHeight, 0, 0);

        material.SetVector("_TextureSize", textureSize);

        Rect[] result = new Rect[HorizontalTextures * VerticalTextures];
        for (int y = 0; y < VerticalTextures; y++)
        {
            for (int x = 0; x < HorizontalTextures; x++)
            {
                // Rects are stored row by row, with row 0 at the bottom of UV space.
                int index = y * HorizontalTextures + x;
                float space_w = (1f / HorizontalTextures);
                float space_h = (1f / VerticalTextures);

                float cell_left = ( (float)x ) / HorizontalTextures;
                float cell_bottom = ( (float)y ) / VerticalTextures;

                // This centers the rectangle in its cell. In the example above, the 0.025 of slack
                // splits into 0.0125 on each side, so column 1 starts at 0.2625.
                float left = cell_left + (space_w - textureWidth)/2.0f;
                float bottom = cell_bottom + (space_h - textureHeight)/2.0f;
                result[index] = new Rect(left, bottom, textureWidth, textureHeight);
            }
        }

        MeshBuilder.textureUv = result;

    }

}
