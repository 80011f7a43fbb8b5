/*
 * Drives the panels through the host. The tests cover button wiring and greying, Tab and Return
 * navigation, how swipes map to directions, Submit skipping intros, and objects turning to face
 * the camera. Most tests first run 120 frames so the preloader hands over to the splash before any
 * click. The first test also builds a panel by hand and calls its script directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
    [Fact]
    public void PanelsWireTheirButtonsOnEnableClearThemOnDisableAndGreyTheirFields()
    {
        // The splash button must carry an EventTrigger while its panel is enabled, and must have
        // lost it once clicked.
        Run("frames 120");
        GameObject splashButton = Panel("SplashPanel").transform.Find("SplashButton").gameObject;
        Assert.NotNull(splashButton.GetComponent<EventTrigger>());
        Run("click SplashButton");
        Assert.True(Logged("OnButton(). Button was SplashButton"));
        Assert.Null(splashButton.GetComponent<EventTrigger>());

        // The panel is made inactive before PanelScript and the children are added, so its enable
        // step runs only at SetActive(true) below, after the field and buttons exist.
        var panel = new GameObject("FormPanel", typeof(RectTransform));
        panel.SetActive(false);
        var form = panel.AddComponent<PanelScript>();
        form.sequenceRunOnce = true;
        var field = new GameObject("Name").AddComponent<InputField>();
        field.transform.SetParent(panel.transform);
        var text = new GameObject("Text").AddComponent<Text>();
        text.transform.SetParent(field.transform);
        var help = new GameObject("HelpButton").AddComponent<Button>();
        help.transform.SetParent(panel.transform);
        form.SetButton(help.gameObject);
        var button = new GameObject("OkButton").AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.transform.SetParent(panel.transform);

        panel.SetActive(true);
        // DisableButtons must make OkButton non-interactable, stop its Image taking raycasts so a
        // click misses, and grey the field's Text. EnableButtons undoes all three.
        form.DisableButtons();
        Assert.False(button.interactable);
        Assert.False(button.GetComponent<Image>().raycastTarget);
        Assert.Equal(Color.grey, text.color);
        Assert.False(EventSystem.Click(button.gameObject));
        form.EnableButtons();
        Assert.True(EventSystem.Click(button.gameObject));
        Assert.True(Logged("Button was OkButton"));
        Assert.True(field.interactable);
        Assert.Equal(Color.white, text.color);

        // With sequenceRunOnce set, a second enable must not log StartSequence again, so the count
        // before and after the toggle must match.
        Run("frames 2");
        Assert.True(form.sequenceRanOnce);
        int starts = log.FindAll(l => l == "[PanelScript] StartSequence().").Count;
        panel.SetActive(false);
        panel.SetActive(true);
        Assert.Equal(starts, log.FindAll(l => l == "[PanelScript] StartSequence().").Count);
    }

    [Fact]
    public void TabMovesTheSelectionAndReturnPressesIt()
    {
        // GetAllSelectableObjects is called by hand to fill the list that Tab steps through.
        // CheckTabNavigation is also called by hand after each key to act on it.
        Run("frames 120", "click SplashButton", "frames 10");
        var menu = Panel("MenuPanel").GetComponent<MenuPanelScript>();
        menu.GetAllSelectableObjects();
        EventSystem events = InterfaceScript.instance.eventSystem;

        // Tab goes forward, first to PangolinButton and then to ElephantButton.
        Run("hold Tab", "up Tab");
        menu.CheckTabNavigation();
        Assert.Equal("PangolinButton", events.currentSelectedGameObject.name);
        Run("hold Tab", "up Tab");
        menu.CheckTabNavigation();
        Assert.Equal("ElephantButton", events.currentSelectedGameObject.name);

        // With LeftShift held, two Tab steps from ElephantButton end on PangolinButton. Shift is
        // released before Return.
        Run("hold LeftShift", "hold Tab", "up Tab");
        menu.CheckTabNavigation();
        Run("hold Tab", "up Tab");
        menu.CheckTabNavigation();
        Assert.Equal("PangolinButton", events.currentSelectedGameObject.name);
        Run("up LeftShift");

        // Return presses whatever is selected, so the log names PangolinButton.
        Run("hold Return", "up Return");
        menu.CheckTabNavigation();
        Assert.True(Logged("OnButton(). Button was PangolinButton"));
    }

    [Fact]
    public void SwipesBecomeDirectionButtons()
    {
        // Each swipe gives dx and dy in pixels. -300 0 is Left, 300 20 is Right, 10 300 is Up and
        // 0 -300 is Down. The diagonal 200 200 has equal parts and also counts as Up, which is why
        // Up is logged twice.
        Run("frames 120", "swipe SplashPanel -300 0", "swipe SplashPanel 300 20", "swipe SplashPanel 10 300", "swipe SplashPanel 0 -300", "swipe SplashPanel 200 200");
        foreach (string direction in new[] { "Left", "Right", "Up", "Down" })
            Assert.True(Logged("Button was SplashPanelDrag" + direction + "Button"), direction);
        Assert.Equal(2, log.FindAll(l => l.EndsWith("Button was SplashPanelDragUpButton")).Count);
    }

    [Fact]
    public void SubmitSkipsTheMenuAndTheShopIntroWithAFadeFromWhite()
    {
        // Submit during the menu's intro fades from white and leaves ElephantButton already
        // showing. The same key in the shop gives a second fade and ends the purchase panel's
        // sequence.
        Run("frames 120", "click SplashButton", "key Submit");
        Assert.True(Logged("Fade was FadeFromWhite"));
        Assert.True(Panel("MenuPanel").transform.Find("ElephantButton").gameObject.activeSelf);

        Run("click ElephantButton", "frames 10", "click ShopButton", "key Submit");
        Assert.Equal(2, log.FindAll(l => l.EndsWith("Fade was FadeFromWhite")).Count);
        Assert.False(Panel("PurchasePanel").GetComponent<PurchasePanelScript>().sequenceInProgress);
    }

    [Fact]
    public void TurningToTheCameraFlattensTheChosenAxes()
    {
        // The camera is at (0, 2, -2) and the object at the origin, so the direction to the camera
        // is (0, 2, -2). Flattening y gives (0, 0, -2), normalised to (0, 0, -1), while the
        // unflattened object faces (0, 0.707, -0.707).
        var cam = new GameObject("Cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 2, -2);
        var upright = new GameObject("Upright").AddComponent<TurnToCamOnCreation>();
        Scenes.Set(upright, "yAxisFlatten", true);
        upright.TurnToCam();
        Assert.Equal(new Vector3(0, 0, -1), upright.transform.forward);

        var free = new GameObject("Free").AddComponent<TurnToCamOnCreation>();
        free.TurnToCam();
        Assert.Equal(new Vector3(0, 2, -2).normalized, free.transform.forward);
    }
}
