/*
 * Checks the model on its own, without starting the app: reading a configuration from JSON and the
 * colour conversion.
 */
using Model;
using Newtonsoft.Json;
using Xunit;

public class ModelTests
{
    [Fact]
    public void TheConfigurationReadsFromJsonAndGivesEachPartItsPack()
    {
        var config = JsonConvert.DeserializeObject<Configuration>(@"{ ""version"": 2.5,
            ""Categories"": [{ ""FolderID"": 7, ""CustomisationType"": ""Hat"", ""LinkedWith"": [8], ""EcludedLayers"": [3] }],
            ""CustomisationInApp"": [{ ""FolderID"": 7, ""ID"": 3, ""InAppType"": [""Dayz""] }], ""AllowedHairWithHat"": [1], ""DefaultHairWithHat"": 4,
            ""InApp"": [{ ""InAppType"": ""Dayz"", ""Content"": [{ ""Customisation"": ""Mask"", ""Ids"": [1] }, { ""Customisation"": ""Hat"", ""Ids"": [2, 3] }] }] }");
        Assert.Equal(2.5, config.Version);
        Assert.Equal("7 Hat", config.Categories[0].ToString());
        Assert.Equal(new[] { 3 }, config.Categories[0].EcludedLayers);
        Assert.Equal(new[] { "Dayz" }, config.CustomisationInApps[0].InAppType);
        Assert.Equal(4, config.DefaultHairWithHat);

        var inApp = config.InApp[0];
        // Dayz applies only to a Hat whose id is in its Ids list: Hat 3 gets it, while Hat 1 and
        // Glasses 3 get None.
        Assert.Equal(InAppType.Dayz, inApp.AssignInapp(CustomisationType.Hat, 3));
        Assert.Equal(InAppType.None, inApp.AssignInapp(CustomisationType.Hat, 1));
        Assert.Equal(InAppType.None, inApp.AssignInapp(CustomisationType.Glasses, 3));
    }

    [Fact]
    public void AColourAddsItsOffsetsBeforeScaling()
    {
        var result = new eColor { R = 100, G = 0, B = 230 }.GetColor();
        // Red 100 gives 106/255 and green 0 gives 11/255, so 6 and 11 are added before dividing by
        // 255, and blue 230 already reaches 1.
        Assert.Equal(new[] { 106 / 255f, 11 / 255f, 1f }, new[] { result.r, result.g, result.b });
    }
}
