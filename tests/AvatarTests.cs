/*
 * Runs text commands through app.Run on a fresh app for each test and checks the part ids set, the
 * sprite each layer folder shows, the screen lines and the message. A part command picks by
 * position in the listed parts, not by id: background part 1 gives id 2.
 */
using System.Linq;
using Xunit;

public class AvatarTests : AppTest
{
    [Fact]
    public void StartPutsTheDefaultPartsOnTheirLayersAndListsTheFirstCategory()
    {
        // Default parts sit on folders 14, 10, 9 and 5, and each canvas's sortingOrder is the
        // negated folder id, for example -14 for folder 14.
        Assert.Equal(new[] { 14, 10, 9, 5 }, Layers);
        Assert.All(app.Layers(), layer => Assert.Equal(-layer.Data.FolderId, layer.canvas.sortingOrder));
        Assert.Equal("Parts/5/normal_H/2", Sprite(5));
        Assert.Equal("Parts/20/normal_H/1", app.Avatar.Background.image.sprite.name);
        Assert.StartsWith("categories: [Corps], Cheveux, Chapeau,", Screen("categories"));
        Assert.Equal("parts: 1, 4", Screen("parts"));
        // Rebuilding the customisation must not add any layer twice.
        app.Avatar.UpdateCustomisation();
        Assert.Equal(new[] { 14, 10, 9, 5 }, Layers);
    }

    [Fact]
    public void ChoosingACategoryRefillsThePartsWithTheColourButtonOnlyWhereColourIsOn()
    {
        Do("category 2");
        // Hat part 2 is premium, and the colour button shows for category 9 but not for hats.
        Assert.Equal("parts: 0, 1, 2 lock", Screen("parts"));
        Assert.StartsWith("categories: Corps, Cheveux, [Chapeau],", Screen("categories"));
        Assert.False(app.Game.ColorButton.activeSelf);
        Do("category 9");
        Assert.True(app.Game.ColorButton.activeSelf);
        app.PartList.CategorieList = app.Game.Categories;
        Do("category 1", "part 1");
        Assert.Equal(1, On(CustomisationType.Hair));
    }

    [Fact]
    public void HairIsDisabledUnderAHatAndLipstickIsCutAndDisabledWithoutAMouth()
    {
        Do("category 2", "part 1", "category 1");
        // Under hat 1 only hair 1 is allowed, so choosing hair 2 is refused and hair stays 1.
        Assert.Equal("parts: 0 disabled, 1, 2 disabled", Screen("parts"));
        Do("part 2");
        Assert.Equal("Impossible d'utiliser cette coupe avec un chapeau", Message);
        Assert.Equal(1, On(CustomisationType.Hair));

        Do("category 6");
        Assert.Equal("parts: 0, 1 disabled", Screen("parts"));
        Do("part 1");
        Assert.Equal("Veuillez choisir une bouche", Message);
        // A refused lipstick is not set at all, so On gives null.
        Assert.Null(On(CustomisationType.Lipstick));
        Do("category 5", "part 2", "category 6", "part 1");
        Assert.Equal("parts: 0, 1", Screen("parts"));
        // Folder 7 shows sprite 2, the number of the mouth chosen, not lipstick 1.
        Assert.Equal("Parts/7/normal_H/2", Sprite(7));
    }

    [Fact]
    public void AHatSwapsADisallowedHairForTheDefaultOneAndKeepsNoHair()
    {
        Do("category 2", "part 1");
        Assert.Equal(1, On(CustomisationType.Hair));
        Assert.Equal("Parts/14/normal_H/1", Sprite(14));
        Do("part 0", "category 1", "part 0", "category 2", "part 1");
        // Hair 0, chosen before the hat, stays 0 under it, and folder 5 shows the null sprite.
        Assert.Equal(0, On(CustomisationType.Hair));
        Assert.Equal("Parts/null", Sprite(5));
    }

