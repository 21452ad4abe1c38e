/*
 * Runs a flame turret between the OnBeginGunAction and OnEndGunAction events that GunBase raises.
 * OnUpdateAction turns the muzzle toward ActiveTarget[0], which GunTrigger fills. While the
 * muzzle's yaw stays within ShootTargetAngle of the target, it plays the start and loop sounds,
 * emits particles and attaches the splash-radius object to that target. The splash object's
 * RadiusCollider callbacks fill TargetsBurn. BurnRoutine gives those creeps the Burn effect and
 * hits them with attack every Burn.DamageRate seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlameThrower : GunTrigger
{
	/// <summary>
	/// Burn acts as a template: BurnRoutine overwrites its Damage with attack and its EffetcTime
	/// with 1 before each use.
	/// </summary>
	public BafEffect.Baf Burn;
	/// <summary>
	/// Largest yaw difference, in degrees, between the muzzle and the target bearing at which the
	/// flame fires.
	/// </summary>
	public float ShootTargetAngle = 12f;
	public float RangeSplash = 1f;
	
	public FlameThrower.SoundArray Sounds;
	[System.Serializable]
	public class SoundArray
	{
		[SoundGroup]
		public string ShootStartSound;
		[SoundGroup]
		public string ShootLoopSound;
		[SoundGroup]
		public string ShootStopSound;
	}
	
	private GameObject SplRadius;
	/// <summary>
	/// Filled in OnBeginAction and read by ToParcticle, so ToParcticle needs OnBeginAction to have
	/// run first.
	/// </summary>
	private Component[] Particles;
	
	private float _timeshot;
	
	[HideInInspector]
	public List <CreepBase> TargetsBurn = new List<CreepBase>();
	
	
	protected void Awake()
	{
		if (!Application.isPlaying)
			return;
		
		base.Awake ();
		OnBeginGunAction += OnBeginAction;
		OnEndGunAction += OnEndAction;
		
		_timeshot = 0f;
		
		CreateRadius();
		
	}
	
	
	float rotX;
	
	private void OnBeginAction()
	{
		Particles = GetComponentsInChildren<ParticleEmitter>();
		// Both coroutines are started by name because Unity's StopCoroutine(string) in OnEndAction
		// only stops coroutines that were started with a string.
		StartCoroutine("OnUpdateAction");
		StartCoroutine("BurnRoutine");
	}
	
	private void OnEndAction()
	{
		StopCoroutine("BurnRoutine");
		StopCoroutine("OnUpdateAction");
		ToParcticle(false);
		// Clearing the sound state lets the start sound play again the next time the gun begins.
		isStartSoundPlayed = false;
		soundResult = null;
		MasterAudio.StopAllSoundsOfTransform(transform);
	}
	
	
	private PlaySoundResult soundResult;
	private bool isStartSoundPlayed;
	
	private IEnumerator OnUpdateAction()
	{
		while (true)
		{    
			// With no target, the stop sound plays only if an earlier start or loop clip is still
			// audible, and the splash object goes back to the gun's origin.
			if (ActiveTarget[0] == null)
			{
				MasterAudio.StopAllSoundsOfTransform(transform);
				
				if (!string.IsNullOrEmpty(Sounds.ShootStopSound) && soundResult != null && soundResult.ActingVariation.VarAudio.isPlaying)
				{
					soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootStopSound, transform);	
					if (soundResult != null && soundResult.SoundPlayed)
					{
						yield return new WaitForSeconds (0.8f);
					}
				}
				
				ToParcticle(false);
				
				// When a creep leaves range, DeActiveEffects destroys its child named "Splash
				// Radius Flame". Unity then reports SplRadius as null, so the splash object is
				// rebuilt here.
				if (SplRadius == null)
				{
					CreateRadius();	
				}
				
				SplRadius.transform.parent = transform;
				SplRadius.transform.localPosition = Vector3.zero;
				
				_isAngleTarget = false;
				isStartSoundPlayed = false;
				soundResult = null;
			}
			else
			{
				// The previous frame's _isAngleTarget chooses between the attack and idle rotation
				// speeds; this call then updates it for the check below.
				RotateToTarget2(_isAngleTarget);
				
				if (_isAngleTarget)
				{
					// isStartSoundPlayed limits the start sound to once per engagement. The inner
					// loop keeps the muzzle turning while it plays, and the flame starts only when
					// it ends.
					if (!string.IsNullOrEmpty(Sounds.ShootStartSound) && soundResult == null && !isStartSoundPlayed)
					{
						isStartSoundPlayed = true;
						soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootStartSound, transform);
		
						if (soundResult != null && soundResult.SoundPlayed)
						{
							while (soundResult.ActingVariation.VarAudio.isPlaying)
							{
								RotateToTarget2(_isAngleTarget);
								yield return null;		
							}
						}
					}
					
					if (!string.IsNullOrEmpty(Sounds.ShootLoopSound))
					{
						if (soundResult == null || !soundResult.ActingVariation.VarAudio.isPlaying)
						{
							soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootLoopSound, transform);
						}
					}
					
					ToParcticle(true);
					RotateToTarget2(_isAngleTarget);
					FlameShot();
				}
				else
				{
					ToParcticle(_isAngleTarget);
					MasterAudio.StopAllSoundsOfTransform(transform);
				}
			}
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Carries the splash collider on the current target, so the creeps that burn are the ones near
	/// it. It re-parents only when the target has changed.
	/// </summary>
	private void FlameShot()
	{
		if (ActiveTarget[0] == null)
		{
			return;
		}
		
		if (SplRadius == null)
		{
			CreateRadius ();	
		}
		
		if (SplRadius.transform.parent != ActiveTarget[0].transform)
		{
			SplRadius.transform.parent = ActiveTarget[0].transform;
			SplRadius.transform.localPosition = Vector3.zero;
		}
		
	}
	
	/// <summary>
	/// Splash enter callback: records the creep and subscribes to its death so it can be dropped
	/// from TargetsBurn.
	/// </summary>
	private void OnBurnEnter(object obj)
	{
		if (obj == null || (obj as GameObject) == null)
			return;
		
		if ((obj as GameObject).GetComponent <CreepBase>() != null)
		{
			CreepBase _creep = (obj as GameObject).GetComponent <CreepBase>();	
			TargetsBurn.Add(_creep);
			
			_creep.OnDie += _OnCreepDie;
		}
	}
	
	private void OnBurnExit(object obj)
	{
		if (obj == null || (obj as GameObject) == null)
			return;
		
		if ((obj as GameObject).GetComponent <CreepBase>() != null)
		{
			CreepBase _creep = (obj as GameObject).GetComponent <CreepBase>();
			TargetsBurn.Remove(_creep);
			
			_creep.OnDie -= _OnCreepDie;
		}
	}
	
	private void _OnCreepDie(object obj)
	{
		TargetsBurn.Remove(obj as CreepBase);
		
		// If the dying creep is the current target, the splash object is moved back to the gun's
		// origin so it stops following that creep.
		if (ActiveTarget[0] != null && SplRadius != null && ActiveTarget[0] == (obj as CreepBase))
		{
			SplRadius.transform.parent = transform;
			SplRadius.transform.localPosition = Vector3.zero;
		}
	}
	
	private IEnumerator BurnRoutine()
	{
		while (true)
		{
			// Each frame, every creep in TargetsBurn gets a BafEffect unless it already has a
			// child named Burn.EffectName.
			if (TargetsBurn.Count > 0)
			{
				for (int i = 0; i < TargetsBurn.Count; i++)
				{
					if (TargetsBurn[i] != null)
					{
						Burn.Damage = attack;
						Burn.EffetcTime = 1;
						
						if (TargetsBurn[i].gameObject.transform.Find(Burn.EffectName) != null)
							continue;
						
						BafEffect baf_eff = TargetsBurn[i].gameObject.AddComponent <BafEffect>();
						baf_eff.CreateBafEffect(Burn);
						
					}
				}
			}
			
			
			// Damage tick. With DamageRate 0.5 at 60 fps, roughly every 30 frames each creep
			// within 9 units takes attack. Creeps farther away are removed and unsubscribed, and
			// i-- revisits the element that shifted into the freed index.
			if (_timeshot < Burn.DamageRate)
			{
				_timeshot += Time.deltaTime;
				
			}
			else
			{
				if (TargetsBurn.Count > 0)
				{
					for (int i = 0; i < TargetsBurn.Count; i++)
					{
						if (TargetsBurn[i] != null)
						{
							float distance = Vector3.Distance(TargetsBurn[i].transform.position,gameObject.transform.position);
							if (distance>9)
							{
								CreepBase _creep = TargetsBurn[i].GetComponent <CreepBase>();
								TargetsBurn.Remove(_creep);
								_creep.OnDie -= _OnCreepDie;
								i--;
							}
							else if(TargetsBurn[i]!= null)
							{
								
								TargetsBurn[i].Hit(attack);
							}
						}
					}
				}
				_timeshot = 0;
			}
			yield return null;
		}
	}
	
	private void RotateToTarget2(bool IsAttack)
	{
		if (ActiveTarget[0] == null)
		{
			return;
		}
		
		Quaternion lookAt = muzzleTransform.rotation;
		
		if(IsAttack)
		{
			RotationSpeed = DefaultRotationSpeedAttack;
		}
		else
		{
			RotationSpeed = DefaultRotationSpeedIdle;
		}
		
		// Each frame the slerp covers deltaTime*RotationSpeed of the remaining turn, for example
		// 0.02*15 = 0.3 at 50 fps, so the muzzle eases toward the target.
		lookAt = Quaternion.Slerp(lookAt, Quaternion.LookRotation(ActiveTarget[0].transform.position - muzzleTransform.position), Time.deltaTime * RotationSpeed);
		
		// Pitch is replaced by rotX clamped to ±10 degrees; yaw and roll come from the slerp.
		rotX = Mathf.Clamp(rotX ,-10f, 10f); 
		
		lookAt.eulerAngles = new Vector3(rotX, lookAt.eulerAngles.y, lookAt.eulerAngles.z);
		muzzleTransform.rotation = lookAt;
		
		// Compares the muzzle's yaw with the bearing to the target, across the 0/360 wrap.
		_isAngleTarget = Mathf.Abs(Mathf.DeltaAngle(Quaternion.LookRotation(ActiveTarget[0].transform.position - muzzleTransform.position).eulerAngles.y, muzzleTransform.eulerAngles.y)) < ShootTargetAngle;
	}
	
	private void ToParcticle(bool stat)
	{
		foreach (ParticleEmitter particle in Particles)
		{
			particle.emit = stat;
		}
	}
    
	/// <summary>
	/// Builds the splash collider under the gun. Its name must match the string that
	/// DeActiveEffects searches for.
	/// </summary>
	private void CreateRadius()
	{
		SplRadius = new GameObject();
		SplRadius.name = "Splash Radius Flame";
		SplRadius.transform.parent = transform;
		
		RadiusCollider _radiusCollider = SplRadius.AddComponent<RadiusCollider>();
		_radiusCollider.radius = RangeSplash;
		
		_radiusCollider.transform.localPosition = Vector3.zero;
		
		_radiusCollider.OnEnterCallback += OnBurnEnter;
		_radiusCollider.OnExitCallback += OnBurnExit;
	}
	
	/// <summary>
	/// In play mode only, draws a red line from the muzzle to the target's creepMotion.targetPoint.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (!Application.isPlaying)
			return;
		
		if (ActiveTarget[0] == null)
		{
			return;
		}
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(muzzleTransform.position, ActiveTarget[0].creepMotion.targetPoint.position);
	}
}
