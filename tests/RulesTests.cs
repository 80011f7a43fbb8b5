/*
 * Checks album and palette rules directly on their data, with no frames run. The assembly
 * attribute turns off parallel runs for every test class.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules of the game's own data that need no frames.</summary>
public class RulesTests
{
    [Fact]
    public void AlbumDropsItsOldestPhotoAndIdsKeepRising()
    {
        // Five photos go into an album that keeps three. Ids run from 1 to 5, so 3, 4 and 5
        // remain, and the newest is named after its id.
        var album = new AlbumData("Album");
        for (int i = 0; i < 5; i++) album.Add(new PhotoData(null, new Texture2D(4, 4)));

        Assert.Equal(new[] { 3, 4, 5 }, album.photos.ConvertAll(p => p.id));
        Assert.Equal("Album Photo 5", album.photos[2].name);
    }

    [Fact]
    public void PaletteFindsColoursByEitherCaseAndMagentaOtherwise()
    {
        // Lookup ignores case, so both 'red' and 'Gold' match. An unknown name gives magenta (1,
        // 0, 1), and the list of names leaves out NoColor.
        var palette = new GameDataPalette { red = new Color(1, 0, 0), gold = new Color(1, 0.8f, 0) };

        Assert.Equal(palette.red, palette.GetColor("red"));
        Assert.Equal(palette.gold, palette.GetColor("Gold"));
        Assert.Equal(new Color(1, 0, 1), palette.GetColor("Teal"));
        Assert.DoesNotContain("NoColor", palette.GetAllColors());
        Assert.Contains("Red", palette.GetAllColors());
    }
}
