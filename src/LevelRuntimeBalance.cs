/*
 * Decides the outcome of a running level. Initialize stores the level, sets up the
 * ResourceManager, subscribes to resource changes and finds the "Waves" object. It must run before
 * CreepsAlive is set, because the win check reads `_waves`. Argellium reaching 0 starts the loss
 * sequence. Every CreepsAlive update schedules a win check. The shared levelEnded flag lets only
 * the first outcome through. Winning saves progress to PlayerPrefs, unlocks the next level and
 * shows the win panel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LevelRuntimeBalance : MonoSingleton<LevelRuntimeBalance>
{
    private int creepsAlive;

    private bool levelEnded;

    public LevelBase levelBase;

    private Transform _waves;

    public void Initialize(LevelBase level)
    {
        levelBase = level;

        MonoSingleton<ResourceManager>.Get().Initialize(levelBase);
        MonoSingleton<ResourceManager>.Get().AddResourceChangedDelegate(this.onArgelliumAmountChanged);
        _waves = GameObject.Find("Waves").transform;
    }

    public int CreepsAlive
    {
        get
        {
            return creepsAlive;
        }
        set
        {
            // Negative counts clamp to 0. Every assignment starts its own delayed CheckWin
            // coroutine, so several can be pending at once.
            creepsAlive = Mathf.Max(0, value);
            StartCoroutine(CheckWin());
        }
    }

    public int CurrentWave
    {
        get;
        set;
    }

    public bool IsGunAvailable(GunName gunName)
    {
        // Example: GunName value 3 gives mask 8, true only when bit 3 of AvailableGuns is set.
        int mask = 1 << (int)gunName;
        return ((mask & (int)levelBase.AvailableGuns) == mask);
    }

    public bool IsAbilityAvailable(AbilityName abilityName)
    {
        int mask = 1 << (int)abilityName;
        return ((mask & (int)levelBase.AvailableAbilities) == mask);
    }

    private void onArgelliumAmountChanged(Resource resource)
    {
        // пси тута, что проигрыш при 0 аргелиума
        if (!levelEnded && resource.Type == ResourceType.Argellium && resource.CurrentAmount <= 0)
        {
            StartCoroutine(LoseLevel());
            levelEnded = true;
        }
    }

    private void CheckWinLevel()
    {
        if (!levelEnded && CreepsAlive <= 0 && CurrentWave == MonoSingleton<LevelWaves>.Get().waves.Count)
        {
            StartCoroutine(WinLevel());
            levelEnded = true;
        }
    }

    /// <summary>
    /// Waits 5 seconds, then wins only if no child objects remain under "Waves" and CurrentWave
    /// equals the number of waves in LevelWaves.
    /// </summary>
    private IEnumerator CheckWin()
    {
        yield return new WaitForSeconds(5);
        if (!levelEnded && _waves.childCount <= 0 && CurrentWave == MonoSingleton<LevelWaves>.Get().waves.Count)
        {
            StartCoroutine(WinLevel());
            levelEnded = true;
        }
    }

    public IEnumerator LoseLevel()
    {
        yield return new WaitForSeconds(1);
        GUIManager.Get().LevelLosePanel.Show();
        GUIManager.Get().CrycravenPanel.Hide();
    }

    public IEnumerator WinLevel()
    {
        yield return new WaitForSeconds(1);
        // Progress is saved per scene under the key "<SceneName>_LevelStatus".
        PlayerPrefs.SetInt(levelBase.SceneName + "_LevelStatus", (int)LevelStatus.Completed);

        LevelBase nextLevel = MonoSingleton<LevelCollector>.Get().GetNextLevel(levelBase.SceneName);
        // Only a Disabled next level is promoted to ReadyToGo, so a level already completed keeps
        // its status.
        if (nextLevel != null && nextLevel.LevelStatus == LevelStatus.Disabled)
        {
            PlayerPrefs.SetInt(nextLevel.SceneName + "_LevelStatus", (int)LevelStatus.ReadyToGo);
        }
        GUIManager guiManager = GUIManager.Get();
        LevelWinPanel winPanel = guiManager.LevelWinPanel;
        guiManager.GunPanel.gameObject.SetActive(false);
        winPanel.Show();
        StartCoroutine(LockOKButtonRoutine(winPanel));
    }

    IEnumerator LockOKButtonRoutine(LevelWinPanel winPanel)
    {
        // Turns the OK button's collider off until the end of the current frame, so raycasts in
        // the frame the panel appears can't hit it.
        BoxCollider collider = winPanel.transform.Find("Anchor_Bottom").Find("ButtonOK").GetComponent<BoxCollider>();
        collider.enabled = false;
        yield return new WaitForEndOfFrame();
        collider.enabled = true;
    }
}
