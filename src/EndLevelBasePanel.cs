/*
 * Calls MobileController.ShowInterstisial each time a derived panel is enabled.
 */
using UnityEngine;

public class EndLevelBasePanel : PanelBase {

    protected void OnEnable()
    {
        MobileController.ShowInterstisial();
    }

}
