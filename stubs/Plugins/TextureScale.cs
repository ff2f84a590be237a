// Stands in for the TextureScale helper script (rescales a Texture2D's pixels in place).
using UnityEngine;

public static class TextureScale
{
    // Nearest-neighbour rescale to newWidth x newHeight.
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        Color32[] src = tex.GetPixels32();
        int w = tex.width, h = tex.height;
        Color32[] dst = new Color32[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            int sy = y * h / newHeight;
            for (int x = 0; x < newWidth; x++)
                dst[y * newWidth + x] = src[sy * w + x * w / newWidth];
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(dst);
        tex.Apply();
    }
}
