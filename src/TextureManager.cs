/*
 * Keeps one count per main texture in a static dictionary. Retains adds one for each material's
 * texture. Releases takes one off, and at zero it drops the entry and unloads the texture with
 * Resources.UnloadAsset. Calls must pair up material for material, and the counts last as long as
 * the class.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reference counts on the textures of materials that several scenes use: a texture is
/// unloaded when the last holder releases it.
/// </summary>
public static class TextureManager
{
    static Dictionary<Texture, int> sCounts = new Dictionary<Texture, int>();

    public static void Retains(Material[] materials)
    {
        if (materials == null)
        {
            return;
        }
        foreach (Material material in materials)
        {
            if (material != null && material.mainTexture != null)
            {
                int count;
                sCounts.TryGetValue(material.mainTexture, out count);
                // A missing key gives a count of 0, so the first retain stores 1. A texture shared
                // by two materials in the array is counted twice.
                sCounts[material.mainTexture] = count + 1;
            }
        }
    }

    public static void Releases(Material[] materials)
    {
        if (materials == null)
        {
            return;
        }
        foreach (Material material in materials)
        {
            int count;
            // Textures that were never retained are skipped, not unloaded.
            if (material == null || material.mainTexture == null || !sCounts.TryGetValue(material.mainTexture, out count))
            {
                continue;
            }
            if (count > 1)
            {
                sCounts[material.mainTexture] = count - 1;
            }
            else
            {
                sCounts.Remove(material.mainTexture);
                Resources.UnloadAsset(material.mainTexture);
            }
        }
    }
}
