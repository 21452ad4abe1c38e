/*
 * Shared setup for creep movement. It finds the _ArgelliumPoint and _TargetPoint children, links
 * the CreepBase on the same object and shifts the creep by a random offset. Subclasses read
 * spawnTarget in Start, so the spawner must assign it after instantiation and before the first
 * frame.
 */
using UnityEngine;

/// <summary>
/// Базовый класс поведения крипа. 
/// </summary>
public class CreepMotion : MonoBehaviour
{
    [HideInInspector]
    public SpawnTarget spawnTarget;                     // обьект спавна и цели

    protected Transform _argelliumPoint;                // точка монтажа аргелия
    protected Transform _targetPoint;                   // точка для таргетирования
    protected CreepBase _creepBase;                     // базовый класс крипа
    /// <summary>
    /// Public so that Argellium can switch a creep to GoToGoal from outside.
    /// </summary>
    public CreepMotionStatus _status;               // статус крипа
    protected Vector3 _offset;                          // смещение крипа

    public CreepBase creepBase
    {
        get { return _creepBase; }
    }

    public Transform argelliumPoint
    {
        get { return _argelliumPoint; }
    }

    public Transform targetPoint
    {
        get { return _targetPoint; }
    }

    protected virtual void Awake()
    {
        _argelliumPoint = transform.FindChild("_ArgelliumPoint");
        if (_argelliumPoint == null)
            Debug.LogError("Creep: \"" + gameObject.name + "\", ArgelliumPoint not found");

        _targetPoint = transform.FindChild("_TargetPoint");
        if (_targetPoint == null)
            Debug.LogError("Creep: \"" + gameObject.name + "\", TargetPoint not found");

        _creepBase = GetComponent<CreepBase>();

        // Subclasses add this same offset to every waypoint, so each creep follows its own shifted
        // copy of the path instead of all creeps stacking on one line.
        _offset = MathUtil.RandomPointInRadius(0.75f);
        transform.position += _offset;
    }
}
