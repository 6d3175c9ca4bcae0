/*
 * Builds a Width by Height gradient texture from ColorGradient when an on-screen button is
 * pressed, in edit mode too because of ExecuteInEditMode. A vertical gradient changes color with
 * the row, a horizontal one with the column. The generated texture is destroyed right after it is
 * built.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProceduralTextures : MonoBehaviour 
{
    private const string Path = "Assets/Solvito/Resources/Textures/";

    public Gradient ColorGradient;
    public string TextureName = "ProceduralGradient";
    [Range(1, 4096)]
    public int Width = 128;
    [Range(1, 4096)]
    public int Height = 128;
    public bool Vertical = true;
    public bool SaveToResources = true;

    private Texture2D GenerateTexture(bool isGradientVertical = true, bool saveToResources = false, string name = "ProceduralGradient")
    {
        // Create a new texture ARGB32 (32 bit with alpha) with mipmaps
        Texture2D texture = new Texture2D(Width, Height, TextureFormat.ARGB32, true);

        if (isGradientVertical)
        {
            // generate texture
            for (int j = 0; j < Width; j++)
            {
                for (int i = 0; i < Height; i++)
                {
                    // Each row samples the gradient at row/(Height-1); with Height 128, row 0 gets
                    // 0 and row 127 gets 1, so both gradient ends appear.
                    texture.SetPixel(j, i, ColorGradient.Evaluate(((float) i)/((float) Height - 1)));
                }
            }
        }
        else
        {
            // generate texture
            for (int j = 0; j < Height; j++)
            {
                for (int i = 0; i < Width; i++)
                {
                    // Same mapping along columns: with Width 128, column 127 samples the gradient
                    // at 1.
                    texture.SetPixel(i, j, ColorGradient.Evaluate(((float)i)/((float)Width-1)));
                }
            }
        }
        // Actually apply all SetPixels
        texture.Apply();
        return texture;
    }

    void OnGUI()
    {
        // The button sits in the top-right corner, 100 by 25 pixels.
        if(GUI.Button(new Rect(Screen.width-100,0,100,25), "Procedural Tex"))
        {
            // Vertical, SaveToResources and TextureName are passed in, and the returned texture is
            // released immediately.
            DestroyImmediate(GenerateTexture(Vertical, SaveToResources, TextureName));
        }
    }
}
