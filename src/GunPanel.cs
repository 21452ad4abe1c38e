/*
 * Builds the gun bar and turns a press, drag and release on a gun button into placing a new gun. A
 * press spawns a copy of the button's gun and starts its drag. Leaving the button marks the drag
 * as begun, and dragging moves the gun to the ground point under the touch. Release either
 * destroys the copy or charges its cost and ends the drag. The guns map ties each button to its
 * gun, and credit changes enable only buttons whose gun costs no more than the current credits.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunPanel : MonoBehaviour {

    public Transform ButtonsContainer;
	public Vector2 MobileDragCursorOffset;
    
	/// <summary>
	/// Holds only the buttons of guns available in this level, each added once by CreateGunButton.
	/// </summary>
	private Dictionary<GameObject, GunBase> guns = new Dictionary<GameObject, GunBase>();
	private Tutorial _tutorial;
    /// <summary>
    /// Set only when the pointer leaves the pressed button; a release before that counts as a
    /// cancelled placement.
    /// </summary>
    private bool dragInitialized;
    private GunBase gunBase;
	private Plane groundPlane;
    private GameObject _cameraControl;
	
	// Use this for initialization
	void Start () {
		// On desktop the offset is zeroed, so the gun follows the cursor itself.
		if (!GameApplication.mobile)
			MobileDragCursorOffset = Vector3.zero;
		
		InitializeButtons();
		groundPlane = new Plane(Vector3.up, Vector3.zero);
		ResourceManager.Instance.AddResourceChangedDelegate(onCreditsAmountChanged);
        _cameraControl = (Camera.main.transform.parent.gameObject);
	}
	
	private void InitializeButtons () 
	{
		int activeButtons = 0;
		
		foreach (Transform child in ButtonsContainer) 
		{
			NGUITools.SetActive(child.gameObject, true);
			
			GunName name = child.GetComponent<ButtonContent>().GunName;
			if (LevelRuntimeBalance.Instance.IsGunAvailable(name))
			{
				CreateGunButton(child.gameObject, name);
				activeButtons ++;
			}
			else
			{
				NGUITools.SetActive(child.gameObject, false);
			}
		}
		
		AdjustButtonsContainer(activeButtons);
	}
	
	private void CreateGunButton (GameObject button, GunName gunName) 
	{
		UIEventListener.Get(button).onDrag += OnDrag;
		UIEventListener.Get(button).onPress += OnButtonPress;
		UIEventListener.Get(button).onPressedOut += OnButtonPressedOut;
		
		GunBase gunBase = GunCollector.Instance.GetGunByGunName(gunName);
		guns.Add(button, gunBase);
		
		// Disabling the BlackSprite's collider keeps it from catching the button's touch events.
		Transform sprite = button.transform.Find("BlackSprite");
		sprite.GetComponent<BoxCollider>().enabled = false;
	}
	
	private void AdjustButtonsContainer (int activeButtons) 
	{
		UIGrid grid = ButtonsContainer.GetComponent<UIGrid>();
		// Centres the row: with 4 active buttons and cellWidth 100, xOffset = 3 * 100 / 2 = 150,
		// so the container moves to x = -150.
		float xOffset = (activeButtons - 1) * grid.cellWidth / 2;
		Vector3 localPosition = ButtonsContainer.transform.localPosition;
		localPosition.x = - xOffset;
		ButtonsContainer.transform.localPosition = localPosition;
		grid.repositionNow = true;
	}
	
	// drag button
	public void OnDrag (GameObject button, Vector2 delta) 
	{
		if (dragInitialized && gunBase != null) 
		{	
			Vector2 pos = MobileDragCursorOffset + UICamera.lastTouchPosition;
			// The ground point is taken 150 screen pixels above the touch, so the gun sits above
			// the finger rather than under it.
			Vector3 groundPoint = CameraControl.Instance.GetGroundPointAtScreenPoint(pos + Vector2.up * 150);
			gunBase.dragControl.UpdateGunPosition(groundPoint);
		}
	}
			
	// on button click
	public void OnButtonPress (GameObject button, bool pressed) 
	{
		// In the first level's tutorial, presses are ignored while the tutorial is at step 2 or 3;
		// the Tutorial component is looked up once and cached.
		if (Application.loadedLevelName == "Level_A01")
		{
			if (GUIManager.Get().isTutorial)
			{
				if (_tutorial == null)
				{
					GameObject _level = GameObject.Find("Level_A01");
					if (_level != null)
						_tutorial = _level.GetComponent<Tutorial>();
				}
				
				if (_tutorial != null)
				{
					if (_tutorial.Step == 2 || _tutorial.Step == 3)
					{
						return;
					}
				}
			}
		}
		
		bool canBuy = true;
		Transform sprite = button.transform.Find("BlackSprite");
		// An active BlackSprite marks the gun as not buyable; then a press only shows its info,
		// with the cost in red.
		if (sprite.gameObject.activeInHierarchy)
			canBuy = false;
		
		if (canBuy) 
		{
			if (pressed) 
			{
				dragInitialized = false;
				// create gun:
				gunBase = Instantiate(guns[button], Vector3.up * 999, Quaternion.identity) as GunBase;
				GUIManager.Get().GunInfoPanel.Show(gunBase);		// show gun info panel
				gunBase.BeginDrag();
			}
			else
			{	
				GUIManager.Get().GunInfoPanel.Hide();
				InitializeGun();
			}
		}
		else
		{
			if (pressed)
			{
				GunBase gunBase = guns[button];
				GUIManager.Get().GunInfoPanel.Show(gunBase, "[ff0000]");
			}
			else
			{
				GUIManager.Get().GunInfoPanel.Hide();
			}
		}
	}
	
	public void OnButtonPressedOut (GameObject button) 
	{
		if (gunBase != null) {
        dragInitialized = true;
        gunBase.dragControl.dragInitialized = true;
        }
	}
	
	private void InitializeGun () 
	{
		if (gunBase != null) 
		{
			// A release before leaving the button, or with no platform under the gun, destroys the
			// copy; only a placed gun costs credits.
			if (!dragInitialized || gunBase.dragControl.platform == null) 
			{
				Destroy(gunBase.gameObject);
			}
			else
			{
				ResourceManager.Instance.RemoveResourceAmount(ResourceType.Credits, gunBase.cost);
                gunBase.EndDrag();
			}
		}
		// Cleared in every case, so later drag events cannot move this gun.
		gunBase = null;	
	}
	
	private void onCreditsAmountChanged (Resource resource) 
	{
		if (resource.Type != ResourceType.Credits)
			return;
		
		foreach (KeyValuePair<GameObject, GunBase> pairs in guns) 
		{
			UIImageButton button = pairs.Key.GetComponent<UIImageButton>();
			// For example, with 120 credits a 100-cost gun's button is enabled and a 150-cost
			// gun's button is disabled.
			button.isEnabled = pairs.Value.cost <= resource.CurrentAmount;
		}
	}
}
