/*
 * Takes photos through the Game scene and checks what each one costs, where it is kept and what
 * survives a restart. The other tests call the animal data and gallery directly. Elephant() reads
 * the Elephant entry from the user's progress.
 */
using System.Linq;
using Facebook.Unity;
using Prototype;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoTests : GameTest
{
    static AnimalData Elephant() { return User.progress.animals.Find(a => a.prefabName == "Elephant"); }

    [Fact]
    public void PhotosGoToTheAlbumAreChargedSavedAndPreviewed()
    {
        EnterGame("Elephant");
        // 'target found' and a few frames put the animal out so CameraButton can shoot. The 30
        // frames let the capture finish and the preview open.
        Run("target found", "frames 5", "click CameraButton", "frames 30");

        Assert.True(Panel("PreviewPanel").activeSelf);
        Image photo = Panel("PreviewPanel").transform.Find("PreviewImageContainer/Photo").GetComponent<Image>();
        Assert.Equal(Game.details.name + " Photo 1", photo.sprite.name);
        var box = (RectTransform)photo.transform.parent;
        // The preview box keeps the 1920:1080 aspect, about 1.778 to three places. One photo takes
        // the Elephant from 5 to 4.
        Assert.Equal(1920f / 1080f, box.sizeDelta.x / box.sizeDelta.y, 3);
        Assert.Equal(4, GameData.animals.currentARAnimal.amountOfPhotosLeft);
        Assert.True(Logged("Screenshot taken!"));
        Assert.Contains(FB.loggedEvents, e => e.name == "TookPhoto");

        // Four more shots leave 0. The first album keeps only three photos, ids 3, 4 and 5, so ids
        // 1 and 2 were dropped.
        for (int i = 0; i < 4; i++) Run("click PreviewBackButton", "click CameraButton", "frames 30");
        Assert.Equal(new[] { 3, 4, 5 }, Gallery.albums[0].photos.Select(p => p.id));
        Assert.Equal(0, GameData.animals.currentARAnimal.amountOfPhotosLeft);

        // With no photos left, the camera button opens the shop on the Elephant instead of taking
        // a shot.
        Run("click PreviewBackButton", "click CameraButton", "frames 5");
        Assert.True(Panel("PurchasePanel").activeSelf);
        Assert.False(Panel("ScreenshotPanel").activeSelf);
        Assert.Equal("Elephant", Panel("PurchasePanel").GetComponent<PurchasePanelScript>().purchaseAnimal);

        Restart();
        Assert.Equal(0, Elephant().amountOfPhotosLeft);
    }

    [Fact]
    public void ChargingSkipsSilverAndGoldenAndStopsAtZero()
    {
        AnimalData elephant = Elephant();
        // Charging 3 from 5 gives 2, and charging 3 from 2 gives 0, not -1.
        elephant.ChargePhoto(3);
        Assert.Equal(2, elephant.amountOfPhotosLeft);
        elephant.ChargePhoto(3);
        Assert.Equal(0, elephant.amountOfPhotosLeft);

        elephant.amountOfPhotosLeft = 2;
        // A silver animal, or a golden user, is charged nothing.
        elephant.SetSilver();
        elephant.ChargePhoto();
        Assert.Equal(2, elephant.amountOfPhotosLeft);

        elephant.isSilver = false;
        User.progress.isGolden = true;
        elephant.ChargePhoto();
        Assert.Equal(2, elephant.amountOfPhotosLeft);
    }

    [Fact]
    public void SavedProgressComesBackAfterARestart()
    {
        // SetBronze(3) adds to the 5 of a fresh start. After Restart the save must give back 8,
        // the tiers, and all six animals.
        Elephant().SetBronze(3);
        User.progress.animals.Find(a => a.prefabName == "Rhino").SetSilver();
        User.progress.isGolden = true;
        User.Save();

        Restart();
        Assert.Equal(8, Elephant().amountOfPhotosLeft);
        Assert.True(Elephant().isBronze);
        Assert.True(User.progress.animals.Find(a => a.prefabName == "Rhino").isSilver);
        Assert.True(User.progress.isGolden);
        Assert.Equal(6, User.progress.animals.Count);
    }

    [Fact]
    public void AnUnknownAlbumOnlyLogs()
    {
        // A name that matches no album is only logged, and the photo stays out of the first album.
        Gallery.AddToAlbum("Holiday", new PhotoData(null, new Texture2D(2, 2)));
        Assert.True(Logged("No album with name: Holiday"));
        Assert.Empty(Gallery.albums[0].photos);
    }
}
