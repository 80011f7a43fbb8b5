/*
 * These tests check that choosing an animal through EnterGame loads the game with that animal's
 * model and scripts while the target is still being searched for. They also check that an unknown
 * animal name gives null, and that fresh configuration assets can reload their data.
 */
using Prototype;
using UnityEngine;
using Xunit;

public class EnterGameTests : GameTest
{
    /// <summary>
    /// Each case pairs an animal with the species and movement scripts expected on the first child
    /// of the current animal object.
    /// </summary>
    [Theory]
    [InlineData("Lemur", typeof(LemurScript), typeof(AnimalJumpScript))]
    [InlineData("Elephant", typeof(ElephantScript), typeof(AnimalWalkScript))]
    public void PickingAnAnimalLoadsTheGameWithThatAnimalHidden(string anAnimal, System.Type aSpecies, System.Type aMovement)
    {
        EnterGame(anAnimal);

        Assert.True(Logged("[Game] SceneLoaded()."));
        Assert.True(Logged("[SelfieMode] Available..."));
        Assert.True(Panel("GamePanel").activeSelf);
        Assert.True(Panel("GamePanel").transform.Find("SearchingTarget").gameObject.activeSelf);
        Assert.True(InterfaceScript.instance.gamePanelScript.searchingTarget);
        Assert.Equal(anAnimal, GameData.animals.currentARAnimal.prefabName);
        // The animal object stays inactive while the SearchingTarget overlay is shown.
        Assert.False(Animals.currentAnimal.activeSelf);
        Transform model = Animals.currentAnimal.transform.GetChild(0);
        Assert.NotNull(model.GetComponent(aSpecies));
        Assert.NotNull(model.GetComponent(aMovement));
    }

    [Fact]
    public void AnUnknownAnimalIsNullAndTheAssetsReload()
    {
        // An unknown name gives null for an AR lookup, while a Shop lookup of "Rhino" both returns
        // it and makes it currentShopAnimal, as the same instance held in User.progress.animals.
        Assert.Null(User.progress.GetAnimal("Gold", UserDataProgress.StoreAsTypes.AR));
        Assert.Null(GameData.animals.currentARAnimal);
        Assert.Equal("Rhino", User.progress.GetAnimal("Rhino", UserDataProgress.StoreAsTypes.Shop).prefabName);
        Assert.Same(User.progress.animals.Find(a => a.prefabName == "Rhino"), GameData.animals.currentShopAnimal);

        var configuration = ScriptableObject.CreateInstance<GameConfiguration>();
        configuration.Reload();
        Assert.NotNull(configuration.game);
        Assert.NotNull(configuration.userData);
        var data = ScriptableObject.CreateInstance<GameDataConfiguration>();
        data.Reload();
        // The reloaded data lists six available animals.
        Assert.Equal(6, data.data.animals.availableAnimals.Count);
    }
}
