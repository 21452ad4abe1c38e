/*
 * Moves a creep along an air path from its spawn to the mine and steals resource there. It then
 * follows a second air path to the goal and calls Disappear at its end. Each frame it turns toward
 * the current waypoint and moves forward along its facing, advancing to the next waypoint once
 * within 1 unit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поведение крипа, который при передвижении игнорит препятствия
/// </summary>
public class CreepMotionFly : CreepMotion
{
    List<Vector3> _path;
    int _waypoint = 1;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        _path = MonoSingleton<LevelPath>.get.GetAirPath(spawnTarget.spawn.position, spawnTarget.resource.position);
        if (_path == null)
            Debug.LogError("Cached AirPath not found");

        // Indexing begins at 1 and the first heading uses _path[1], so the path must hold at least
        // two points.
        transform.rotation = Quaternion.LookRotation(_path[1] - transform.position);
        _waypoint = 1;
        _status = CreepMotionStatus.GoToResources;
    }
    
    void Update()
    {
        Vector3 waypoint = _path[_waypoint] + _offset;

        if (Vector3.Distance(transform.position, waypoint) < 1.0f)
        {
            if (_waypoint < _path.Count - 1)
            {
                _waypoint++;
            }
            else if (_status == CreepMotionStatus.GoToResources)
            {
                _status = CreepMotionStatus.GoToGoal;

                _path = MonoSingleton<LevelPath>.get.GetAirPath(spawnTarget.resource.position, spawnTarget.goal.position);
                if (_path == null)
                    Debug.LogError("Cached AirPath not found");
                _waypoint = 1;

                // The mine decides how much is taken, and the creep stores that value.
                var stealArg = spawnTarget.argelliumMine.StealArgellium(creepBase);
                creepBase.StealArgellium(stealArg);
            }
            else if (_status == CreepMotionStatus.GoToGoal)
            {
                creepBase.Disappear();
            }
        }

        if (transform.position != waypoint)
        {
            var targetDir = Quaternion.LookRotation(waypoint - transform.position);
            // The Slerp fraction grows with the remaining angle and is clamped to 1. With
            // turnSpeed 1 and a 0.02 s frame, a 10° error gives 0.2 and turns 2°, while 90° gives
            // 1.8 and snaps at once.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetDir, Quaternion.Angle(transform.rotation, targetDir) * creepBase.turnSpeed * Time.deltaTime);
        }

        // Translate defaults to local space, so the creep always moves along its facing. turnSpeed
        // must be high enough for the given moveSpeed that the creep comes within 1 unit of each
        // waypoint.
        transform.Translate(Vector3.forward * creepBase.moveSpeed * Time.deltaTime);
    }
}
