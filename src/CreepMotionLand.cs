/*
 * Ground counterpart of the air movement: it follows an obstacle-aware path from spawn to the
 * mine, steals there, then heads to the goal and calls Disappear. The _back flag lets the route to
 * the goal be replanned once from wherever the creep stands when its status turns to GoToGoal.
 * That happens either when it reaches the mine or when Argellium changes the status.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поведение крипов, которые ходят по земле и не игнорят препятствия при движении
/// </summary>
public class CreepMotionLand : CreepMotion
{
    List<Vector3> _path;
    bool _back;

    int _waypoint = 1;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        _path = MonoSingleton<LevelPath>.get.GetPath(spawnTarget.spawn.position, spawnTarget.resource.position);
        transform.rotation = Quaternion.LookRotation(_path[1] - transform.position);
        _waypoint = 1;
        _status = CreepMotionStatus.GoToResources;
    }
    
    void Update()
    {
        Vector3 waypoint = _path[_waypoint] + _offset;

		// After the mine switch below, this replaces the resource-to-goal path on the next frame
		// with one that starts at the current position. When Argellium sets GoToGoal mid-route, it
		// turns the creep toward the goal without visiting the mine.
		if(_status == CreepMotionStatus.GoToGoal && !_back)
		{
			_path = MonoSingleton<LevelPath>.get.GetPath(gameObject.transform.position, spawnTarget.goal.position);
			_waypoint = 1;
			_back = true;
		}
			
        // Uses the same 1-unit arrival test and steering as the flying creep, with the path
        // starting at index 1.
        if (Vector3.Distance(transform.position, waypoint) < 1.0f)
        {
            if (_waypoint < _path.Count - 1)
            {
                _waypoint++;
            }
            else if (_status == CreepMotionStatus.GoToResources)
            {
                _status = CreepMotionStatus.GoToGoal;

                _path = MonoSingleton<LevelPath>.get.GetPath(spawnTarget.resource.position, spawnTarget.goal.position);
                _waypoint = 1;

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
            transform.rotation = Quaternion.Slerp(transform.rotation, targetDir, Quaternion.Angle(transform.rotation, targetDir) * creepBase.turnSpeed * Time.deltaTime);
        }

        transform.Translate(Vector3.forward * creepBase.moveSpeed * Time.deltaTime);
    }
}
