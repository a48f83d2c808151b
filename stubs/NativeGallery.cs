// Stand-in for the NativeGallery plug-in: the permission starts at ShouldAsk and a request grants it
// (a test may set Denied); a saved image is a PNG file in persistentDataPath/<album>/. The callback
// gets null, or the error when the file cannot be written.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied, Granted, ShouldAsk }

    public static Permission permission = Permission.ShouldAsk;

    public static Permission CheckPermission() => permission;

    public static Permission RequestPermission() => permission = Permission.Granted;

    public static void SaveImageToGallery(Texture2D image, string album, string filename, Action<string> callback)
    {
        string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, album)).FullName, filename + ".png");
        try { File.WriteAllBytes(path, image.EncodeToPNG()); }
        catch (IOException e) { callback(e.Message); return; }
        Console.WriteLine("gallery: " + path);
        callback(null);
    }
}
