/*
 * Tests drive the app through text commands with Do, then check the shown message, panel state and
 * screen text. Restart and Start rebuild the app over the same saved data, so anything that must
 * last across a relaunch is checked after them. Store.ApprovePurchases decides whether a purchase
 * succeeds.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : AppTest
{
    [Fact]
    public void TheStoreSaysItCannotLoadBeforeItIsSetUpThenShowsItsPacks()
    {
        Restart(0);
        // The first store request fails and leaves the panel hidden; the second shows all four
        // packs.
        Do("store");
        Assert.Equal("Impossible de charger le magasin", Message);
        Assert.False(app.StorePanel.gameObject.activeSelf);
        Do("store");
        Assert.Equal("store shown: Pack customisation1 0,99 €; Pack customisation2 0,99 €; Pack customisation3 0,99 €; Pack customisation4 0,99 €", Screen("store"));
    }

    [Fact]
    public void APurchaseIsRefusedUnpaidAndAnApprovedOneUnlocksItsPackForGood()
    {
        // Purchases are not approved yet, so buying leaves part 2 locked.
        Do("category 2", "part 2", "store", "buy 1");
        Assert.True(app.Game.Lock.activeSelf);
        Assert.Equal("parts: 0, 1, 2 lock", Screen("parts"));

        Store.ApprovePurchases = true;
        Do("buy 1");
        Assert.False(app.Game.Lock.activeSelf);
        Assert.Equal("Tu as débloqué : customisation1", Message);
        // After a restart part 2 stays unlocked and the pack shows as bought, so the unlock was
        // saved.
        Restart();
        Do("store", "category 2");
        Assert.Equal("parts: 0, 1, 2", Screen("parts"));
        Assert.StartsWith("store shown: Pack customisation1 Acheté (off); Pack customisation2 0,99 €;", Screen("store"));
    }

    [Fact]
    public void RestoreGivesBackThePacksBoughtOnAppleOnly()
    {
        Store.ApprovePurchases = true;
        Do("buy 2");
        app.Quit();
        // A new data folder holds no saved purchases, so only a restore can bring the pack back.
        Application.persistentDataPath = Path.Combine(Application.persistentDataPath, "other phone");
        Application.platform = RuntimePlatform.Android;
        // On Android the restore button is hidden and the pack stays locked; on iPhone restore
        // unlocks it.
        Start();
        Do("restore", "category 7");
        Assert.False(app.Store.RestoreButton.activeSelf);
        Assert.Equal("parts: 0, 1, 2 lock", Screen("parts"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Restart();
        Do("restore", "category 7");
        Assert.Equal("parts: 0, 1, 2", Screen("parts"));
    }

    [Fact]
    public void TheLegalLinkOpensInTheBrowser()
    {
        // The browser opening is seen only in console output, so standard output is captured
        // first.
        var output = new StringWriter();
        Console.SetOut(output);
        Do("legal");
        Assert.Contains("browser: http://studio.example/legal", output.ToString());
    }
}