    [Fact]
    public void MasksDropTheFacialPartsAndTheFacialPartsDropMasks()
    {
        Do("category 7", "part 1", "category 8", "part 1", "category 3", "part 1");
        // A mask sets glasses, nose and hair to 0, and the mask skin, glasses and hat choices
        // below each set the mask back to 0.
        Assert.Equal(new int?[] { 0, 0, 0 }, new[] { On(CustomisationType.Glasses), On(CustomisationType.Nose), On(CustomisationType.Hair) });
        Do("category 4", "part 1");
        Assert.Equal(0, On(CustomisationType.Mask));
        Do("category 3", "part 1", "category 7", "part 2");
        Assert.Equal(new int?[] { 0, 0 }, new[] { On(CustomisationType.Mask), On(CustomisationType.MaskSkin) });
        Do("category 3", "part 1", "category 2", "part 1");
        Assert.Equal(0, On(CustomisationType.Mask));
    }

    [Fact]
    public void APremiumPartNotBoughtShowsTheLockAndABackgroundGoesToTheBackground()
    {
        Do("category 2", "part 2");
        Assert.True(app.Game.Lock.activeSelf);
        Do("part 1");
        Assert.False(app.Game.Lock.activeSelf);
        Do("category 10", "part 1");
        Assert.Equal("Parts/20/normal_H/2", app.Avatar.Background.image.sprite.name);
        // The background goes to its own image, so folder 20 never appears among the layers.
        Assert.DoesNotContain(20, Layers);
    }

    [Fact]
    public void ABodyReloadsEveryLayerForItsShapeFallingBackToNormalThenNull()
    {
        Do("part 1");
        // Body part 1 is mince_H: folder 9 loads its mince_H sprite while folder 5 stays on
        // normal_H.
        Assert.Equal(BodyType.mince_H, app.Avatar.BodySelected);
        Assert.Equal("Parts/9/mince_H/1", Sprite(9));
        Assert.Equal("Parts/5/normal_H/2", Sprite(5));
        Do("category 9", "part 0");
        Assert.Equal("Parts/null", Sprite(9));
    }

    [Fact]
    public void PreviousAndNextWrapBothWaysAndStartAtTheSecondPart()
    {
        Do("category 1", "next");
        Assert.Equal(0, On(CustomisationType.Hair));
        Do("previous", "previous");
        // Hair ids are 0, 1 and 2, so previous from 0 wraps to 2 and then steps to 1.
        Assert.Equal(1, On(CustomisationType.Hair));
        Do("category 7", "previous");
        Assert.Equal(1, On(CustomisationType.Glasses));
    }

    [Fact]
    public void RandomPutsTheDefaultHairKeepsSomeCategoriesAndIgnoresASecondTapWithinASecond()
    {
        Do("category 10", "part 1", "random");
        Assert.Equal(1, On(CustomisationType.Hair));
        Assert.Equal(2, On(CustomisationType.Background));
        app.Game.SetCustomisation(app.Game.Categories[1].CustomisationList[0]);
        Do("random");
        // A second random within a second is ignored, so the hair set by hand stays 0 until a
        // second has passed.
        Assert.Equal(0, On(CustomisationType.Hair));
        Do("wait 1", "random");
        Assert.Equal(1, On(CustomisationType.Hair));
    }

    [Fact]
    public void RandomSkipsPremiumPicks()
    {
        UnityEngine.Random.InitState(1);
        for (int i = 0; i < 30; i++)
        {
            Do("random", "wait 1");
            // The seed makes the 30 draws repeat on every run.
            Assert.DoesNotContain(app.Avatar.CustomisationDico.Values, part => part.InAppType != InAppType.None);
        }
    }

    [Fact]
    public void HoldingRandomASecondMakesANewAvatarAndReleasingSoonerDoesNothing()
    {
        Do("part 1", "hold random 0.9", "wait 1");
        // Releasing after 0.9 s changes nothing, while holding for 1 s leaves only folder 10,
        // resets the body to normal_H and shows the message.
        Assert.Equal(new[] { 14, 10, 9, 5 }, Layers);
        Do("hold random 1");
        Assert.Equal(new[] { 10 }, Layers);
        Assert.Equal(BodyType.normal_H, app.Avatar.BodySelected);
        Assert.Equal("Nouveau cytenex", Message);
    }
}
