/*
 * Persistent singleton that fades UI panels and runs scene changes behind a full-screen fader. A
 * scene change fades the fader to opaque, optionally shows a loading screen, and loads the level
 * asynchronously. OnLevelWasLoaded, which Unity calls after the load, then fades back in, first
 * holding the loading screen for its minimum show time. changeSceneIsRunning links the two halves
 * and lets other scripts wait for the change to finish.
 */
using UnityEngine;
using System.Collections;

public class ScreenChanger : MonoSingleton<ScreenChanger> {

	public UIPanel FaderSprite;
    public GameObject LoadingScreen;
	
	[System.Serializable]
	public class FadingData
	{
		public float FadeInTime;
		public float FadeOutTime;
		public float MinShowTime;
		
		public FadingData (float aFadeInTime, float aFadeOutTime, float aShowTime)
		{
			FadeInTime = aFadeInTime;
			FadeOutTime = aFadeOutTime;
			MinShowTime = aShowTime;
		}
	}
	
	public ScreenChanger.FadingData DefaultTransSceneFading;
	public ScreenChanger.FadingData DefaultSceneFading;
	
	private ScreenChanger.FadingData currentSceneFading;
	private float startLoadingSceneTime;
	
	public bool changeSceneIsRunning;
	private bool showTransScene;

	private void Awake()
	{
		// Kept across loads so the fader and the running coroutines outlive the scene being
		// replaced.
		DontDestroyOnLoad(gameObject);
		NGUITools.SetActive(FaderSprite.gameObject, false);
        NGUITools.SetActive(LoadingScreen, false);
	}
	
	public void ShowPanel(GameObject panel)
	{
		// A panel that is already visible is skipped, so repeated Show calls do not restart its
		// tween.
		if (panel.activeInHierarchy)
			return;

		StopCoroutine("FadeOutPanel");
		StartCoroutine(FadeInPanel(panel));
	}
	
	public void HidePanel(GameObject panel)
	{	
    	if (!panel.activeInHierarchy)
			return;
			
		StartCoroutine(FadeOutPanel(panel));
	}
	
	private IEnumerator FadeInPanel(GameObject panel)
	{
		panel.SetActive(true);
		TweenAlpha.Begin(panel, 0.2f, 1.0f);
		yield break;
	}
	
	private IEnumerator FadeOutPanel(GameObject panel)
	{
		if (panel != null)
		{
			TweenAlpha.Begin(panel, 0.2f, 0.0f);
			// WaitForSeconds counts scaled time, so multiplying by Time.timeScale keeps the wait
			// near 0.2 real seconds; at 2x speed it waits 0.4 scaled seconds.
			yield return new WaitForSeconds(0.2f*Time.timeScale);
			// Checked again because the panel may be destroyed during the wait, for example by a
			// scene load.
			if (panel != null)
				panel.SetActive(false);
		}
	}

    public IEnumerator FadeInScreen (float fadeTime)
    {
        yield return StartCoroutine(FadeScreen(1, 0, fadeTime));
    }

    public IEnumerator FadeOutScreen (float fadeTime)
    {
        yield return StartCoroutine(FadeScreen(0, 1, fadeTime));
    }

    public IEnumerator FadeScreen (float fromAlpha, float toAlpha, float duration) 
    {
        NGUITools.SetActive(FaderSprite.gameObject, true);
        FaderSprite.alpha = fromAlpha;
        TweenAlpha.Begin(FaderSprite.gameObject, duration, toAlpha);
        // Scaled the same way as in FadeOutPanel, so a fade takes its duration in real time; the
        // fader is deactivated at the end whatever alpha it reached.
        yield return new WaitForSeconds(duration*Time.timeScale);
        NGUITools.SetActive(FaderSprite.gameObject, false);
    }

    public IEnumerator ChangeScene (string levelToLoad, bool showTransScene) 
    { 	
		currentSceneFading = DefaultSceneFading;
        this.showTransScene = showTransScene;

        yield return StartCoroutine(ProcessChangeScene(levelToLoad));
    }
	
	public IEnumerator ChangeScene (string levelToLoad, float fadeOutSceneTime, bool showTransScene) 
    { 	
		// Keeps the default fade-in and minimum show time and overrides only the fade-out.
		currentSceneFading = new ScreenChanger.FadingData(DefaultSceneFading.FadeInTime, fadeOutSceneTime, DefaultSceneFading.MinShowTime);
        this.showTransScene = showTransScene;
		
        yield return StartCoroutine(ProcessChangeScene(levelToLoad));
    }

    private IEnumerator ProcessChangeScene (string levelToLoad)
    {
        changeSceneIsRunning = true;

        yield return StartCoroutine(FadeOutScreen(currentSceneFading.FadeOutTime));
        if (showTransScene)
        {
            NGUITools.SetActive(LoadingScreen, true);
            yield return StartCoroutine(FadeInScreen(DefaultTransSceneFading.FadeInTime));
        }
        else
            NGUITools.SetActive(FaderSprite.gameObject, true);

        // Real time, unaffected by timeScale, measured against the loading screen's MinShowTime in
        // OnLevelWasLoaded.
        startLoadingSceneTime = Time.realtimeSinceStartup;
        AsyncOperation async = Application.LoadLevelAsync(levelToLoad);
        while (!async.isDone)
            yield return null;
   	}

	private IEnumerator OnLevelWasLoaded (int level) 
    {	
		// Loads not started through ProcessChangeScene get no fade.
		if (!changeSceneIsRunning)
			yield break;
		
		changeSceneIsRunning = false;
		
		if (showTransScene) 
		{
			// For example, MinShowTime 3 s and a 1.2 s load leave 1.8 s of waiting; a load longer
			// than MinShowTime skips the wait.
			float waitTime = DefaultTransSceneFading.MinShowTime - (Time.realtimeSinceStartup - startLoadingSceneTime);
			if (waitTime > 0)
				yield return new WaitForSeconds(waitTime*Time.timeScale);
			
			yield return StartCoroutine(FadeOutScreen(DefaultTransSceneFading.FadeOutTime));
			NGUITools.SetActive(LoadingScreen, false);
		}
		
		yield return StartCoroutine(FadeInScreen(currentSceneFading.FadeInTime));
	}
}
