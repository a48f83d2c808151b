using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app through the example's own scene, each test with its own data folder.
/// Categories: 0 Body, 1 Hair, 2 Hat, 3 Mask, 4 MaskSkin, 5 Mouth, 6 Lipstick, 7 Glasses, 8 Nose, 9 TeeShirt, 10 Background.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected App app;
    readonly string folder = Path.Combine(Path.GetTempPath(), "avatar-tests", Guid.NewGuid().ToString());

    protected AppTest()
    {
        Application.persistentDataPath = folder;
        Application.platform = RuntimePlatform.IPhonePlayer;
        Start();
    }

    /// <summary>Starts as a new process would, with the app's static fields cleared, then runs the given time.</summary>
    protected void Start(float seconds = 1)
    {
        foreach (var name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(InAppManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        NativeGallery.permission = NativeGallery.Permission.ShouldAsk;
        Store.ApprovePurchases = false;
        app = App.Load();
        Engine.Run(seconds);
    }

    protected void Restart(float seconds = 1)
    {
        app.Quit();
        Start(seconds);
    }

    public void Dispose()
    {
        app.Quit();
        Directory.Delete(folder, true);
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.True(app.Run(command), command);
    }

    /// <summary>The line of the screen that starts with the given word.</summary>
    protected string Screen(string start) => app.Screen().Split(Environment.NewLine).First(line => line.StartsWith(start));

    protected int? On(CustomisationType type) => app.Avatar.CustomisationDico.GetValueOrDefault(type)?.id;
    protected string Sprite(int folder) => app.Avatar.LayerDico[folder].image.sprite.name;
    protected string Message => app.Game.Message.activeSelf ? app.Game.Message.GetComponent<TMPro.TextMeshProUGUI>().text : null;
    protected IEnumerable<int> Layers => app.Layers().Select(layer => layer.Data.FolderId);
}
