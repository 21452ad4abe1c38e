/*
 * Popup for a selected gun platform that offers upgrade and sell. Show stores the platform, shows
 * its attack range, fills the price labels, opens the panel and subscribes to credit changes so
 * the labels stay current. Both buttons act on the stored platform and then close the panel.
 * Input-context changes hide either just the range or the whole panel. Steps of the Level_A01
 * tutorial are advanced from Show and from a successful upgrade.
 */
using UnityEngine;

public class UpgradePanel : MonoBehaviour
{
    public GameObject UpgradeButton;
    public GameObject SellButton;

    public UILabel UpgradeLabel;
    public UILabel SellLabel;

    public UISprite MessageWindowSprite;

    private PlatformGround platform;
    private UIImageButton upgradeUIButton;
    private GameObject panelObject;

    private void Awake()
    {
        // Kept so Hide can close the panel through ScreenChanger.
        this.panelObject = this.gameObject;

        upgradeUIButton = UpgradeButton.GetComponent<UIImageButton>();
        UIEventListener.Get(UpgradeButton).onClick += OnUpgradeButtonClick;
        UIEventListener.Get(SellButton).onClick += OnSellButtonClick;
    }

    void Start()
    {
        InputContext.InputContextChanged += new InputContextChangedDelegate(OnInputContextChanged);
        MonoSingleton<ResourceManager>.Get().AddResourceChangedDelegate(this.onCreditsAmountChanged);
    }

    void OnDestroy()
    {
        // A new delegate for the same method on the same instance compares equal, so this removes
        // the handler added in Start.
        InputContext.InputContextChanged -= new InputContextChangedDelegate(OnInputContextChanged);
    }

    public void Show(PlatformGround aPlatform)
    {
        this.platform = aPlatform;

        platform.Gun.SetAttackRangeVisible(true);
        SetLabels();
        MonoSingleton<ScreenChanger>.Get().ShowPanel(this.gameObject);
        MonoSingleton<ResourceManager>.Get().AddResourceChangedDelegate(this.onCreditsAmountChanged);
        if (GUIManager.Get().isTutorial)
        {
            GameObject tut = GameObject.Find("Level_A01");
            Tutorial tutorial = tut.GetComponent<Tutorial>();
            if (tutorial.Step == 3)
            {
                tutorial.NextStep();
            }
        }
    }
    private void SetLabels()
    {
        int upgradePrice = platform.Gun.GetUpgradePrice();
        // A price of 0 shrinks the window to height 42 and hides the upgrade line; otherwise the
        // window is 64 tall.
        if (upgradePrice == 0)
        {
            MessageWindowSprite.height = 42;
            UpgradeLabel.enabled = false;
        }
        else
        {
            MessageWindowSprite.height = 64;
            UpgradeLabel.enabled = true;
            UpgradeLabel.text = "Upgrade price: ";
            if (!MonoSingleton<ResourceManager>.Get().IsEnoughResource(ResourceType.Credits, upgradePrice))
            {
                // NGUI colour tag: with too few credits the number shows red, e.g. "Upgrade price:
                // [ff0000]150".
                UpgradeLabel.text += "[ff0000]";
            }
            UpgradeLabel.text += upgradePrice.ToString();
        }
        SellLabel.text = "Selling price: " + platform.Gun.GetSellPrice().ToString();
    }

    public void Hide(bool hideOnlyRange)
    {
        // Hide(true) only hides the range and forgets the platform; the panel stays open and the
        // credit handler stays subscribed.
        if (platform != null)
        {
            platform.Gun.SetAttackRangeVisible(false);
            platform = null;
        }
        if (!hideOnlyRange)
        {
            MonoSingleton<ResourceManager>.Get().RemoveResourceChangedDelegate(this.onCreditsAmountChanged);
            if (panelObject != null)
            {
                MonoSingleton<ScreenChanger>.Get().HidePanel(panelObject);
            }
        }
    }


    public void OnUpgradeButtonClick(GameObject button)
    {
        if (platform != null)
        {
            int upgradePrice = platform.Gun.GetUpgradePrice();

            // With too few credits a message is shown, but the panel still closes below.
            if (!MonoSingleton<ResourceManager>.Get().IsEnoughResource(ResourceType.Credits, upgradePrice))
            {
                GUIManager.Get().ShowMessage("[ff0000]Not enough credits");
            }
            else
            {
                MonoSingleton<ResourceManager>.Get().RemoveResourceAmount(ResourceType.Credits, upgradePrice);
                // Credits are deducted before the platform performs the upgrade.
                platform.OnTowerUpgradeClicked(null);

                if (GUIManager.Get().isTutorial)
                {
                    GameObject tut = GameObject.Find("Level_A01");
                    Tutorial tutorial = tut.GetComponent<Tutorial>();
                    if (tutorial.Step == 4)
                    {
                        tutorial.NextStep();
                    }
                }
            }
        }
        Hide(false);
    }
    public void OnSellButtonClick(GameObject go)
    {
        if (platform != null)
        {
            // During the tutorial, selling is refused before step 6. The early return also skips
            // Hide, so the panel stays open.
            if (GUIManager.Get().isTutorial)
            {
                GameObject tut = GameObject.Find("Level_A01");
                Tutorial tutorial = tut.GetComponent<Tutorial>();
                if (tutorial.Step < 6)
                {
                    return;
                }
            }
            // The sell price is credited before the platform removes the gun.
            MonoSingleton<ResourceManager>.Get().AddResourceAmount(ResourceType.Credits, platform.Gun.GetSellPrice());
            platform.OnTowerSellClicked(null);
        }
        Hide(false);

    }


    /// <summary>
    /// Only World input matters. If InputContext.IsTurret is Turret, just the range is hidden;
    /// otherwise the whole panel closes. Other input types are ignored.
    /// </summary>
    public void OnInputContextChanged(InputType inputType)
    {
        // hide widget with upgrade/sell 
        if (inputType == InputType.World && InputContext.IsTurret == InputType.Turret)
        {
            Hide(true);
        }
        else if (inputType == InputType.World && InputContext.IsTurret != InputType.Turret)
        {
            Hide(false);
        }
    }

    /// <summary>
    /// Refreshes the prices while a platform is shown, so the upgrade price turns red and back.
    /// </summary>
    private void onCreditsAmountChanged(Resource resource)
    {
        // The platform is null after any Hide, so this guard keeps SetLabels from running with no
        // gun to price.
        if (resource.Type == ResourceType.Credits && platform != null)
            SetLabels();
    }
}
