/*
 * Runs the panel of ability buttons. At start it loads ability counts, keeps a button for each
 * ability the level allows, and centres the grid on those buttons. Pressing a button spawns an aim
 * cursor scaled to the ability's range. Once the press leaves the button, drags move the cursor
 * over the ground, and release casts the ability there through CooldownManager and spends one
 * charge. Each AbilityButton owns a reload sprite whose fill follows the cooldown callback, plus a
 * second sprite that, with the collider switched off, marks an ability with no charges. Counts are
 * the free plus bought totals held by AbilitiesManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using UnityEngine;
using System;
using System.Globalization;

public class AbilityPanel : MonoBehaviour
{
    [Header("AbilityPanel: Root")]
    public Transform ButtonsContainer;
    /// <summary>
    /// Screen-space shift added to the touch point while aiming; Start sets it to zero when not on
    /// mobile.
    /// </summary>
    public Vector2 MobileDragCursorOffset;
    public GameObject AimPrefab;

    /// <summary>
    /// Binds one UI button to its ability prefab and its cooldown display. The constructor expects
    /// children named ReloadSprite, ReloadSprite2 and Label under the button.
    /// </summary>
    [Serializable]
    public class AbilityButton
    {
        public AbilityName AbilityName;
        public GameObject Button;
        public AbilitiesBase AbilitiesBase;        
        public UISprite ReloadSprite;
        public UISprite ReloadSprite2;
        /// <summary>
        /// Copied from the ability prefab at construction; it is the divisor that turns remaining
        /// cooldown time into a 0 to 1 fill.
        /// </summary>
        public float CooldownTime;
        public UILabel Amount;
        
        /// <summary>
        /// Tracks whether the reload sprite is held down; it is cleared when the cooldown runs out.
        /// </summary>
        private bool reloadSpritePressed;
        public AbilityButton(GameObject aButton, AbilitiesBase anAbility)
        {
            this.Button = aButton;
            this.AbilitiesBase = anAbility;

            ReloadSprite = Button.transform.Find("ReloadSprite").GetComponent<UISprite>();
            ReloadSprite2 = Button.transform.Find("ReloadSprite2").GetComponent<UISprite>();
            UIEventListener.Get(ReloadSprite.gameObject).onPress += OnReloadSpritePressed;
            // The reload sprite stays hidden until the ability is first cast.
            ReloadSprite.gameObject.SetActive(false);
            CooldownTime = AbilitiesBase.CooldownTime;

            Amount = Button.transform.Find("Label").GetComponent<UILabel>();
        }

        public void OnReloadSpritePressed(GameObject Button, bool pressed)
        {
            reloadSpritePressed = pressed;
        }

        /// <summary>
        /// Casts only when CooldownManager accepts the ability. It then registers the cooldown with
        /// OnReloadTimeChanged as the callback, spawns the ability prefab at startTrans
        /// (AbilityPanel passes the aim cursor), and shows a full reload sprite.
        /// </summary>
        public void InitializeAbility(Transform startTrans)
        {
            if (MonoSingleton<CooldownManager>.get.CanAddAbility(AbilityName))
            {
                MonoSingleton<CooldownManager>.get.AddAbility(AbilityName, CooldownTime, OnReloadTimeChanged);
                Instantiate(AbilitiesBase, startTrans.position, startTrans.rotation);

                OnAbilityInitialized();
            }    
                    
        }
        public void OnAbilityInitialized()
        {
            ReloadSprite.gameObject.SetActive(true);
            ReloadSprite.fillAmount = 1;
        }

        /// <summary>
        /// Called by CooldownManager with the remaining time. With CooldownTime 10 and currentTime
        /// 2.5 the fill is 0.25. At or below zero the sprite is hidden and any held press state is
        /// cleared.
        /// </summary>
        public void OnReloadTimeChanged(float currentTime)
        {
            ReloadSprite.fillAmount = currentTime / CooldownTime;
            if (ReloadSprite.fillAmount <= 0)
            {
                if (reloadSpritePressed)
                {
                    OnReloadSpritePressed(null, false);
                }
                ReloadSprite.gameObject.SetActive(false);
            }
        }
    }

    [HideInInspector]
    private List<AbilityButton> abilities = new List<AbilityButton>();

    /// <summary>
    /// Set once the press has left the button. Until then, drags do not move the cursor and a
    /// release casts nothing.
    /// </summary>
    private bool dragInitialized = false;
    private GameObject aimCursor;
    /// <summary>
    /// The button pressed most recently; it is cleared after each release.
    /// </summary>
    private AbilityButton selectedAbility;

    private Plane groundPlane;
    private GameObject _cameraControl;

    private void Start()
    {
        if (!GameApplication.mobile)
            MobileDragCursorOffset = Vector3.zero;
        // Counts must be loaded before the buttons are built, because CreateButton reads them for
        // the labels and for enabling.
        AbilitiesManager.LoadAbilities();
        InitializeButtons();
        groundPlane = new Plane(Vector3.up, Vector3.zero);
        _cameraControl = Camera.main.transform.parent.gameObject;        
    }

  

    /// <summary>
    /// Инициализация кнопок для абилок в панели.
    /// </summary>
    private void InitializeButtons()
    {
        // Each child of ButtonsContainer must carry a ButtonContent. Children whose ability the
        // level does not offer are hidden; the rest are counted for centring.
        int activeButtons = 0;
        foreach (Transform buttonContainer in ButtonsContainer)
        {             
            NGUITools.SetActive(buttonContainer.gameObject, true);
            var abName = buttonContainer.GetComponent<ButtonContent>().AbilityName;

            if (MonoSingleton<LevelRuntimeBalance>.get.IsAbilityAvailable(abName))
            {
                CreateButton(buttonContainer.gameObject, abName);
                activeButtons++;
            }
            else NGUITools.SetActive(buttonContainer.gameObject, false);
        }
        AdjustButtonsContainer(activeButtons);
    }

    /// <summary>
    /// Wires the press, drag and pressed-out handlers, shows the current charge count, and disables
    /// the button at once when it has no charges.
    /// </summary>
    private void CreateButton(GameObject button, AbilityName abilityName)
    {
        UIEventListener.Get(button).onDrag += OnDrag;
        UIEventListener.Get(button).onPress += OnButtonPress;
        UIEventListener.Get(button).onPressedOut += OnButtonPressedOut;
        AbilitiesBase ab = MonoSingleton<AbilityCollector>.get.GetAbilityByAbilityName(abilityName);
        AbilityButton abilityButton = new AbilityButton(button, ab);        
        
        //сразу обновить количество его способностей в кнопке
        abilityButton.Amount.text = GetAbilityAmount(abilityName).ToString();
        abilities.Add(abilityButton);        
        if (GetAbilityAmount(abilityName) == 0)
            ActivateAbility(abilityButton, false);

        // AbilityName is assigned after the entry joins the list. The lookup matches by GameObject
        // reference, so it finds the first entry for this button.
        var x = abilities.FirstOrDefault(_x => _x.Button == button);
        if (x != null) x.AbilityName = abilityName;

    }

    /// <summary>
    /// Raises the container by half the height the extra rows add, so the stack stays centred. With
    /// 3 buttons and cellHeight 80 the offset is (3 - 1) * 80 / 2 = 80; with one button it is 0.
    /// </summary>
    private void AdjustButtonsContainer(int activeButtons)
    {
        UIGrid g = ButtonsContainer.GetComponent<UIGrid>();
        var offset = (activeButtons - 1) * g.cellHeight / 2;

        var position = ButtonsContainer.transform.localPosition;
        position.y = offset;
        ButtonsContainer.transform.localPosition = position;

        // Asks UIGrid to lay out the visible children again.
        g.repositionNow = true;
    }

    /// <summary>
    /// действие во время перетаскивания кнопки EB
    /// </summary>
    /// <param name="button"></param>
    /// <param name="delta"></param>
    public void OnDrag(GameObject button, Vector2 delta)
    {
        if (aimCursor != null && dragInitialized)
        {
            if (UICamera.currentTouch == null) Debug.LogError(null);
            // The point is lifted another 150 pixels before being projected onto the ground, so
            // the cursor sits above the finger.
            var point = MobileDragCursorOffset + UICamera.lastTouchPosition;
            Vector3 position = MonoSingleton<CameraControl>.get.GetGroundPointAtScreenPoint(point + Vector2.up * 150);
            aimCursor.transform.position = position;
        }
    }


    public void OnButtonPress(GameObject button, bool pressed)
    {
        if (pressed)
        {
            selectedAbility = getAbilityButton(button);

            dragInitialized = false;
            // Spawned high above the scene at y 999; only the first drag after leaving the button
            // brings it down to the ground.
            aimCursor = Instantiate(AimPrefab, Vector3.up * 999, Quaternion.identity) as GameObject;
            // The _Scale child is stretched on x and z to the ability's Range.
            aimCursor.transform.FindChild("_Scale").localScale = new Vector3(selectedAbility.AbilitiesBase.Range, 1, selectedAbility.AbilitiesBase.Range);
        }
        else
        {
            InitializeAbility();
        }
    }

    public void OnButtonPressedOut(GameObject button){   dragInitialized = true; }

    /// <summary>
    /// On release, if the press never left the button, the cursor is only destroyed. Otherwise the
    /// ability is cast at the cursor, the cursor is destroyed, and during the tutorial the Tutorial
    /// on Level_A01 advances from step 6.
    /// </summary>
    private void InitializeAbility()
    {
        if (aimCursor != null)
        {
            if (!dragInitialized) Destroy(aimCursor.gameObject);
            else
            {
                selectedAbility.InitializeAbility(aimCursor.transform);
                Destroy(aimCursor.gameObject);

                if (GUIManager.Get().isTutorial)
                {
                    GameObject level_A01 = GameObject.Find("Level_A01");
                    if (level_A01 != null)
                    {
                        Tutorial tut = level_A01.GetComponent<Tutorial>();
                        if (tut.Step == 6)
                        {
                            tut.NextStep();
                        }
                    }
                }
            }
            
        }

        // Destroy takes effect at the end of the frame, so aimCursor still tests non-null here. A
        // completed drag spends one charge, and when that charge was the last, the button is
        // disabled.
        if (aimCursor != null)
        {
            if (dragInitialized && DecreaseAbilityAmount(selectedAbility.AbilityName))
            {
                ActivateAbility(selectedAbility, false);
            }
        }
        // Both are cleared so the next press starts fresh.
        selectedAbility = null;
        aimCursor = null;
    }

    /// <summary>
    /// Получить кнопку абилку с списка AbilityButton по ссылке на ее гейм обьект.
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    private AbilityButton getAbilityButton(GameObject button)
    {
        // Matches by GameObject name, so buttons need distinct names. Returns the first match, or
        // null when none matches.
        foreach (var ability in abilities)
        {
            if (ability.Button.name == button.name) return ability;
        }
        return null;
    }

    /// <summary>
    /// Free plus bought count for the ability; names outside the four listed give 0.
    /// </summary>
    public int GetAbilityAmount(AbilityName name)
    {
        switch (name.ToString())
        {
            case "AirStrike":
                return AbilitiesManager.FreeAbilities.AirStrike + AbilitiesManager.BoughtAbilities.AirStrike;

            case "ElectricStorm":
                return AbilitiesManager.FreeAbilities.ElectricStorm + AbilitiesManager.BoughtAbilities.ElectricStorm;

            case "SniperShot":
                return AbilitiesManager.FreeAbilities.SniperShot + AbilitiesManager.BoughtAbilities.SniperShot;

            case "OrbitalStrike":
                return AbilitiesManager.FreeAbilities.OrbitalStrike + AbilitiesManager.BoughtAbilities.OrbitalStrike;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Spends one charge through AbilitiesManager and refreshes every label. Returns true only when
    /// the ability's free plus bought total has reached zero; unlisted names return false.
    /// </summary>
    public bool DecreaseAbilityAmount(AbilityName abName)
    {
        AbilitiesManager.Decrease(abName.ToString());
        UpdateAbilitiesAmount();
        switch (abName.ToString())
        {
            case "AirStrike":
                if ((AbilitiesManager.FreeAbilities.AirStrike + AbilitiesManager.BoughtAbilities.AirStrike) == 0)
                {
                    return true;
                }
                break;

            case "ElectricStorm":
                if (AbilitiesManager.FreeAbilities.ElectricStorm + AbilitiesManager.BoughtAbilities.ElectricStorm == 0)
                {
                    return true;
                }
                break;

            case "SniperShot":
                if (AbilitiesManager.FreeAbilities.SniperShot + AbilitiesManager.BoughtAbilities.SniperShot == 0)
                {
                    return true;
                }
                break;

            case "OrbitalStrike":
                if (AbilitiesManager.FreeAbilities.OrbitalStrike + AbilitiesManager.BoughtAbilities.OrbitalStrike == 0)
                {
                    return true;
                }
                break;

            default:
                return false;
        }
        return false;
    }

    /// <summary>
    /// false shows the ReloadSprite2 overlay and turns off the BoxCollider so the button ignores
    /// input; true reverses both.
    /// </summary>
    private void ActivateAbility(AbilityButton button, bool state)
    {
        NGUITools.SetActive(button.ReloadSprite2.gameObject, !state);
        button.Button.GetComponent<BoxCollider>().enabled = state;
    }

    /// <summary>
    /// Rewrites each button's count label with invariant digits and re-enables any button whose
    /// count is above zero. A count of zero is never disabled here; CreateButton and the release
    /// path do that.
    /// </summary>
    public void UpdateAbilitiesAmount()
    {
        foreach (AbilityButton abb in abilities)
        {
            switch (abb.AbilityName.ToString())
            {
                case "AirStrike":
                    int count = AbilitiesManager.FreeAbilities.AirStrike + AbilitiesManager.BoughtAbilities.AirStrike;

                    if (count > 0)
                    {
                        ActivateAbility(abb, true);
                    }
                    abb.Amount.text = count.ToString(CultureInfo.InvariantCulture);
                    break;

                case "ElectricStorm":
                    count = AbilitiesManager.FreeAbilities.ElectricStorm + AbilitiesManager.BoughtAbilities.ElectricStorm;

                    if (count > 0)
                    {
                        ActivateAbility(abb, true);
                    }
                    abb.Amount.text = count.ToString(CultureInfo.InvariantCulture);
                    break;

                case "SniperShot":
                    count = AbilitiesManager.FreeAbilities.SniperShot + AbilitiesManager.BoughtAbilities.SniperShot;

                    if (count > 0)
                    {
                        ActivateAbility(abb, true);
                    }
                    abb.Amount.text = count.ToString(CultureInfo.InvariantCulture);
                    break;

                case "OrbitalStrike":
                    count = AbilitiesManager.FreeAbilities.OrbitalStrike + AbilitiesManager.BoughtAbilities.OrbitalStrike;

                    if (count > 0)
                    {
                        ActivateAbility(abb, true);
                    }

                    abb.Amount.text = count.ToString(CultureInfo.InvariantCulture);
                    break;

            }
        }
    }
}
