/*
 * Each frame, after all Update calls, decides whether pointer input belongs to the NGUI interface,
 * the game world or neither. Separately, it records whether the cursor rests over a collider whose
 * object name contains "prefab". The input type raises InputContextChanged only when it changes.
 * All state is static and shared by every instance, and it is reset whenever a component is
 * enabled.
 */
using System;
using UnityEngine;

public class InputContext : MonoBehaviour
{
    private static InputType inputType = InputType.None;
    public static InputType IsTurret { get; set; }
    public static InputContextChangedDelegate InputContextChanged;

    private static bool isMenuShow = false;
    public static bool ISMenuShow
    {
        get
        {
            return isMenuShow;
        }
        set
        {
            isMenuShow = value;
            if (GUIManager.Get() != null)
            {
                GUIManager.Get().Pause(value);
            }
        }
    }

    public static InputType InputType
    {
        get
        {
            return inputType;
        }
        private set
        {
            // Only a real change reaches listeners, so they see transitions rather than one call
            // per frame.
            if (inputType != value)
            {
                inputType = value;
                if (InputContextChanged != null)
                    InputContextChanged(value);
            }
        }
    }

    void OnEnable()
    {
        isMenuShow = false;
        inputType = InputType.None;
    }

    void LateUpdate()
    {
        var hit = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The ray starts at the main camera and passes through the mouse position. The name test
        // is case-sensitive.
        if (Physics.Raycast(ray, out hit) && (hit.transform.gameObject.name.IndexOf("prefab") > -1) )
        {
            IsTurret = InputType.Turret;
        }
        else
        {
            IsTurret = InputType.None;
        }
        
        // A shown menu or any NGUI hover or touch wins over world touches, so a touch on a widget
        // is never counted as world input.
        if (isMenuShow || (UICamera.hoveredObject != null) || (UICamera.touchCount > 0) )
        {
            InputType = InputType.UI;
        }
        else if (WorldInputManager.Get().TouchCount > 0)
        {
            InputType = InputType.World;
        }
        else
        {
            InputType = InputType.None;
        }
    }
}
