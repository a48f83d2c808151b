/*
 * Runs photo and share through app.Run and checks that the saved file begins with the PNG
 * signature, reading it from the Cytenex gallery folder or from the path printed after "share
 * sheet: ".
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests : AppTest
{
    string Gallery => Path.Combine(Application.persistentDataPath, "Cytenex");

    [Fact]
    public void APhotoAsksThePermissionThenSavesOnePngInTheGallery()
    {
        Do("photo", "wait 2");
        Assert.Equal(NativeGallery.Permission.Granted, NativeGallery.permission);
        Assert.Equal("Cytenex enregistré dans la galerie", Message);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Directory.GetFiles(Gallery).Single()).Take(4));
    }

    [Fact]
    public void APhotoWithThePermissionDeniedSaysSoAndSavesNothing()
    {
        // A denied permission stops the save before the gallery folder is created.
        NativeGallery.permission = NativeGallery.Permission.Denied;
        Do("photo", "wait 2");
        Assert.Equal("Permission nécessaire pour sauvegarder l'image", Message);
        Assert.False(Directory.Exists(Gallery));
    }

    [Fact]
    public void ShareHandsAPngFileToTheShareSheet()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Do("share");
        // The path is the text after the prefix, up to the first double quote.
        string file = output.ToString().Split('"')[0].Substring("share sheet: ".Length).Trim();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
    }
}
