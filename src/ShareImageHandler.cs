using System.IO;
using Root.DesignPatterns;
using UnityEngine;

public class ShareImageHandler : SceneSingleton<ShareImageHandler>
{
    /// <summary>
    /// Writes the image as a PNG file in the temporary cache and hands it, with the text, to the
    /// phone's share sheet.
    /// </summary>
    public void ShareScreenshotWithText(string text, Texture2D image)
    {
        string filePath = Path.Combine(Application.temporaryCachePath, "share.png");
        File.WriteAllBytes(filePath, image.EncodeToPNG());
        ShareSheet.Share(filePath, text);
    }
}
