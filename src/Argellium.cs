/*
 * Moves one unit of resource between the mine and creeps. SetTarget with a creep flies it to the
 * creep's _ArgelliumPoint and parents it there. When that creep dies, OnDieTarget unhooks it and
 * SetTarget(null) walks it back to the mine, where Mine.RevertArgellium takes it. While it walks
 * back, Update lets a passing creep with spare capacity pick it up again. Only one movement
 * coroutine runs at a time.
 */
using System.Collections;
using UnityEngine;

public class Argellium : MonoBehaviour
{
	private CreepBase target;                       // враг, к которому несем аргелий
	private Transform mineTarget;                   // место к которому несет аргелий

    public ArgelliumMine Mine { get; set; }         // шахта, которой принадлежит аргелий
	public Transform Wave;
	public bool MovingBack;							// передвигаемся в обратную сторону?	
    public float MoveSpeed = 5f;					// скорость передвижения
    public float TurnSpeed = 12f;					// скорость поворота
    public float toTargetSpeed = 10f;               // скорость перемещения к точке крепления (крип или шахта)

	void Start()
	{
		MovingBack = false;
		// Requires a scene object named Waves whose children are the creeps, each one carrying
		// CreepFinal.
		Wave = GameObject.Find("Waves").transform;
	}

	void Update()
	{
		if (MovingBack)
		{
			foreach (Transform crip in Wave) //перебор всех крипов внутри объекта
			{
				if (Vector3.Distance(transform.position, crip.position) < 3f)
				{
					// Only a creep that has stolen less than its argelliumCount may pick it up.
					// The first such creep within 3 units wins, and the loop stops there.
					if (crip.GetComponent<CreepFinal>().stealedArgellium < crip.GetComponent<CreepFinal>().argelliumCount)
					{
						SetTarget(crip.GetComponent<CreepFinal>());
						// Adds the unit to the creep's stolen count. A walking creep turns toward the
						// goal and CreepMotionLand replans that route from its current position; a
						// flying creep keeps its route, which goes on to the goal after the mine.
						crip.GetComponent<CreepFinal>().StealArgellium(1);
						if (crip.GetComponent<CreepMotionLand>())
							crip.GetComponent<CreepMotionLand>()._status = CreepMotionStatus.GoToGoal;
						break;
					}
				}
			}
		}
	}

    public void SetTarget(CreepBase target)						// задание враг аргелия
    {
		MovingBack = false;
        // All routines were started by name, so stopping them by name ends whichever one is
        // running and keeps two from moving the object at once.
        StopCoroutine("GoToTargetRoutine");
        StopCoroutine("GoToMineRoutine");
        StopCoroutine("GoToMineTargetRoutine");

        this.target = target;
        if(target != null)
        {
            target.OnDie += OnDieTarget;
            StartCoroutine("GoToTargetRoutine");
        }
        else
        {
            // Unparenting matters when the carrier dies. OnDie fires before the creep's deferred
            // Destroy, and leaving the resource as its child would destroy it along with the
            // creep.
            transform.parent = null;
            StartCoroutine("GoToMineRoutine");
        }
    }

    public void SetMineTarget(Transform target)					// задание места, к которому несем аргелий, если врага нет
    {
        StopCoroutine("GoToTargetRoutine");
        StopCoroutine("GoToMineRoutine");
        StopCoroutine("GoToMineTargetRoutine");

        this.target = null;

        mineTarget = target;
        StartCoroutine("GoToMineTargetRoutine");
    }

    IEnumerator GoToTargetRoutine()								// рутин таргетирования
    {
        var run = true;
        while(run)
        {
            // Unity's overloaded null check is also true for a destroyed creep, which ends the
            // chase.
            if(transform == null || target == null)
            {
                break;
            }

            // Moves straight at the attach point at toTargetSpeed units per second. At the default
            // 10, a gap of 2 units closes in about 0.2 s.
            transform.position = Vector3.MoveTowards(transform.position, target.creepMotion.argelliumPoint.position, toTargetSpeed * Time.deltaTime);
            if(Vector3.Distance(transform.position, target.creepMotion.argelliumPoint.position) <= 0.1f)
            {
                run = false;
                // Once parented, it rides along with the creep, so the loop can stop.
                transform.parent = target.transform;
            }

            yield return null;
        }
    }

    IEnumerator GoToMineRoutine()								// рутин передвижения аргелия, к месту, где взят аргелий - запасется
    {
        var run = true;

        var offset = MathUtil.RandomPointInRadius(0.75f);
        var i = 0;
		// MovingBack enables the pickup check in Update for the whole walk.
		MovingBack = true;
		// Unlike the creeps' paths, this walk starts at index 0 of a path from the current
		// position.
		var _path = MonoSingleton<LevelPath>.get.GetPath(transform.position, Mine.ResourceTarget.position);
        while (run)
        {
            var waypoint = _path[i] + offset;

            if (Vector3.Distance(transform.position, waypoint) < 1.0f)
            {
                if (i < _path.Count - 1)
                {
                    i++;
                }
                else
                {
                    // At the path's end, the mine takes the resource back.
                    Mine.RevertArgellium(this);
                    run = false;
                    break;
                }
            }

            if (transform.position != waypoint)
            {
                var targetDir = Quaternion.LookRotation(waypoint - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetDir, Quaternion.Angle(transform.rotation, targetDir) * Time.deltaTime * TurnSpeed);
            }

            transform.Translate(Vector3.forward * MoveSpeed * Time.deltaTime);
            yield return null;
        }
		// Not reached when the routine is stopped from outside, which is why SetTarget clears
		// MovingBack itself.
		MovingBack = false;
    }

    IEnumerator GoToMineTargetRoutine()
    {
        var run = true;

        while (run)
        {
            if(mineTarget == null)
            {
                break;
            }

            transform.position = Vector3.MoveTowards(transform.position, mineTarget.position, toTargetSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, mineTarget.position) <= 0.1f)
            {
                run = false;
                transform.parent = mineTarget;
            }

            yield return null;
        }
    }

    void OnDieTarget(object sender)
    {
        // Unsubscribes before retargeting, so the dead creep's OnDie no longer calls this handler.
        target.OnDie -= OnDieTarget;
        SetTarget(null);
    }
}
