/*
 * Drives the colour panel through app.Run (colour, swatch, pick, hold colour) and reads back each
 * layer's tint and grey level from the screen line for its folder, printed with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColourTests : AppTest
{
    /// <summary>The tint and grey level the screen shows for the layer of the folder.</summary>
    string Tint(int folder) => Screen($"layer {folder} ").Split("tint ")[1];

    [Fact]
    public void StartPutsEveryColourBackToItsBase()
    {
        // A swatch chosen 0.02 s after a restart is gone a second later, because the starting app
        // sets colours back to base.
        Restart(0.02f);
        Do("colour", "swatch 2", "wait 1");
        Assert.Equal("1.00 1.00 1.00 grey 0.00", Tint(10));
    }

    [Fact]
    public void ASwatchTintsTheSelectedCategoryAndNoseSharesTheBodyColour()
    {
        Do("category 8", "part 1", "category 0", "colour");
        Assert.True(app.ColorPanel.gameObject.activeSelf);
        Do("swatch 3");
        Assert.Equal("0.55 0.85 0.55 grey 0.40", Tint(10));
        // The nose's folder 6 takes the same tint as the body's folder 10, while folder 9 keeps
        // the base.
        Assert.Equal(Tint(10), Tint(6));
        Assert.Equal("1.00 1.00 1.00 grey 0.00", Tint(9));
        Do("category 9", "swatch 2");
        Assert.Equal("1.15 1.05 0.55 grey 0.67", Tint(9));
        Assert.Equal("0.55 0.85 0.55 grey 0.40", Tint(10));
        Do("colour");
        Assert.False(app.ColorPanel.gameObject.activeSelf);
    }

    [Fact]
    public void ThePickerTintsWithThePixelUnderThePointerInsideTheAreaOnly()
    {
        var texture = new Texture2D(2, 1);
        texture.SetPixel(0, 0, new Color(1, 0, 0));
        texture.SetPixel(1, 0, new Color(0, 0, 1));
        app.ColorArea.GetComponent<Image>().sprite = new Sprite { texture = texture };
        // The area shows a 2-pixel texture, red on the left and blue on the right, so x 10 picks
        // red and x 90 picks blue, while y 150 lies outside and leaves the tint as it was.
        Do("category 9", "colour", "pick 10 50");
        Assert.Equal("1.25 0.25 0.25 grey 0.33", Tint(9));
        Do("pick 90 50");
        Assert.Equal("0.25 0.25 1.25 grey 0.33", Tint(9));
        Do("pick 10 150");
        Assert.Equal("0.25 0.25 1.25 grey 0.33", Tint(9));
    }

    [Fact]
    public void TheClearSwatchOrHoldingTheColourButtonRestoresTheBaseColour()
    {
        Do("category 1", "colour", "swatch 2", "swatch 0");
        Assert.Equal("0.37 0.34 0.25 grey 0.00", Tint(5));
        Assert.Equal("Couleur de base pour cette customisation", Message);

        // A 0.9 s hold only closes the panel, while a 1 s hold restores the base colour.
        Do("swatch 2", "hold colour 0.9");
        Assert.Equal("1.15 1.05 0.55 grey 0.67", Tint(5));
        Assert.False(app.ColorPanel.gameObject.activeSelf);
        Do("hold colour 1");
        Assert.Equal("0.37 0.34 0.25 grey 0.00", Tint(5));
        Assert.False(app.ColorPanel.gameObject.activeSelf);
    }
}
