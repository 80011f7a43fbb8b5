/*
 * Checks a fresh start. Each listed manager must log a line ending in Available..., and the
 * preloader text steps from the localised loading text to one, two and three dots before the
 * splash replaces it.
 */
using TMPro;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ManagersComeUpAndThePreloaderCountsIntoTheSplash()
    {
        foreach (string manager in new[] { "[Game]", "[GameData]", "[User]", "[Audio]", "Gallery", "XFacebook", "XInstagram", "[HTMLHelper]" })
            Assert.True(Logged(manager) && log.Exists(l => l.Contains(manager) && l.EndsWith("Available...")), manager);

        var text = Panel("PreloaderPanel").transform.Find("PreloaderDescription").GetComponent<TextMeshProUGUI>();
        // Frame counts add up: the text shows at 4, one dot at 7, two at 10 and three at 70, and
        // the preloader is gone by 80.
        Run("frames 4");
        Assert.Equal(XLocalization.Get("LoadingText"), text.text);
        Assert.NotEqual("LoadingText", text.text);
        Run("frames 3");
        Assert.Equal("Loading.", text.text);
        Run("frames 3");
        Assert.Equal("Loading..", text.text);
        Run("frames 60");
        Assert.Equal("Loading...", text.text);
        Assert.True(Panel("PreloaderPanel").activeSelf);
        Run("frames 10");
        Assert.False(Panel("PreloaderPanel").activeSelf);
        Assert.True(Panel("SplashPanel").activeSelf);
    }
}
