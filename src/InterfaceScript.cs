using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Prototype;

/// <summary>
/// Scene UI controller on the "Canvas" object. Its children are the panels (found by name, also
/// while inactive), "Fade" and "Dialog"; every button click comes here by the button's name.
/// </summary>
public class InterfaceScript : MonoBehaviour
{
    public static InterfaceScript instance;

    public GamePanelScript gamePanelScript;
    public EventSystem eventSystem;
    public FadeScript fade;
    public DialogScript dialog;

    PurchasePanelScript purchasePanelScript
    {
        get { return transform.Find("PurchasePanel").GetComponent<PurchasePanelScript>(); }
    }

    void Awake()
    {
        instance = this;

        // Passing true also finds the game panel while it is inactive.
        gamePanelScript = GetComponentInChildren<GamePanelScript>(true);
        eventSystem = FindObjectOfType<EventSystem>();
        fade = transform.Find("Fade").GetComponent<FadeScript>();
        dialog = transform.Find("Dialog").GetComponent<DialogScript>();
    }

    void OnDestroy()
    {
        // Each scene has its own Canvas; only clear the reference if it is still this one.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Switches the child panel of that name on or off; transform.Find also finds inactive panels.
    /// </summary>
    public void SetPanelActive(string aPanelName, bool aState)
    {
        Debug.Log("[InterfaceScript] SetPanelActive(). Panel was " + aPanelName + ", state was " + aState);
        transform.Find(aPanelName).gameObject.SetActive(aState);
    }

    public void OnButton(GameObject aButtonObject)
    {
        OnButton(aButtonObject.name);
    }

    public void OnButton(string aButtonName)
    {
        Debug.Log("[InterfaceScript] OnButton(). Button was " + aButtonName);

        switch (aButtonName)
        {
            // Splash and menu
            case "SplashButton":
                SetPanelActive("SplashPanel", false);
                SetPanelActive("MenuPanel", true);
                break;
            case "ElephantButton":
            case "RhinoButton":
            case "LemurButton":
            case "PangolinButton":
            case "JaguarButton":
            case "GrizzlyButton":
                // "ElephantButton" picks the animal "Elephant" for the Game scene.
                User.progress.GetAnimal(aButtonName.Replace("Button", string.Empty), UserDataProgress.StoreAsTypes.AR);
                Game.LoadScene();
                break;

            // Game
            case "CameraButton":
                // Without photos left (and no unlimited photos) the shop opens on this animal.
                if (GameData.animals.currentARAnimal.amountOfPhotosLeft == 0 && !GameData.animals.currentARAnimal.isSilver && !User.progress.isGolden)
                {
                    XFacebook.routeToShop = "NoPhotosLeft";
                    SetPanelActive("PurchasePanel", true);
                    purchasePanelScript.SetPurchaseSet(GameData.animals.currentARAnimal.prefabName);
                }
                else
                {
                    // The game panel is hidden so the photo shows no buttons.
                    SetPanelActive("GamePanel", false);
                    SetPanelActive("ScreenshotPanel", true);
                }
                break;
            case "SelfieButton":
                SelfieMode.Toggle();
                break;
            case "ShopButton":
                XFacebook.routeToShop = "ShopButton";
                SetPanelActive("PurchasePanel", true);
                purchasePanelScript.ResetPurchaseSet();
                break;

            // Screenshot and preview
            case "ScreenshotDoneButton":
                SetPanelActive("ScreenshotPanel", false);
                SetPanelActive("PreviewPanel", true);
                break;
            case "PreviewBackButton":
                SetPanelActive("PreviewPanel", false);
                SetPanelActive("GamePanel", true);
                break;
            case "PreviewShareButton":
                // EvaluateLogin shows the waiting panel; logged in, the share panel replaces it.
                if (XFacebook.EvaluateLogin())
                {
                    SetPanelActive("WaitingPanel", false);
                    SetPanelActive("SupportSharePanel", true);
                }
                else
                {
                    XFacebook.DelayLogin();
                }
                break;

            // Shop
            case "PurchaseAnimalPreviousButton":
            case "PurchasePanelDragRightButton":
                purchasePanelScript.PreviousPurchaseAnimal();
                break;
            case "PurchaseAnimalNextButton":
            case "PurchasePanelDragLeftButton":
                purchasePanelScript.NextPurchaseAnimal();
                break;
            case "PurchaseBronzeButton":
            case "PurchaseBronzeBackgroundButton":
                XNativePlugins.Buy(GameData.animals.currentShopAnimal.bronzeProductID);
                break;
            case "PurchaseSilverButton":
            case "PurchaseSilverBackgroundButton":
                XNativePlugins.Buy(GameData.animals.currentShopAnimal.silverProductID);
                break;
            case "PurchaseGoldButton":
            case "PurchaseGoldBackgroundButton":
                XNativePlugins.Buy(GameData.animals.goldProductID);
                break;
            case "PurchaseBackButton":
                SetPanelActive("PurchasePanel", false);
                break;

            // Sharing
            case "SupportShareUploadButton":
                // The upload's success or failure closes the waiting panel again.
                SetPanelActive("SupportSharePanel", false);
                SetPanelActive("WaitingPanel", true);
                XFacebook.LogAppEvent(XFacebook.AppEvents.ClickSupportUs);
                XFacebook.PrepareUploadToAlbum();
                break;
            case "SupportShareLearnMoreButton":
                XFacebook.LogAppEvent(XFacebook.AppEvents.ClickLearnMore);
                Application.OpenURL(GameData.partners.mainPartner.websiteURL);
                break;
            case "SupportShareBackButton":
                SetPanelActive("SupportSharePanel", false);
                break;
            case "WaitingBackButton":
                SetPanelActive("WaitingPanel", false);
                break;
        }
    }

    /// <summary>
    /// Sprite from Resources by path, e.g. "CircleGold" or "Animals/ElephantIcon".
    /// </summary>
    public Sprite GetSprite(string aName)
    {
        return Resources.Load<Sprite>(aName);
    }

    /// <summary>
    /// Pops each direct child of the object in: from 90% to full scale in a quarter second.
    /// </summary>
    public void PlayXTweens(GameObject aGameObject)
    {
        foreach (Transform child in aGameObject.transform)
        {
            child.localScale = Vector3.one * 0.9f;
            child.DOScale(Vector3.one, 0.25f);
        }
    }
}
