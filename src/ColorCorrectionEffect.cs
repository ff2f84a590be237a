/*
 * Each rendered frame, also in the editor, binds textureRamp to the material's _RampTex and copies
 * the camera image through that material to the destination.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Color Adjustments/Color Correction (Ramp)")]
[ExecuteInEditMode]
public class ColorCorrectionEffect : ImageEffectBase
{
    public Texture textureRamp;
    
    // Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        material.SetTexture ("_RampTex", textureRamp);
        Graphics.Blit (source, destination, material);
    }
}
