using UnityEngine;

public static class RenderTextureExtensions
{
    /// <summary>
    /// Reads the render texture into a new Texture2D of the given size.
    /// </summary>
    public static Texture2D toTexture2D(this RenderTexture renderTexture, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = previous;
        return texture;
    }
}
