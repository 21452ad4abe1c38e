/*
 * Plays the start-up logo: it fades the screen in over FadeInLogoTime and holds for ShowLogoTime.
 * It then starts the change to the main-menu scene with a FadeOutLogoTime fade, without waiting
 * for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ProjectEntry : MonoBehaviour
{
    public SceneName MainMenuScene;
    
    public float FadeInLogoTime;
    public float ShowLogoTime;
    public float FadeOutLogoTime;
    
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Process());
    }

    private IEnumerator Process()
    {
        yield return StartCoroutine(MonoSingleton<ScreenChanger>.Get().FadeInScreen(FadeInLogoTime));
        yield return new WaitForSeconds(ShowLogoTime);
        StartCoroutine(MonoSingleton<ScreenChanger>.Get().ChangeScene(MainMenuScene.ToString(), FadeOutLogoTime, false));
    }
}
