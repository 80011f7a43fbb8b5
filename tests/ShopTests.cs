/*
 * Works the purchase panel from the Game scene. The tests page between the animals and the gold
 * set, check what each page shows for the animal's and the user's tier, and buy with the store
 * either refusing or paying. The constructor enters with the Elephant, so every test starts there.
 * The helpers read panel children by path.
 */
using System.Linq;
using Facebook.Unity;
using Prototype;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShopTests : GameTest
{
    public ShopTests() { EnterGame("Elephant"); }

    static Transform Shop() { return Panel("PurchasePanel").transform; }
    static bool Shown(string aPath) { return Shop().Find(aPath).gameObject.activeSelf; }
    static string Text(string aPath) { return Shop().Find(aPath).GetComponent<TextMeshProUGUI>().text; }
    static string Circle() { return Shop().Find("Navigation/Circle").GetComponent<Image>().sprite.name; }
    static AnimalData Elephant() { return User.progress.animals.Find(a => a.prefabName == "Elephant"); }

    [Fact]
    public void BrowsingGoesRoundTheAnimalsAndGoldAndTheStoreAnswersUnpaid()
    {
        Run("click ShopButton", "frames 10");
        // The header must be the localised text rather than its key, so it starts with Buy. The
        // Elephant starts at 5 photos with the bronze circle.
        Assert.Equal(XLocalization.Get("BuyElephantIAPSText"), Text("Navigation/Header"));
        Assert.StartsWith("Buy", Text("Navigation/Header"));
        Assert.Equal("5", Text("Navigation/Value"));
        Assert.Equal("CircleBronze", Circle());
        Assert.Equal("ElephantLogo", Shop().Find("PurchaseLogo").GetComponent<Image>().sprite.name);

        // Previous from the Elephant lands on the gold set, which shows no photo count.
        Run("click PurchaseAnimalPreviousButton");
        Assert.Equal(XLocalization.Get("BuyGoldIAPText"), Text("Navigation/Header"));
        Assert.False(Shown("Navigation/Value"));
        Assert.True(Shown("PurchaseSetGold"));
        Assert.False(Shown("PurchaseSetBronze"));

        // Two left swipes step to the Rhino.
        Run("swipe PurchasePanel -300 0", "swipe PurchasePanel -300 10");
        Assert.Equal("Rhino", Shop().GetComponent<PurchasePanelScript>().purchaseAnimal);
        // Without PayForTest the store does not pay. Photos stay at 5, a dialog shows and no
        // purchase is logged.
        Run("click PurchaseAnimalPreviousButton", "click PurchaseBronzeButton");
        Assert.Equal(5, Elephant().amountOfPhotosLeft);
        Assert.True(Panel("Dialog").activeSelf);
        Assert.Empty(FB.loggedPurchases);
    }

    [Fact]
    public void APaidBronzeSetAddsPhotosLogsThePurchaseAndSaves()
    {
        // PayForTest(true) makes the store pay, so bronze takes 5 photos to 10. One purchase is
        // logged with its product id and the route that led to the shop.
        Billing.PayForTest(true);
        Run("click ShopButton", "click PurchaseBronzeButton");
        Assert.Equal(10, Elephant().amountOfPhotosLeft);
        Assert.Equal("10", Text("Navigation/Value"));
        var purchase = FB.loggedPurchases.Single();
        Assert.Equal("com.game.elephant.bronze", purchase.parameters["productID"]);
        Assert.Equal("ShopButton", purchase.parameters["routeToPurchase"]);

        Run("click PurchaseSilverButton", "click PurchaseAnimalPreviousButton", "click PurchaseGoldButton");
        Assert.True(Elephant().isSilver);
        Assert.True(User.progress.isGolden);
        // The photo count and gold must come back from the save after a restart.
        Restart();
        Assert.Equal(10, Elephant().amountOfPhotosLeft);
        Assert.True(User.progress.isGolden);
    }

    [Fact]
    public void PagesShowTheTierOfTheAnimalAndOfTheUser()
    {
        Run("click ShopButton");
        var shop = Shop().GetComponent<PurchasePanelScript>();
        // Photo counts are set directly and UpdatePurchaseSet is called to redraw. 1 left gives
        // the one-left circle and the singular label, and 0 gives the empty circle.
        Elephant().amountOfPhotosLeft = 1;
        shop.UpdatePurchaseSet();
        Assert.Equal("CircleOneLeft", Circle());
        Assert.Equal(XLocalization.Get("PhotoText"), Text("Navigation/Photos"));
        Elephant().amountOfPhotosLeft = 0;
        shop.UpdatePurchaseSet();
        Assert.Equal("CircleEmpty", Circle());

        // A silver animal shows an infinite count and bronze as unlocked, with no silver button.
        Elephant().SetSilver();
        shop.UpdatePurchaseSet();
        Assert.Equal("CircleSilver", Circle());
        Assert.False(Shown("Navigation/Value"));
        Assert.True(Shown("Navigation/InfiniteIcon"));
        Assert.True(Shown("PurchaseSetBronze/Unlocked"));
        Assert.False(Shown("PurchaseSetSilver/PurchaseSilverButton"));

        // The user's gold sets the circle even though the animal is not silver. On the gold page
        // the buy button is hidden.
        Elephant().isSilver = false;
        User.progress.isGolden = true;
        shop.UpdatePurchaseSet();
        Assert.Equal("CircleGold", Circle());
        shop.PreviousPurchaseAnimal();
        Assert.True(Shown("Navigation/GoldDescription"));
        Assert.True(Shown("PurchaseSetGold/Unlocked"));
        Assert.False(Shown("PurchaseSetGold/PurchaseGoldButton"));

        // After an unknown animal name, purchaseAnimal must still read Elephant.
        shop.SetPurchaseSet("Dodo");
        Assert.Equal("Elephant", shop.purchaseAnimal);
    }
}
