/*
 * Adds targeting to GunBase. A child RadiusCollider of radius range reports creeps entering and
 * leaving. Every creep in range goes into Targets, and up to MAX_TARGETS of them fill the
 * ActiveTarget slots that subclasses shoot at. A creep with stealedArgellium above 0, of a kind
 * the gun can hit, may push a non-thief out of a slot. When an active creep leaves or dies, its
 * slot is freed and refilled, first from the creep nearest to the lost one.
 */
using UnityEngine;
using System.Collections.Generic;
public class GunTrigger : GunBase
{
	protected   CreepBase[]  ActiveTarget;
	public      int          MAX_TARGETS = 1;
	
	protected    GameObject  AttackRange;
	
	protected List <CreepBase> Targets = new List<CreepBase>();
	
	protected void Awake()
	{
		// Allocated before the play-mode check, so ActiveTarget exists even outside play mode.
		// MAX_TARGETS must not change after this point, because every slot loop runs up to it.
		ActiveTarget = new CreepBase[MAX_TARGETS];
		SetNullActiveTarget();
		
		
		if (!Application.isPlaying)
			return;
		
		base.Awake();
		
		AttackRange = new GameObject();
		AttackRange.transform.parent = transform;
		
		RadiusCollider _radiusCollider = AttackRange.AddComponent<RadiusCollider>();
		_radiusCollider.radius = range;
		
		_radiusCollider.transform.localPosition = Vector3.zero;
		
		_radiusCollider.OnEnterCallback += OnRadiusEnter;
		_radiusCollider.OnExitCallback += OnRadiusExit;
	}
	
	private void OnRadiusEnter(object obj)	// GameObject
	{
		if (obj == null || (obj as GameObject) == null)
			return;
	
		
		CreepBase _creep = (obj as GameObject).GetComponent <CreepBase>();
		if (_creep == null)
			return;
		
		_creep.OnDie += OnCreepDie;
		Targets.Add(_creep);
	
		
		// While any slot is free, a full rescan fills it. Otherwise only a thief the gun can hit
		// may displace a non-thief.
		if (isOneEmty())
		{
			FindTargets(null);
		}
		else
		{
			if (_creep.stealedArgellium > 0)
			{
				if ((GroundShoot && !_creep.flying) || (AirShoot && _creep.flying))
				{
					ReplacePriorityTarget(_creep);	
				}
			}
		}
		
	}
	private void OnRadiusExit(object obj)	// GameObject
	{
		if (obj == null || (obj as GameObject) == null)
			return;

		CreepBase _creep = (obj as GameObject).GetComponent <CreepBase>();
		
		if (_creep == null)
			return;

		_creep.OnDie -= OnCreepDie;
		Targets.Remove(_creep);

        // The creep is also dropped from the burn and bio target lists when those components sit
        // on the same object.
        if ((this.gameObject.GetComponent <FlameThrower>()) != null)
        	this.gameObject.GetComponent <FlameThrower>().TargetsBurn.Remove(_creep);
		
		if ((this.gameObject.GetComponent <BioGun>()) != null)
			this.gameObject.GetComponent <BioGun>().BioTargets.Remove(_creep);
		
		DeActiveEffects(_creep);
			
		// Searching from the departing creep's transform makes FindTargets prefer the creep
		// nearest to it.
		if (ExistActiveTarget(_creep) != -1)
		{
			this.RemoveActiveTarget(_creep);
			this.FindTargets(_creep.transform);
		}
	}

	private void OnCreepDie(object obj)
	{
		Targets.Remove(obj as CreepBase);
		
		if (ExistActiveTarget(obj as CreepBase) != -1)
		{
			this.RemoveActiveTarget(obj as CreepBase);
			this.FindTargets((obj as CreepBase).transform);
		}
	}

