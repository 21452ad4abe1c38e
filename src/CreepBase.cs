/*
 * Holds a creep's health, bounty, stolen-resource count and animations, and ends its life in one
 * of two ways. Hit lowers hp and either calls Die, or shows the health bar and restarts a timer
 * that hides it. Die fires OnDie, pays bounty credits and destroys the object. Disappear, reached
 * at the exit, removes the stolen Argellium from the player's stock instead. Both endings
 * decrement the level's CreepsAlive.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Базовый класс крипа
/// </summary>
public class CreepBase : GUIDObject
{
	public string locale;				// локализационная подпись
	public float moveSpeed = 1.0f;		// скорость передвижения
	public float turnSpeed = 1.0f;		// скорость поворота
	public bool flying = false;			// крип летает или ездит по земле
	public string startAnimationName	= string.Empty;		// название анимации вылезания (не обязательно)
	public string walkAnimationName		= string.Empty;		// название анимации передвижения
	public float hp						= 1.0f;				// кол-во hp крипа
	private float maxHp;				// начальное количество hp крипа
	public int bounty					= 1;				// кол-во кредитов, которые получает игрок за его смерть

	public UISprite CreepMarkerPrefab;	// маркер крипа

	public int argelliumCount		= 1;				// количество арьгелия которое может украсть крип
	private int _stealedArgellium	= 0;				// количество уже украденного аргелия

	public UISlider HealthBar;			// строка здоровья крипа
	private Transform barParentTrans;	// родительский объект HealthBar

	private float showHealthBarTime = 1.5f;				// время, какое на экране будет отображаться здоровье
	private float healthBarTimer;		// таймер подсчета отдиствия HealthBar на экране
	public CallbackObject OnDie;		// делегат смерти крипа

	public Animation animationObject;	// аниматор
	private CreepMotion _creepMotion;	// "мозг" крипа

	/// <summary>
	/// Поведение крипа
	/// </summary>
	public CreepMotion creepMotion
	{
		get { return _creepMotion; }
	}

	/// <summary>
	/// Количество украденного аргелия с общей базы
	/// </summary>
	public int stealedArgellium
	{
		get { return _stealedArgellium; }
	}

	protected void Awake()
	{
		_creepMotion = GetComponent<CreepMotion>();
		// maxHp keeps the hp set in the inspector as the full-health value. The bar shows hp /
		// maxHp, so hp 10 hit for 4 shows 0.6.
		maxHp = hp;

		if (HealthBar)
		{
			barParentTrans = HealthBar.transform.parent;
			// The bar starts hidden and appears only after a non-lethal hit.
			HealthBar.gameObject.SetActive(false);
		}

		StartCoroutine("AnimationRoutine");
	}

	void LateUpdate()
	{
		// Runs after the creep's movement Update has turned it, so the bar's parent takes the
		// camera's rotation last and faces the camera whatever the creep's heading.
		if (barParentTrans)
		{	// хелс всегда лицом к камере
            var camRot = MonoSingleton<CameraControl>.get.GetCamera.transform.rotation;
			barParentTrans.rotation = camRot;
		}
	}

	/// <summary>
	/// Проигрывание анимаций. Проигрывается начальная анимация, после повторяется анимация ходьбы
	/// </summary>
	/// <returns></returns>
	IEnumerator AnimationRoutine()
	{
		if (!string.IsNullOrEmpty(startAnimationName))
			animationObject.Play(startAnimationName);

		// Waits frame by frame until the start clip stops playing before switching to the walk
		// clip.
		while (animationObject.IsPlaying(startAnimationName))
		{
			yield return null;
		}

		if (!string.IsNullOrEmpty(walkAnimationName))
			animationObject.Play(walkAnimationName);
	}

	/// <summary>
	/// Нанесение урона по крипу
	/// </summary>
	/// <param name="damage">Урон</param>
	public void Hit(float damage)
	{
		if (hp <= 0)
			return;
		hp -= damage;
		if (hp <= 0)
		{
			hp = 0.0f;
			Die();
		}
		else 
		{
			if (HealthBar)
			{
				// The timer coroutine is stopped and restarted by name, so each hit resets the
				// display to a full showHealthBarTime of 1.5 s instead of running two timers.
				StopCoroutine("healthBarTimerRoutine");
				healthBarTimer = showHealthBarTime;
				HealthBar.gameObject.SetActive(true);
				HealthBar.sliderValue = hp / maxHp;
				StartCoroutine("healthBarTimerRoutine");
			}
		}
	}

	/// <summary>
	/// Спрятать строку здоровья
	/// </summary>
	public void HideHealthbar()
	{
		// Requires HealthBar to be assigned, because no check is made here.
		StopCoroutine("healthBarTimerRoutine");
		HealthBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Врутренний таймер показа строки здоровья
	/// </summary>
	/// <returns></returns>
	IEnumerator healthBarTimerRoutine()
	{
		while (healthBarTimer > 0.0f)
		{
			healthBarTimer -= Time.deltaTime;
			yield return false;
		}

		// When the bar hides, all BafEffect components and a child named BurnBaff are destroyed
		// too. These effects therefore last only as long as the bar stays visible after the last
		// hit.
		var bafs = transform.GetComponents<BafEffect>().ToArray();
		for (var i = 0; i < bafs.Length; ++i)
		{
			Destroy(bafs[i]);
		}
		
		var burn = gameObject.transform.Find("BurnBaff");
		if(burn != null)
		{
			Destroy(burn.gameObject);
		}

		HealthBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Крипа украл аргелий
	/// </summary>
	/// <param name="count"></param>
	public void StealArgellium(int count)
	{
		// Adds to what the creep already carries, so a unit picked up on the way is counted too.
		_stealedArgellium += count;
	}

	/// <summary>
	/// Смерть крипа
	/// </summary>
	void Die()
	{
		// OnDie runs before anything is destroyed, so subscribers can detach a carried Argellium
		// or spawn effects while the creep still exists. Destroy itself takes effect only at the
		// end of the frame.
		if (OnDie != null)
			OnDie(this);

		MonoSingleton<ResourceManager>.get.AddResourceAmount(ResourceType.Credits, bounty);
		MonoSingleton<LevelRuntimeBalance>.get.CreepsAlive--;
		Destroy(gameObject);
	}

	public void Disappear()
	{
		// No bounty is paid here. Because OnDie is not raised, children attached to the creep,
		// such as a carried Argellium, are destroyed with it.
		MonoSingleton<ResourceManager>.get.RemoveResourceAmount(ResourceType.Argellium, stealedArgellium);
		MonoSingleton<LevelRuntimeBalance>.get.CreepsAlive--;
		Destroy(gameObject);
	}
}
