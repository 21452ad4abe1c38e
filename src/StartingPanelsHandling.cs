/*
 * Decides at level start which intro cards to show: a tutorial offer when a Level_A01 object with
 * LevelEntry exists, and a new-weapon or new-ability card for listed levels whose item has not
 * been seen. Seen items are stored as PlayerPrefs keys named after the weapon or ability. Cards
 * chain from tutorial to weapon to ability, each OK handler opening the next, and the last one
 * unpauses. While any card is pending, the buttons are disabled for one second before the game is
 * paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartingPanelsHandling : PanelBase {

	public List<GameObject> Buttons = new List<GameObject>();
	
	public UIPanel TutorialPanel;
	public UIPanel NewWeaponPanel;
	public UIPanel NewAbilityPanel;
	
	public LevelEntry Entry;
	
	public UISprite AbilitySprite;
	public UILabel AbilityName;
	
	public UISprite WeaponSprite;
	public UILabel WeaponName;
	public GameObject FaderSprite;
	
	private bool ShowAbility;
	private bool ShowWeapon;
	private bool ShowTutorial;
	
	private string _abilityName;
	private string _abilitySprite;
	
	private string _weaponName;
	private string _weaponSprite;

	private IEnumerator Start()
	{
		FaderSprite = ScreenChanger.instance.gameObject.transform.Find("FaderSprite").gameObject;
		
		// Waits until ScreenChanger's OnLevelWasLoaded clears the flag; its fade-in may still be
		// running.
		while (ScreenChanger.instance.changeSceneIsRunning)
			yield return new WaitForFixedUpdate();
					
		var levelEntry = GameObject.Find("Level_A01");
		Entry = levelEntry == null ? null : levelEntry.GetComponent<LevelEntry>();
		// The tutorial is offered only where a Level_A01 object carries a LevelEntry.
		if (Entry != null)
			ShowTutorial = true;
		
		switch (Application.loadedLevelName)
		{
		  	case "Level_A01":
		  		_weaponName = "Machine gun";
				_weaponSprite = "1. MachineGun";
			    break;
		  	case "Level_A03":
		  		_weaponName = "Flame thrower";
				_weaponSprite = "2. FlameThrower";
			    break;
			case "Level_A04":
		  		_weaponName = "Slower";
				_weaponSprite = "5. Temporal";
			    break;
		  	case "Level_A05":
		  		_weaponName = "Tesla";
				_weaponSprite = "3. Tesla";
			    break;
		  	case "Level_A11":
		  		_weaponName = "Missile Turret";
				_weaponSprite = "7. Rocket";
			    break;
		  	case "Level_A10":
		  		_weaponName = "Biogun";
				_weaponSprite = "4. Biogun";
			    break;
		  	case "Level_A14":
		  		_weaponName = "Laser";
				_weaponSprite = "6. Laser";
			    break;
		  	case "Level_A17":
		  		_weaponName = "Blaster";
				_weaponSprite = "8. Blaster";
			    break;
		  	default: break;
		};
				
		// For example, on Level_A03 with no "Flame thrower" key saved, ShowWeapon becomes true;
		// unlisted levels leave the names null and show no card.
		if (!string.IsNullOrEmpty(_weaponName) && !string.IsNullOrEmpty(_weaponSprite) && !PlayerPrefs.HasKey(_weaponName))
			ShowWeapon = true;

		switch (Application.loadedLevelName)
		{
		  	case "Level_A01":
		  		_abilityName = "Air strike";
				_abilitySprite = "airstrike";
			    break;
		  	case "Level_A02":
		  		_abilityName = "Electric Storm";
				_abilitySprite = "electric_storm";
			    break;
		  	case "Level_A03":
		  		_abilityName = "Sniper Shot";
				_abilitySprite = "sniper_shot";
			    break;
		  	case "Level_A04":
		  		_abilityName = "Orbital Strike";
				_abilitySprite = "orbital_strike";
			    break;
	  		default: break;
		};
		
		if (!string.IsNullOrEmpty(_abilityName) && !string.IsNullOrEmpty(_abilitySprite) && !PlayerPrefs.HasKey(_abilityName))
			ShowAbility = true;

		// Buttons are disabled now and enabled again by DelayedPause one second later, once the
		// game is paused.
		if (ShowAbility || ShowWeapon || ShowTutorial)
		{
			ActiveButtons(false);
			StartCoroutine(DelayedPause());
		}
		
		if (ShowTutorial)
		{
			Debug.Log("show tutorial");
			TutorialPanel.alpha = 1f;
		}
		else if (ShowWeapon)
		{
			ShowWeaponInfo();
		}
		else if (ShowAbility)
		{
			ShowAbilityInfo();
		}
		else
		{
			Unpause();
		}
		
		// Cards not needed are deactivated; the ones still to be shown stay active and are
		// revealed by their alpha.
		if (!ShowTutorial)
		{
			NGUITools.SetActive(TutorialPanel.gameObject, false);
		}
		
		if (!ShowWeapon)
		{
			NGUITools.SetActive(NewWeaponPanel.gameObject, false);
		}

		if (!ShowAbility)
		{
			NGUITools.SetActive(NewAbilityPanel.gameObject, false);
		}
	}
	
	public void TutorialButtonOk()
	{
		// Adds the Tutorial component that GunPanel looks for on the level object, then continues
		// the chain just as Cancel does.
		Entry.gameObject.AddComponent<Tutorial>();
		TutorialButtonCancel();
		GUIManager.Get().isTutorial = true;
	}
	
	public void TutorialButtonCancel()
	{
		NGUITools.SetActive(TutorialPanel.gameObject, false);
		if (ShowWeapon)
		{
			ShowWeaponInfo();
		}
		else if (ShowAbility)
		{
			ShowAbilityInfo();
		}
		else
		{
			Unpause();
		}
	}
	
	public void WeaponButtonOk()
	{
		if (ShowAbility)
		{
			// The weapon card is made transparent before the ability card appears; below, it is
			// deactivated in either case.
			NewWeaponPanel.alpha = 0f;
			ShowAbilityInfo();
		}
		else
		{
			Unpause();
		}
		
		NGUITools.SetActive(NewWeaponPanel.gameObject, false);
	}

	public void AbilityButtonOk()
	{		
		NGUITools.SetActive(NewAbilityPanel.gameObject, false);
		Unpause();
	}
	
	private void ShowWeaponInfo()
	{
		if (!PlayerPrefs.HasKey(_weaponName))
		{
			Pause();
			// The key is written as the card appears, so later starts of this level skip the card.
			PlayerPrefs.SetInt(_weaponName, 1);
			PlayerPrefs.Save();
			WeaponName.text = _weaponName;
			WeaponSprite.spriteName = _weaponSprite;
			NewWeaponPanel.alpha = 1f;
		}
		Debug.Log(PlayerPrefs.HasKey(_weaponName));
	}

	private void ShowAbilityInfo()
	{
		if (!PlayerPrefs.HasKey(_abilityName))
		{
			Pause();
			PlayerPrefs.SetInt(_abilityName, 1);
			PlayerPrefs.Save();
			AbilityName.text = _abilityName;
			AbilitySprite.spriteName = _abilitySprite;
			NewAbilityPanel.alpha = 1f;
		}
		Debug.Log(PlayerPrefs.HasKey(_abilityName));
	}
	
	private void Unpause()
	{
		Debug.Log("unpause");
		GUIManager.Get().Pause(false);
	}
	
	private void Pause()
	{
		Debug.Log("pause");
		GUIManager.Get().Pause(true);
	}
	
	private IEnumerator DelayedPause()
	{
		// The buttons stay disabled until this runs, so no card can be dismissed, and the game
		// unpaused, before this pause is applied.
		yield return new WaitForSeconds(1.0f);
		GUIManager.Get().Pause(true);
		ActiveButtons(true);
	}
	
	private void ActiveButtons(bool state)
	{
		foreach (GameObject btn in Buttons)
		{
			// Only the colliders are switched, so the buttons stay visible but take no clicks.
			btn.collider.active = state;
		}
	}
}
