/*
 * Drives the first-level tutorial as a numbered step sequence. Start finds its panels and arrows
 * by name, hides the ability panel and enters step 1. NextStep increments Step and runs that
 * step's setup. Steps 2 and 5 are completed by polling in Update. Steps 3 and 4 are advanced by
 * UpgradePanel when it opens and when an upgrade is bought. Arrows are revealed by moving them to
 * preset local positions and hidden by deactivating them.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject ArrowRoad;
    public GameObject ArrowBase;
    public GameObject ArrowTurret;
    public GameObject ArrowAbility;
    public GameObject ArrowTurret2;
    public GameObject ArrowUpgrade;

    private UIPanel _messageWeapon;
    private UIPanel _messageUpgrade;
    private UIPanel _messageAbility;

    private GameObject _abilityPanel;
    private GameObject _selectedCreep;
    private GameObject _waves;

    public int Step;

    /// <summary>
    /// Local positions that bring each arrow into view; the arrows sit elsewhere until their step
    /// moves them here.
    /// </summary>
    private Vector3 _arrowTurretPosition = new Vector3(0, 125, 0);
    private Vector3 _arrowBasePosition = new Vector3(-1.265662f, 0.2586479f, 0);
    private Vector3 _arrowAbilityPosition = new Vector3(-113, 0, 0);
    private Vector3 _arrowRoadPosition = new Vector3(0.2854111f, 0.2586511f, -6.592525f);
    private Vector3 _arrowTurret2Position = new Vector3(4.104277f, 11.64094f, 9.041159f);
    private Vector3 _arrowUpgradePosition = new Vector3(0, -120, 0);

    void Start()
    {
        _waves = GameObject.Find("Waves");
        _abilityPanel = GameObject.Find("PanelAbilities");
        _messageWeapon = GameObject.Find("PanelMessageTutorial_1").GetComponent<UIPanel>();
        _messageUpgrade = GameObject.Find("PanelMessageTutorial_2").GetComponent<UIPanel>();
        _messageAbility = GameObject.Find("PanelMessageTutorial_3").GetComponent<UIPanel>();
        ArrowTurret = GameObject.Find("ArrowTurret");
        ArrowBase = GameObject.Find("ArrowBase");
        ArrowAbility = GameObject.Find("ArrowAbility");
        ArrowRoad = GameObject.Find("ArrowRoad");
        ArrowTurret2 = GameObject.Find("ArrowTurret2");
        _abilityPanel.SetActive(false);
        NextStep();
    }

    void Update()
    {
        // Step 2 finishes once credits reach 100; the player is then given 100 more, e.g. 100
        // becomes 200.
        if (Step == 2 && MonoSingleton<ResourceManager>.Get().GetResource(ResourceType.Credits).CurrentAmount >= 100)
        {
            MonoSingleton<ResourceManager>.Get().AddResourceAmount(ResourceType.Credits, 100);
            NextStep();
        }
        // The creep is looked up by clone name on one frame, and the step advances on a later
        // frame after it is found. Step is then 6, so this block stops running.
        if (Step == 5)
        {
            if (_selectedCreep == null)
            {
                _selectedCreep = GameObject.Find("chinch_01_prefab(Clone)");
            }
            else
            {
                NextStep();
            }
        }
    }

    public void NextStep()
    {
        // Step grows past 7 on further calls, but the default case then does nothing.
        Step++;
        switch (Step)
        {
            case 1:
                WeaponTutorial();
                break;
            case 2:
                WaitForGold();
                break;
            case 3:
                UpgradeTutorial();
                break;
            case 4:
                UpgradePanel();
                break;
            case 5:
                WaitForCreeps();
                break;
            case 6:
                AbilityTutorial();
                break;
            case 7:
                EndTutorial();
                break;
            default:
                return;
        }
    }

    private void WeaponTutorial()
    {
        Debug.Log("Tutorial: (" + Step + ") Weapon");
        _messageWeapon.alpha = 1;
        ArrowTurret.transform.localPosition = _arrowTurretPosition;
        ArrowBase.transform.localPosition = _arrowBasePosition;
    }

    private void WaitForGold()
    {
        Debug.Log("Tutorial: (" + Step + ") Wait gold");
        ArrowTurret.SetActive(false);
        ArrowBase.SetActive(false);
        _messageWeapon.gameObject.SetActive(false);
    }

    private void UpgradeTutorial()
    {
        Debug.Log("Tutorial: (" + Step + ") Upgrade");
        if (ArrowTurret2 == null)
        {
            ArrowTurret2 = GameObject.Find("ArrowTurret2");
        }
        ArrowTurret2.transform.localPosition = _arrowTurret2Position;
        _messageUpgrade.alpha = 1;
        // If the upgrade panel is already open, step 4 starts immediately, since UpgradePanel.Show
        // only advances from step 3.
        if (GameObject.Find("PanelUpgrade"))
        {
            NextStep();
        }
    }

    private void UpgradePanel()
    {
        Debug.Log("Tutorial: (" + Step + ") Upgrade panel");
        if (ArrowUpgrade == null)
        {
            ArrowUpgrade = GameObject.Find("ArrowUpgrade");
        }
        // ArrowUpgrade is first assigned here, so step 5 (WaitForCreeps) depends on step 4 having
        // run.
        ArrowUpgrade.transform.localPosition = _arrowUpgradePosition;
    }

    private void WaitForCreeps()
    {
        _messageUpgrade.gameObject.SetActive(false);
        ArrowUpgrade.SetActive(false);
        ArrowTurret2.SetActive(false);
    }

    private void AbilityTutorial()
    {
        _abilityPanel.SetActive(true);
        ArrowAbility.transform.localPosition = _arrowAbilityPosition;
        ArrowRoad.transform.localPosition = _arrowRoadPosition;
        // Rotates the road arrow to lie flat over the road for the ability step.
        ArrowRoad.transform.localEulerAngles = new Vector3(90f, 180f, 0f);
        _messageAbility.alpha = 1;
    }

    private void EndTutorial()
    {
        Debug.Log("Tutorial: (" + Step + ") End");
        ArrowAbility.SetActive(false);
        ArrowRoad.SetActive(false);
        _messageAbility.gameObject.SetActive(false);
    }
}
