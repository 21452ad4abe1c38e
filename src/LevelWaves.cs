/*
 * Spawns the level's enemy waves on a timer and records wave progress and live creep counts in
 * LevelRuntimeBalance. Start launches one long coroutine that walks the wave list in order. For
 * each wave it waits and then starts a separate coroutine that releases that wave's creeps in
 * batches. Later waves therefore overlap earlier ones that are still spawning. All three lists
 * must be filled before Start, because the loop reads them as it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LevelWaves : MonoSingleton<LevelWaves>
{
    public List<LevelCreepWaveInfo> waves = new List<LevelCreepWaveInfo>();
    public List<SpawnTarget> spawnTargets = new List<SpawnTarget>();
    public List<SpawnTarget> spawnAirTargets = new List<SpawnTarget>();

    private void Start()
    {
        StartCoroutine(SpawnRoutine());
    }

    public void Clear()
    {
        waves.Clear();
        spawnTargets.Clear();
        spawnAirTargets.Clear();
    }

    /// <summary>
    /// Each wave's Time counts from the start of the previous wave, not from level start. For
    /// example, times 5 and 10 start the waves at 5 s and 15 s. Clearing the waves list while this
    /// loop is paused makes the next foreach step throw.
    /// </summary>
    private IEnumerator SpawnRoutine()
    {
        int waveNumber = 0;
        foreach (LevelCreepWaveInfo wave in waves) {
            yield return new WaitForSeconds(wave.Time);

            // StartCoroutine runs SpawnWaveRoutine up to its first yield at once, so the first
            // batch already exists before CurrentWave is raised.
            StartCoroutine(SpawnWaveRoutine(wave));
            MonoSingleton<LevelRuntimeBalance>.get.CurrentWave = ++waveNumber;
        }
    }

    private IEnumerator SpawnWaveRoutine(LevelCreepWaveInfo wave)
    {
        // Count is the number of batches, and each batch spawns one creep per target. With Count 3
        // and two ground targets this gives 6 creeps, one batch every Delay seconds.
        for (int i = 0; i < wave.Count; ++i) {
            if (!wave.Creep.flying) {
                foreach (SpawnTarget spawnTarget in spawnTargets) {
                    SpawnCreep(wave.Creep, spawnTarget);
                    MonoSingleton<LevelRuntimeBalance>.get.CreepsAlive++;
                }
            } else {
                foreach (SpawnTarget spawnTarget in spawnAirTargets) {
                    SpawnCreep(wave.Creep, spawnTarget);
                    MonoSingleton<LevelRuntimeBalance>.get.CreepsAlive++;
                }
            }

            yield return new WaitForSeconds(wave.Delay);
        }
    }

    /// <summary>
    /// Parents the creep under this object and gives it the whole SpawnTarget, so its motion can
    /// use that route's resource and goal transforms.
    /// </summary>
    private void SpawnCreep(CreepBase creepPrefab, SpawnTarget spawnTarget)
    {
        Transform spawnPoint = spawnTarget.spawn.transform;
        CreepBase creep = Instantiate(creepPrefab, spawnPoint.position, Quaternion.identity) as CreepBase;
        creep.transform.parent = transform;

        creep.creepMotion.spawnTarget = spawnTarget;
    }
}
