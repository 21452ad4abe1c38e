/*
 * Tracks ability charges for the current level in two pools: free charges from the level's runtime
 * balance and bought charges kept in PlayerPrefs, one key per ability. LoadAbilities must run
 * before Add or Decrease, because both use the pools it creates and would hit null otherwise. Add
 * and Decrease both end in UpdatePrefs, which writes back only the bought pool, so free charges
 * are never stored.
 */
using UnityEngine;

/// <summary>
/// Ресурсы текущего уровня
/// </summary>
public static class AbilitiesManager
{
    /// <summary>
    /// Купленные абилки
    /// </summary>
    public static AbilitiesPack BoughtAbilities;

    /// <summary>
    /// Абилки, полученные в качестве награды за уровень
    /// </summary>
    public static AbilitiesPack FreeAbilities;

    public static void LoadAbilities()
    {
        // Reads the level balance singleton, so the current level's balance must already be set up
        // when this runs.
        AbilitiesManager.FreeAbilities = new AbilitiesPack(MonoSingleton<LevelRuntimeBalance>.get.levelBase.Amount.AirStrike, MonoSingleton<LevelRuntimeBalance>.get.levelBase.Amount.ElectricStorm, MonoSingleton<LevelRuntimeBalance>.get.levelBase.Amount.SniperShot, MonoSingleton<LevelRuntimeBalance>.get.levelBase.Amount.OrbitalStrike);
        // A key that was never saved reads as 0, so on a first launch every bought count starts at
        // 0.
        AbilitiesManager.BoughtAbilities = new AbilitiesPack(PlayerPrefs.GetInt("AirStrike", 0), PlayerPrefs.GetInt("ElectricStorm", 0), PlayerPrefs.GetInt("SniperShot", 0), PlayerPrefs.GetInt("OrbitalStrike", 0));
    }

    /// <summary>
    /// The whole pack goes into the bought pool and is stored at once; e.g. bought AirStrike 2 plus
    /// a pack with AirStrike 3 stores 5.
    /// </summary>
    public static void Add(AbilitiesPack pack)
    {
        AbilitiesManager.BoughtAbilities.AirStrike += pack.AirStrike;
        AbilitiesManager.BoughtAbilities.ElectricStorm += pack.ElectricStorm;
        AbilitiesManager.BoughtAbilities.SniperShot += pack.SniperShot;
        AbilitiesManager.BoughtAbilities.OrbitalStrike += pack.OrbitalStrike;

        UpdatePrefs();
    }

    /// <summary>
    /// Free charges, which are not kept past the level, are spent before bought ones; an unknown
    /// name or zero stock changes nothing, but the prefs are still written.
    /// </summary>
    public static void Decrease(string ability)
    {
        switch(ability)
        {
            case "AirStrike":
                if (FreeAbilities.AirStrike > 0)
                    FreeAbilities.AirStrike--;
                else if (BoughtAbilities.AirStrike > 0)
                    BoughtAbilities.AirStrike--;
                break;
            case "ElectricStorm":
                if (FreeAbilities.ElectricStorm > 0)
                    FreeAbilities.ElectricStorm--;
                else if (BoughtAbilities.ElectricStorm > 0)
                    BoughtAbilities.ElectricStorm--;
                break;
            case "SniperShot":
                if (FreeAbilities.SniperShot > 0)
                    FreeAbilities.SniperShot--;
                else if (BoughtAbilities.SniperShot > 0)
                    BoughtAbilities.SniperShot--;
                break;
            case "OrbitalStrike":
                if (FreeAbilities.OrbitalStrike > 0)
                    FreeAbilities.OrbitalStrike--;
                else if (BoughtAbilities.OrbitalStrike > 0)
                    BoughtAbilities.OrbitalStrike--;
                break;
        }

        UpdatePrefs();
    }

    /// <summary>
    /// Writes under the same four keys LoadAbilities reads, and Save flushes them to disk at once.
    /// </summary>
    private static void UpdatePrefs()
    {
        PlayerPrefs.SetInt("AirStrike", BoughtAbilities.AirStrike);
        PlayerPrefs.SetInt("ElectricStorm", BoughtAbilities.ElectricStorm);
        PlayerPrefs.SetInt("SniperShot", BoughtAbilities.SniperShot);
        PlayerPrefs.SetInt("OrbitalStrike", BoughtAbilities.OrbitalStrike);
        PlayerPrefs.Save();
    }
}

/// <summary>
/// Plain holder of one count per ability, shared by reference through the static pools.
/// </summary>
public class AbilitiesPack
{
    public int AirStrike;
    public int ElectricStorm;
    public int SniperShot;
    public int OrbitalStrike;

    /// <summary>
    /// Arguments run air strike, electric storm, sniper shot, orbital strike, the order both calls
    /// in LoadAbilities use.
    /// </summary>
    public AbilitiesPack(int airstrike, int electricstorm, int snipershot, int orbitalstrike)
    {
        AirStrike = airstrike;
        ElectricStorm = electricstorm;
        SniperShot = snipershot;
        OrbitalStrike = orbitalstrike;
    }
}