	private void FindTargets(Transform creep)
	{
		// The nearest-creep path runs only when FindMinDistanceTarget finds one. Otherwise the
		// list is scanned in order: the first eligible thief takes a slot and ends the scan, and
		// other eligible creeps fill free slots. AddActiveTarget ignores creeps once the slots are
		// full.
		if (isOneEmty() && Targets.Count > 0)
		{
			if (creep != null && FindMinDistanceTarget(creep) != null)
			{
				            this.AddActiveTarget(FindMinDistanceTarget(creep));
				return;
			}

			for (int i = 0; i < Targets.Count; i++)
			{
				// Skips ground creeps when the gun cannot shoot ground, and flying creeps when it
				// cannot shoot air.
				if((!GroundShoot && !Targets[i].flying || 
				   (!AirShoot && Targets[i].flying)))
				{
					continue;
				}
				
				if (Targets[i].stealedArgellium > 0)
				{
					if ((GroundShoot && !Targets[i].flying) || (AirShoot && Targets[i].flying))
					{
						if (ExistActiveTarget(Targets[i]) == -1)
						{
							ReplacePriorityTarget(Targets[i]);
							return;
						}	
					}
				}
				
				if ((GroundShoot && !Targets[i].flying) || (AirShoot && Targets[i].flying))
                {
                    if (ExistActiveTarget(Targets[i]) == -1)
                    {
                        this.AddActiveTarget(Targets[i]);
                    }
                }
			}
		}
	}
	
    private CreepBase FindMinDistanceTarget(Transform creep)
    {
		// Targets[0] only sets the baseline distance. With creeps at distances 4, 2 and 6, none of
		// them active, the one at 2 is returned. With distances 2 and 4, nothing beats Targets[0]
		// and null is returned.
		if (Targets.Count < MAX_TARGETS)
			return null;

        CreepBase targetNearest = Targets[0];

        if (creep == null || targetNearest == null)
            return null;
		
        float distanceNearest = Vector3.Distance(creep.position, targetNearest.transform.position);
        for (int i = 0; i < Targets.Count; i++)
        {
			if((!GroundShoot && !Targets[i].flying || 
            	(!AirShoot && Targets[i].flying)))
			{
				continue;
			}
			
            if (creep != null && Targets[i] != null)
            {
                float distanceTarget = Vector3.Distance(creep.position, Targets[i].transform.position);

                if (distanceTarget < distanceNearest && ExistActiveTarget(Targets[i]) == -1)
                {
                    targetNearest = Targets[i];
                    distanceNearest = distanceTarget;
                }
            }
        }

        if (targetNearest == Targets[0])
            return null;

        return targetNearest;
    }

    /// <summary>
    /// Destroys hit and splash children by fixed names, which must match the names the guns give
    /// them. FlameThrower later sees its splash object as null and rebuilds it.
    /// </summary>
    private void DeActiveEffects(CreepBase creep)
    {
        if (creep.transform.Find("HitGun") != null)
            Destroy(creep.transform.Find("HitGun").gameObject);

        if (creep.transform.Find("HitBlaster") != null)
            Destroy(creep.transform.Find("HitBlaster").gameObject);

        if (creep.transform.Find("LaserHit") != null)
            Destroy(creep.transform.Find("LaserHit").gameObject);

        if (creep.transform.Find("Splash Radius Biogun") != null)
			Destroy(creep.transform.Find("Splash Radius Biogun").gameObject);

		if (creep.transform.Find("Splash Radius Flame") != null)
			Destroy(creep.transform.Find("Splash Radius Flame").gameObject);
	}
    
	private void AddActiveTarget(CreepBase creep)
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			if (ActiveTarget[i] == null)
			{
				ActiveTarget[i] = creep;
				return;
			}	
		}
	}
	
	private void RemoveActiveTarget(CreepBase creep)
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			if (ActiveTarget [i] == creep)
			{
				ActiveTarget [i] = null;
				return;
			}	
		}
	}
	
	/// <summary>
	/// Fills the first slot that is empty or holds a creep with no stolen argellium; when every
	/// slot holds a thief, nothing changes.
	/// </summary>
	private void ReplacePriorityTarget(CreepBase creep)
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			if (ActiveTarget[i] == null)
			{
				ActiveTarget[i] = creep;
				return;	
			}
			
			if (ActiveTarget[i].stealedArgellium == 0)
			{
				ActiveTarget[i] = creep;
				return;
			}
		}
	}
	
	/// <summary>
	/// Returns the slot index, or -1 when the creep is not active.
	/// </summary>
	private int ExistActiveTarget(CreepBase creep)
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			if (ActiveTarget [i] == creep)
			{
				return i;
			}
		}
		return -1;
	}
	
	private void SetNullActiveTarget()
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			ActiveTarget [i] = null;
		}
	}
	
	/// <summary>
	/// True if any slot is null. Unity reports destroyed creeps as null, so their slots also count
	/// as free.
	/// </summary>
	public bool isOneEmty()
	{
		for (int i = 0; i < MAX_TARGETS; i++)
		{
			if (ActiveTarget[i] == null)
				return true;
		}
		return false;
	}
}
