/*
 * Unity component with no logic that holds one scene, gun and ability value, set in the Inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonContent : MonoBehaviour
{
    public SceneName SceneName;
    public GunName GunName;
    public AbilityName AbilityName;
}
