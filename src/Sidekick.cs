/*
 * Drives a companion character that copies the player's left-stick movement, aims at the player's
 * reticule and fires its own weapon while a fire button is held. FixedUpdate runs one movement
 * mode per physics step: idle once the exit is reached, idle while an unfreed prisoner, following
 * waypoints back to the player, or copying stick input. Falling more than maximumRangeFromPlayer
 * behind switches to waypoint following, or to a teleport when no path is found. Update applies
 * the skill-bonus HP once the player is ready, runs the fire cooldown, the static power-up timers
 * shared by all sidekicks, and the health bar. TakeDamage feeds the HP setter, which flashes the
 * sprites and calls Die at zero; Die scatters the body parts as physics debris, and TakeDamage
 * then records XP loss and the cause with LevelControl. Prisoners are freed by collision with the
 * player or an already free sidekick, which awards XP and shows the gun again.
 */
using UnityEngine;
using InControl;
using System.Collections.Generic;
using System.Collections;
using Rotorz.FreeScripts;
using PathologicalGames;


public class Sidekick : MonoBehaviour, Damageable
{
	/// <summary>
	/// Velocity of the most recent accepted hit; Die scales it by 10 and adds it to the push on
	/// each scattered sprite.
	/// </summary>
	protected Vector3 lastDamageVelocity;
	/// <summary>
	/// Backing value for HP; only the HP setter writes it, and it is clamped to 0 or more.
	/// </summary>
	protected int _hp;
	public bool isBrassBitPrefabPooled = false;

	Rigidbody _rigidbody;
	SimpleMotor _motor;

	/// <summary>
	/// When true, Update still advances the fire cooldown while a fire button is held but skips
	/// Fire, and a freed prisoner keeps its gun object hidden.
	/// </summary>
	[Space(0f, order = 0)]
	[Header("-------------------- BASIC", order = 1)]
	[Space(5f, order = 2)]
	[SerializeField]
	protected bool sidekickHasNoWeapons;

	/// <summary>
	/// Base HP before skill bonuses; SetUpStartingHP copies it into both HP and maxHP, and
	/// SetSidekickSkillPointBonuses multiplies it in place.
	/// </summary>
	[SerializeField]
	protected int startingHP;
	/// <summary>
	/// Read from PlayerPrefs in Start; the XP methods treat 4, 3 and 1 as their own tiers and every
	/// other value, including 0 when the key is missing, as medium.
	/// </summary>
	int currentDifficulty;

	[SerializeField]
	protected LineRenderer lineRenderer;

	/// <summary>
	/// Per-difficulty XP amounts; the gain set is used by XPGainOnFreed and the loss set by
	/// XPLossOnDeath.
	/// </summary>
	[Header("-------------------- XP GAIN BY FREEING PRISONERS", order = 1)]
	[Space(5f, order = 2)]
	[Space(10f, order = 0)]
	[SerializeField]
	protected int XpGainFreeSidekickEasy;

	[SerializeField]
	protected int XpGainFreeSidekickMedium;
		
	[SerializeField]
	protected int XpGainFreeSidekickHard;

	[SerializeField]
	protected int XpGainFreeSidekickImpossible;

	[SerializeField]
	protected int XpLossDeadSidekickEasy;

	[SerializeField]
	protected int XpLossDeadSidekickMedium;

	[SerializeField]
	protected int XpLossDeadSidekickHard;

	[SerializeField]
	protected int XpLossDeadSidekickImpossible;

	[SerializeField]
	protected bool ShowXpNumberPrefab;
		
	[SerializeField]
	protected GameObject xpNumberPrefab;

	/// <summary>
	/// Last amount applied by XPGainOnFreed or XPLossOnDeath, passed on to the floating XP number.
	/// </summary>
	int XpAmountOnRescue;
	int XpAmountOnDeath;

	[Space(10f, order = 0)]
	[Header("-------------------- SPAWN POINTS", order = 1)]
	[Space(5f, order = 2)]
	[SerializeField]
	protected ParticleSystem muzzleSmoke;

	/// <summary>
	/// Fire uses the centre point for every weapon, the two centre-side points for the extra
	/// shotgun pellets, and all four side points for the super shotgun.
	/// </summary>
	[SerializeField]
	protected Transform bulletSpawnPointLeft;

	[SerializeField]
	protected Transform bulletSpawnPointLeftCenter;

	[SerializeField]
	protected Transform bulletSpawnPoint;

	[SerializeField]
	protected Transform bulletSpawnPointRightCenter;

	[SerializeField]
	protected Transform bulletSpawnPointRight;

	[SerializeField]
	protected Transform brassSpawnPoint;

	[Header("-------------------- PREFABS", order = 1)]
	[Space(5f, order = 2)]
	[Space(10f, order = 0)]
	[SerializeField]
	protected GameObject sidekickGunGameObject;

	[SerializeField]
	protected bool isBloodPrefabPooled;

	[SerializeField]
	protected GameObject bloodPrefab;

	[SerializeField]
	protected bool isDeathPrefabPooled;

	[SerializeField]
	protected GameObject deathPrefab;

	/// <summary>
	/// Seconds each red phase of flashHurt lasts; each of the five flashes is followed by 0.033
	/// seconds of white.
	/// </summary>
	[SerializeField]
	protected float timeObjectTurnsRedOnTakeDamage = 0.05f;

	[SerializeField]
	protected float timeTillDestroyDeathPrefab = 1f;

	[SerializeField]
	protected GameObject brassBit;

	[Space(10f, order = 0)]
	[Space(5f, order = 2)]
	[Header("-------------------- SOUND FX", order = 1)]
	[SerializeField]
	protected AudioClip[] hurtSFX;

	[SerializeField]
	protected AudioSource hurtSource;

	[Space(10f, order = 0)]
	[Header("-------------------- TOUCH DAMAGE", order = 1)]
	[Space(5f, order = 2)]
	public int maxHP = 10;
	public float damageInterval = 2f;

	[SerializeField]
	protected float moveSpeed = 5f;

	float secondsSinceLastDamage = 0;

	//Values For PowerUps
	public static bool rapidFireEnabled = false;
	/// <summary>
	/// Power-up state is split: each flag, length and multiplier is static and shared by every
	/// sidekick, while each secondsSince...Began counter belongs to one instance, and Update on
	/// whichever sidekick first reaches the length clears the shared flag.
	/// </summary>
	public static float lengthOfRapidFireInSeconds;
	float secondsSinceRapidFireBegan = 0;

	public static bool rapidSpeedEnabled = false;
	public static float lengthOfRapidSpeedInSeconds;
	float secondsSinceRapidSpeedBegan = 0;

	//Values For PowerUps
	public static bool invincibilityEnabled = false;
	public static float lengthOfInvincibilityInSeconds;
	float secondsSinceInvincibilityBegan = 0;

	public static bool playerScaleEnabled = false;
	public static float lengthOfPlayerScaleInSeconds;
	float secondsSincePlayerScaleBegan = 0;

	public static bool changeWeaponEnabled = false;
	public static float lengthOfChangeWeaponInSeconds;
	float secondsSinceChangeWeaponBegan = 0;

	/// <summary>
	/// Time.time before which no new shot is allowed; Update pushes it forward by the fire interval
	/// on each shot.
	/// </summary>
	float nextFire;
	public bool isBulletPrefabsPooled;

	//Values For Adjustments To Cooldown
	public static float adjustableFireRate = 1;
	/// <summary>
	/// adjustableFireRate divides the fire interval and adjustableSpeedRate multiplies move speed
	/// while their power-ups run, and newPlayerScale is applied to X and Y during the scale
	/// power-up; the timers set them back to 1 when they end.
	/// </summary>
	public static float adjustableSpeedRate = 1;
	public static float newPlayerScale = 1;
	public static float defaultPlayerScale = 1;
	/// <summary>
	/// Awake sets this to the latest sidekick to wake, so with several sidekicks the static
	/// Transform and StaticHP refer to that one only; Transform returns null before any sidekick
	/// has woken.
	/// </summary>
	protected static Sidekick instance;
	public static Transform Transform { get { return instance == null ? null : instance.transform; } }

	protected Animator animator;

	/// <summary>
	/// weaponType is read once in Start to set both the default and the current weapon; Fire and
	/// setFireRate read only currentWeaponType afterwards.
	/// </summary>
	[Space(10f, order = 0)]
	[Header("-------------------- WEAPONS", order = 1)]
	[Space(5f, order = 2)]
	public WeaponType weaponType;
	WeaponType defaultWeaponType;
	WeaponType currentWeaponType;

	[SerializeField]
	protected Bullet bulletPrefab;

	[SerializeField]
	protected AudioSource gunFireSFX;

	[SerializeField]
	protected Bullet machineGunBulletPrefab;

	[SerializeField]
	protected AudioSource machineGunFireSFX;

	[SerializeField]
	protected Bullet shotgunBulletPrefab;

	[SerializeField]
	protected AudioSource shotgunFireSFX;

	[SerializeField]
	protected Bullet superShotgunBulletPrefab;

	[SerializeField]
	protected AudioSource superShotgunFireSFX;

	[SerializeField]
	protected Bullet rocketLauncherBulletPrefab;

	[SerializeField]
	protected AudioSource rocketLauncherFireSFX;

	public float flamethrowerKickBack = 0f;

	[SerializeField]
	protected Bullet flamethrowerBulletPrefab;

	[SerializeField]
	protected AudioSource flamethrowerFireSFX;

	[SerializeField]
	protected Bullet grenadeBulletPrefab;

	[SerializeField]
	protected AudioSource grenadeFireSFX;

	[SerializeField]
	protected Bullet lightningBulletPrefab;

	[SerializeField]
	protected AudioSource lightningFireSFX;

	public float reticleMultiplier = 1f;
	public float reticleZ = -1f;
	public float lineLength = 8f;

	/// <summary>
	/// Interval in seconds of the current weapon, refreshed by setFireRate before each shot.
	/// </summary>
	float fireRate = 0.5f;

	public float gunFireRate = 0.5f;
	public float gunKickBack = 0.1f;

	[Space(10f, order = 0)]
	public float machineGunFireRate = 0.1f;
	public float machineGunKickBack = 0.1f;

	[Space(10f, order = 0)]
	public float shotgunFireRate = 0.5f;
	public float shotgunKickBack = 0.2f;

	[Space(10f, order = 0)]
	public float superShotgunFireRate = 0.5f;
	public float superShotgunKickBack = 0.3f;

	[Space(10f, order = 0)]
	public float rocketLauncherFireRate = 0.5f;
	public float rocketLauncherKickBack = 0.1f;

	[Space(10f, order = 0)]
	public float flamethrowerFireRate = 0.1f;
	public float flameArc = 30f;

	[Space(10f, order = 0)]
	public float grenadeFireRate = 0.5f;
	public float grenadeKickBack = 0.1f;
	public float grenadeArc = 30f;

	[Space(10f, order = 0)]
	public float lightningFireRate = 0.5f;
	public float lightningKickBack = 0.1f;
	public float lightningArc = 15f;
	/// <summary>
	/// Cleared in Start for prisoners and set again by any of the freeing collisions.
	/// </summary>
	[HideInInspector]
	public bool sidekickIsFree = true;

	[Space(10f, order = 0)]
	[Header("-------------------- PRISONER", order = 1)]
	[Space(5f, order = 2)]
	public bool isPrisoner = false;
	/// <summary>
	/// Becomes true on any of the three freeing collisions, not only a player touch; once true the
	/// sidekick moves and fires like a free one and OnCollisionEnter ignores further collisions.
	/// </summary>
	bool sidekickHasBeenFreedByPlayerTouch = false;

	[SerializeField]
	protected GameObject prisonerFreedPrefab;

	[SerializeField]
	protected GameObject prisonerPopupPrefab;

	[SerializeField]
	protected AudioSource prisonerFreedSFX;

	public bool sidekickHasMadeItToTheExit = false;

	[Space(5f, order = 2)]
	[SerializeField]
	[Header("-------------------- HEALTH METER", order = 1)]
	[Space(10f, order = 0)]
	protected bool showHealthMeter = false;
	[SerializeField]
	protected GameObject healthMeterGameObject;
	/// <summary>
	/// HP divided by maxHP, capped at 1, used as the health bar's X scale.
	/// </summary>
	float percentHP;

	/// <summary>
	/// Beyond this distance from the player, FixedUpdate_WhilstUnderPlayerControl switches to
	/// waypoint following or teleports.
	/// </summary>
	public float maximumRangeFromPlayer = 6;

	/// <summary>
	/// While following waypoints, stick input ends the path only once the sidekick is this close to
	/// the player.
	/// </summary>
	public float interruptNavigatingToPlayerWithinRange = 3;
	public float navigatingToPlayerSpeed = 5;
	/// <summary>
	/// Remaining waypoints toward the player; index 0 is the current target and is removed on
	/// arrival within 3 units.
	/// </summary>
	List<Vector3> _pathToPlayer = new List<Vector3>();

	/// <summary>
	/// Becomes true the first frame the player exists with bonuses ready, so the bonus setup in
	/// Update runs once per sidekick.
	/// </summary>
	bool playerIsActive = false;
	bool isNavigatingToPlayer;

	[Space(10f, order = 0)]
	[Header("-------------------- GAME OVER IS OVER IF THIS SIDEKICK DIES?", order = 1)]
	[Space(5f, order = 2)]
	public bool gameIsOverIfThisSidekickDies = false;

	/// <summary>
	/// Damage is ignored entirely while the player's invincibility is on, after the level is
	/// complete, while the main camera is moving, or once HP is 0 (a dead sidekick waiting for its
	/// Destroy does not die again). whatTypeOfBullet codes are 0 touch, 1 bullet,
	/// 2 rocket, 3 grenade, 4 flame, 5 knife, 6 mine and 7 explosion. Any other code records the
	/// death without a cause.
	/// </summary>
	public void TakeDamage(Vector3 position, Vector3 velocity, int damageReceived, string whoDidTheDamage = "Nobody", int whatTypeOfBullet = 0)
	{
		if (Player.invincibilityEnabled != true)
		{
			if(LevelControl.isLevelComplete != true)
			{
				// Looked up on every hit; while the camera reports IsMoving, the hit is dropped
				// entirely, with no blood and no HP change.
				GameObject camera = GameObject.FindWithTag("MainCamera");

				if (camera.GetComponent<CameraMovement>().IsMoving != true && HP > 0)
				{
					if (isBloodPrefabPooled == true)
					{
						// Blood appears one unit along negative Z from the hit point, either from
						// the Projectiles pool or as a copy destroyed after one second.
						PoolManager.Pools["Projectiles"].Spawn(bloodPrefab, position - Vector3.forward, Quaternion.identity);
					}
					else
					{
						var blood = Instantiate(bloodPrefab, position - Vector3.forward, Quaternion.identity);
						Destroy(blood.gameObject, 1f);
					}

					lastDamageVelocity = velocity;
					// Example: HP 3 and 5 damage gives -2, stored as 0; the HP setter then plays
					// the hurt effects and runs Die before the XP and statistics calls below.
					// Destroy in Die takes effect at the end of the frame, so those calls still
					// run on this object.
					var newHP = HP - damageReceived;

					if (newHP < 0)
					{
						HP = 0;
					}
					else
					{
						HP = newHP;
					}

					if (HP <= 0)
					{
						Debug.Log("Killed by " + whoDidTheDamage);

						// XP loss applies to every death whatever its cause, before the cause
						// counters.
						XPLossOnDeath();

						//TouchWeapon
						if (whatTypeOfBullet == 0)
						{
							LevelControl.IncrementSidekickDeathsByEnemyTouchTotal();
						}
						//Bullet
						else if (whatTypeOfBullet == 1)
						{
							LevelControl.IncrementSidekickDeathsByBulletTotal();
						}
						//Rockets
						else if (whatTypeOfBullet == 2)
						{
							LevelControl.IncrementSidekickDeathsByRocketsTotal();
						}
						//Grenade
						else if (whatTypeOfBullet == 3)
						{
							LevelControl.IncrementSidekickDeathsByGrenadesTotal();
						}
						//Flame
						else if (whatTypeOfBullet == 4)
						{
							LevelControl.IncrementSidekickDeathsByFlamesTotal();
						}
						//Knife
						else if (whatTypeOfBullet == 5)
						{
							LevelControl.IncrementSidekickDeathsByKnifeTotal();
						}
						//Mine
						else if (whatTypeOfBullet == 6)
						{
							LevelControl.IncrementSidekickDeathsByMineTotal();
						}
						//Explosion
						else if (whatTypeOfBullet == 7)
						{
							LevelControl.IncrementSidekickDeathsByExplosionTotal();
						}

						// Only deaths reported by "Enemy" also count toward enemy kill totals, and
						// there only codes 0 to 5 have a counter; mine and explosion deaths go to
						// the sidekick death totals alone.
						if (whoDidTheDamage == "Enemy")
						{
							//TouchWeapon
							if (whatTypeOfBullet == 0)
							{
								LevelControl.IncrementEnemyTouchedKillsTotal();
							}
							//Bullet
							else if (whatTypeOfBullet == 1)
							{
								LevelControl.IncrementEnemyBulletsKillsTotal();
							}
							//Rockets
							else if (whatTypeOfBullet == 2)
							{
								LevelControl.IncrementEnemyRocketsKillsTotal();
							}
							//Grenade
							else if (whatTypeOfBullet == 3)
							{
								LevelControl.IncrementEnemyGrenadesKillsTotal();
							}
							//Flame
							else if (whatTypeOfBullet == 4)
							{
								LevelControl.IncrementEnemyFlamesKillsTotal();
							}
							//Knife
							else if (whatTypeOfBullet == 5)
							{
								LevelControl.IncrementEnemyKnifeKillsTotal();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// StaticHP ignores this object and reads and writes the HP of instance, the last sidekick to
	/// run Awake.
	/// </summary>
	public int StaticHP
	{
		set { instance.HP = value; }
		get { return instance.HP; }
	}

	public int HP
	{
		get { return _hp;  }
		// Any decrease plays a random clip from hurtSFX and starts the red flash, while increases
		// and equal values stay silent. A result of 0 after clamping always calls Die, including a
		// direct set to 0 or a startingHP of 0 at setup.
		set
		{
			if (value < _hp)
			{
				hurtSource.clip = hurtSFX[Random.Range(0, hurtSFX.Length)];
				hurtSource.Play();
				StartCoroutine(flashHurt());
			}

			_hp = Mathf.Max(0, value);

			if (_hp == 0)
			{
				Die();
			}
		}
	}

	/// <summary>
	/// Sprites are collected once at the start, then every one not tagged
	/// "DestroyThisBodyPartOnDeath" turns red and back to white five times; with the default 0.05
	/// seconds red this takes 5 × (0.05 + 0.033) = 0.415 seconds. The coroutine runs on this
	/// component, so destroying the sidekick stops it.
	/// </summary>
	protected IEnumerator flashHurt()
	{
		var spriteRendererComponents = GetComponentsInChildren<SpriteRenderer>();

		for (var x = 0; x < 5; x++)
		{
			foreach (var spriteRenderer in spriteRendererComponents)
			{
				if (spriteRenderer.gameObject.CompareTag("DestroyThisBodyPartOnDeath") != true)
				{
					spriteRenderer.color = Color.red;
				}
			}

			yield return new WaitForSeconds(timeObjectTurnsRedOnTakeDamage);

			foreach (var spriteRenderer in spriteRendererComponents)
			{
				if (spriteRenderer.gameObject.CompareTag("DestroyThisBodyPartOnDeath") != true)
				{
					spriteRenderer.color = Color.white;
				}
			}

			yield return new WaitForSeconds(0.033f);
		}
	}

	/// <summary>
	/// Spawns the death effect, shakes the camera, turns the body sprites into loose physics
	/// debris, optionally ends the game, then removes the sidekick.
	/// </summary>
	protected void Die()
	{
		if (isDeathPrefabPooled == true)
		{
			PoolManager.Pools["Projectiles"].Spawn(deathPrefab, transform.position - Vector3.forward, Quaternion.identity);
		}
		else
		{
			var deathEffect = Instantiate(deathPrefab, transform.position - Vector3.forward, Quaternion.identity);
			Destroy(deathEffect.gameObject, timeTillDestroyDeathPrefab);
		}

		CameraController.AddScreenShakeOverTime(0.5f, 1);

		//remove from game after having died
		{
			var spriteRendererComponents = GetComponentsInChildren<SpriteRenderer>();

			foreach (var spriteRenderer in spriteRendererComponents)
			{
				//Get every sprite except the shadow and apply physics to it will causing it to collide with the ground so it wont completely disappear from the game and 
				//child the object to nothing so pawn no inherit the rotation of the player object. Last thing is to give the object a velocity of the last
				//damage (a bullet) and 90 unity spheres that apply force. 

				if (!spriteRenderer.GetComponent<Shadow>() && !spriteRenderer.gameObject.CompareTag("DestroyThisBodyPartOnDeath"))
				{
					// Detaching first keeps the part in the scene when Destroy removes this object
					// and its remaining children at the end of the frame.
					spriteRenderer.transform.parent = null;

					spriteRenderer.gameObject.AddComponent(typeof(SphereCollider));
					Rigidbody rb = (Rigidbody)spriteRenderer.gameObject.AddComponent(typeof(Rigidbody));
					// The "Brass" layer is looked up by name, so the collision settings for that
					// layer decide what the debris hits.
					rb.gameObject.layer = LayerMask.NameToLayer("Brass");
					rb.angularDrag = 1;
					// Only Z rotation stays free, so debris spins within the 2D plane. Example:
					// lastDamageVelocity (3, 0, 0) adds (30, 0, 0) to a random push of length 100.
					rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					rb.AddForce((Random.onUnitSphere * 100) + (lastDamageVelocity * 10));
					spriteRenderer.color = Color.red;

				}
			}
		}

		if (gameIsOverIfThisSidekickDies)
		{
			LevelControlPlaceScriptOnTouchToWinObject.instance.CallGameOverFromSidekick();
		}

		// The game-over call above runs while this object still exists; the destroy itself takes
		// effect at the end of the frame.
		Destroy(gameObject);
	}

	/// <summary>
	/// Setting maxHP to the same value makes the health bar start full. It runs from Awake and
	/// again after skill bonuses, and that second call also wipes out any damage taken before it.
	/// </summary>
	void SetUpStartingHP ()
	{
		HP = startingHP;
		maxHP = startingHP;
	}

	/// <summary>
	/// Awake sets instance and HP before any Start in the scene runs, so other objects can read
	/// them from their own Start.
	/// </summary>
	void Awake()
	{
		instance = this;
		SetUpStartingHP();

		_rigidbody = GetComponent<Rigidbody>();
		_motor = GetComponent<SimpleMotor>();
	}

	void Start()
	{
		animator = GetComponent<Animator>();

		// Both copies come from the inspector value; the change-weapon timer restores
		// currentWeaponType from defaultWeaponType.
		defaultWeaponType = weaponType;
		currentWeaponType = weaponType;

		setFireRate();

		// GetInt returns 0 when the key is absent, and the XP methods treat 0 as medium.
		currentDifficulty = PlayerPrefs.GetInt("difficulty");

		// A prisoner starts with its gun and its health meter's parent hidden, on layer 18 and not
		// free; the freeing collision reverses each of these and moves it to layer 11.
		if (isPrisoner == true)
		{
			sidekickGunGameObject.SetActive(false);

			if (healthMeterGameObject != null)
			{
				healthMeterGameObject.transform.parent.gameObject.SetActive(false);
			}
		}

		if (isPrisoner == true)
		{
			gameObject.layer = 18;

			sidekickIsFree = false;
		}
	}

	/// <summary>
	/// startingHP is multiplied in place, so every call compounds; for example 10 with a bonus of
	/// 0.5 becomes 15, with the product truncated toward zero. Update calls it once, guarded by
	/// playerIsActive, and follows with SetUpStartingHP to apply the result.
	/// </summary>
	public void SetSidekickSkillPointBonuses ()
	{
		//start extra hp
		startingHP = (int) (startingHP * (1 + Player.playerSkill5TotalBonusForSidekicks));
	}

	/// <summary>
	/// Called before every shot so fireRate matches currentWeaponType at that moment; an unknown
	/// type logs an error and keeps the previous interval.
	/// </summary>
	void setFireRate()
	{
		//Choose which gun should be used
		switch (currentWeaponType)
		{
			//GUNS - Statistic Is For Noob Sidekicks Who Can't Aim Properly So With Each Gun Below They Are Slightly Better Than A Bad Aim
			case WeaponType.Gun:
				fireRate = gunFireRate;
				break;
			case WeaponType.MachineGun:
				fireRate = machineGunFireRate;
				break;
			case WeaponType.Shotgun:
				fireRate = shotgunFireRate;
				break;
			case WeaponType.SuperShotgun:
				fireRate = superShotgunFireRate;
				break;
			case WeaponType.RocketLauncher:
				fireRate = rocketLauncherFireRate;
				break;
			case WeaponType.Flamethrower:
				fireRate = flamethrowerFireRate;
				break;
			case WeaponType.Grenade:
				fireRate = grenadeFireRate;
				break;
			case WeaponType.Lightning:
				fireRate = lightningFireRate;
				break;
			default:
				Debug.LogError(string.Format("Unexpected gun type '{0}.", currentWeaponType));
				break;
		}
	}

	/// <summary>
	/// One mode runs per physics step, checked in this priority: exit reached, unfreed prisoner,
	/// waypoint following, then stick control. The first two modes leave the motor's TargetVelocity
	/// untouched.
	/// </summary>
	void FixedUpdate()
	{
		if (sidekickHasMadeItToTheExit)
		{
			FixedUpdate_WhilstHasReachedExit();
		}
		else if (isPrisoner && !sidekickHasBeenFreedByPlayerTouch)
		{
			FixedUpdate_WhilstHeldPrisoner();
		}
		else if (isNavigatingToPlayer)
		{
			FixedUpdate_WhilstNavigatingToPlayer();
		}
		else
		{
			FixedUpdate_WhilstUnderPlayerControl();
		}
	}

	void FixedUpdate_WhilstHasReachedExit()
	{
		//do nothing once the exit has been reached
	}

	void FixedUpdate_WhilstHeldPrisoner()
	{
		///THIS REFERES TO A PRISONER THAT IS FREED ONLY BY A TOUCH FROM THE PLAYER - SET THIS IS THE INSPECTOR FOR THE SIDEKICK TO BE TRUE
	}

	/// <summary>
	/// Steers toward _pathToPlayer[0] at navigatingToPlayerSpeed, dropping each waypoint within 3
	/// units and ending the path when none are left.
	/// </summary>
	void FixedUpdate_WhilstNavigatingToPlayer()
	{
		var inputDevice = InputManager.ActiveDevice;

		if (Player.Current == null)
		{
			return;
		}

		var position = transform.position;
		var target = _pathToPlayer[0];

		if (Vector3.Distance(position, target) < 3f)
		{
			_pathToPlayer.RemoveAt(0);

			if (_pathToPlayer.Count == 0)
			{
				isNavigatingToPlayer = false;
				return;
			}

			target = _pathToPlayer[0];
		}

		// Inside solid space by Pathfinder's test, the sidekick jumps onto the player and path
		// following ends; the rest of this step still runs with the waypoint already chosen.
		if (Pathfinder.IsPointSolid(position))
		{
			TeleportToPlayer();
		}

		var heading = (target - position).normalized;
		_rigidbody.angularVelocity = Vector3.zero;
		_motor.TargetVelocity = heading * navigatingToPlayerSpeed;

		// Stick input near the player ends path following, so the next step returns to stick
		// control; farther away the stick is ignored.
		if (Vector3.Distance(position, Player.Current.transform.position) <= interruptNavigatingToPlayerWithinRange)
		{
			if (!Mathf.Approximately(inputDevice.LeftStickX, 0f) || !Mathf.Approximately(inputDevice.LeftStickY, 0))
			{
				isNavigatingToPlayer = false;
				return;
			}
		}
	}

	/// <summary>
	/// Every free sidekick reads the same left stick as the player, so they move together.
	/// </summary>
	void FixedUpdate_WhilstUnderPlayerControl()
	{
		if (Player.Current == null)
		{
			return;
		}
			
		var position = transform.position;
		var playerPosition = Player.Current.transform.position;
		var inputDevice = InputManager.ActiveDevice;

		// Example: stick (1, 0), moveSpeed 5 and adjustableSpeedRate 2 during rapid speed give a
		// target velocity of (10, 0, 0); without the power-up it is (5, 0, 0). Zeroing angular
		// velocity keeps collisions from spinning the body.
		var moveInput = inputDevice.LeftStick.Value;

		if (rapidSpeedEnabled == true)
		{
			_motor.TargetVelocity = moveInput * moveSpeed * adjustableSpeedRate;
			_rigidbody.angularVelocity = Vector3.zero;
		}
		else
		{
			_motor.TargetVelocity = moveInput * moveSpeed;
			_rigidbody.angularVelocity = Vector3.zero;
		}

		animator.SetBool(AnimatorPropertyKeys.Moving, _motor.IsMoving);

		float distance = Vector3.Distance (position, playerPosition);

		// When FindPath returns true, the first entry of the filled list is dropped and path
		// following takes over from the next step; when it returns false the sidekick teleports
		// instead.
		if (distance > maximumRangeFromPlayer)
		{
			isNavigatingToPlayer = Pathfinder.FindPath(position, playerPosition, _pathToPlayer);

			if (isNavigatingToPlayer)
			{
				_pathToPlayer.RemoveAt(0);
			}
			else
			{
				TeleportToPlayer();
			}
		}
	}

	/// <summary>
	/// Both callers have already returned early when Player.Current is null, so the player's
	/// position is available here.
	/// </summary>
	void TeleportToPlayer()
	{
		transform.position = Player.Current.transform.position;
		isNavigatingToPlayer = false;
	}

	void Update()
	{
		// Runs once per sidekick, on the first frame the player exists with bonuses ready; HP is
		// reset to the boosted startingHP.
		if (!playerIsActive && Player.Current != null && Player.playerBonusesHaveBeenSetup)
		{
			playerIsActive = true;

			SetSidekickSkillPointBonuses();
			SetUpStartingHP();
		}
			
		var inputDevice = InputManager.ActiveDevice;
			
		// The aim line runs lineLength units along transform.up from the line renderer's own
		// position.
		lineRenderer.SetPosition(0, lineRenderer.transform.position);
		lineRenderer.SetPosition(1, lineRenderer.transform.position + (transform.up * lineLength));

		if (Player.Current != null)
		{
			// Faces the player's reticule, so every sidekick aims where the player aims.
			transform.rotation = transform.GetLookAt2DRotation(Player.Current.ReticuleTransform.position);
		}

		if (isPrisoner == false || sidekickHasBeenFreedByPlayerTouch == true)
		{
			// Any of Action1, the left trigger or the right trigger fires. Example: fireRate 0.5
			// with adjustableFireRate 2 during rapid fire allows a shot every 0.25 seconds.
			if (inputDevice.Action1.IsPressed || inputDevice.LeftTrigger.IsPressed || (bool)inputDevice.RightTrigger)
			{
				if (Time.time > nextFire)
				{
					setFireRate();

					if (rapidFireEnabled == true)
					{
						nextFire = Time.time + fireRate / adjustableFireRate;
					}
					else
					{
						nextFire = Time.time + fireRate;
					}

					// The cooldown above has already advanced, so a weaponless sidekick still
					// keeps the same shot timing.
					if (sidekickHasNoWeapons != true)
					{
						Fire();
					}
				}
			}
		}

		secondsSinceLastDamage += Time.deltaTime;

		//powerup
		if (rapidSpeedEnabled == true)
		{
			if (lengthOfRapidSpeedInSeconds > secondsSinceRapidSpeedBegan)
			{
				secondsSinceRapidSpeedBegan += Time.deltaTime;
			}
			else
			{
				// Ending restores the shared multiplier to 1 and the shared length to 5 for every
				// sidekick at once.
				rapidSpeedEnabled = false;
				adjustableSpeedRate = 1;
				lengthOfRapidSpeedInSeconds = 5;
				secondsSinceRapidSpeedBegan = 0;
			}
		}
		else
		{
			// Another sidekick ended the power-up first, so this one's counter starts again too.
			secondsSinceRapidSpeedBegan = 0;
		}

		//powerup
		if (rapidFireEnabled == true)
		{
			if (lengthOfRapidFireInSeconds > secondsSinceRapidFireBegan)
			{
				secondsSinceRapidFireBegan += Time.deltaTime;
			}
			else
			{
				rapidFireEnabled = false;
				adjustableFireRate = 1;
				lengthOfRapidFireInSeconds = 5;
				secondsSinceRapidFireBegan = 0;
			}
		}
		else
		{
			secondsSinceRapidFireBegan = 0;
		}

		//powerup
		if (invincibilityEnabled == true)
		{
			if (lengthOfInvincibilityInSeconds > secondsSinceInvincibilityBegan)
			{
				secondsSinceInvincibilityBegan += Time.deltaTime;
			}
			else
			{
				invincibilityEnabled = false;
				// Ending invincibility destroys one object found with the "Damager" tag and sets
				// the shared length back to 0.
				GameObject damager = GameObject.FindWithTag("Damager");
				Destroy(damager);
				lengthOfInvincibilityInSeconds = 0;
				secondsSinceInvincibilityBegan = 0;
			}
		}
		else
		{
			secondsSinceInvincibilityBegan = 0;
		}
			
		//powerup - may seem a little jittery, but this in increasing the scale of the object up and down, not only onObjectCreated. Looks fine in game!
		if (playerScaleEnabled == true)
		{
			// Each sidekick applies the enlarged scale on its first frame of the power-up, while its
			// own counter is still exactly 0. The Z axis stays at the default scale.
			if (secondsSincePlayerScaleBegan == 0)
			{
				// Example: newPlayerScale 2 with defaultPlayerScale 1 gives a scale of (2, 2, 1).
				transform.localScale = new Vector3(newPlayerScale, newPlayerScale, defaultPlayerScale);
			}

			if (lengthOfPlayerScaleInSeconds > secondsSincePlayerScaleBegan)
			{
				secondsSincePlayerScaleBegan += Time.deltaTime;
			}
			else
			{
				transform.localScale = new Vector3(defaultPlayerScale, defaultPlayerScale, defaultPlayerScale);
				playerScaleEnabled = false;
				newPlayerScale = 1;
				lengthOfPlayerScaleInSeconds = 5;
				secondsSincePlayerScaleBegan = 0;
			}
		}
		else if (secondsSincePlayerScaleBegan != 0)
		{
			// Another sidekick ended the power-up first, so this one takes its default scale too.
			transform.localScale = new Vector3(defaultPlayerScale, defaultPlayerScale, defaultPlayerScale);
			secondsSincePlayerScaleBegan = 0;
		}

		//powerup
		if (changeWeaponEnabled == true)
		{
			if (lengthOfChangeWeaponInSeconds > secondsSinceChangeWeaponBegan)
			{
				secondsSinceChangeWeaponBegan += Time.deltaTime;
			}
			else
			{
				//change the weapon back to it's initial loadout
				currentWeaponType = defaultWeaponType;
				// setFireRate runs before every shot, so the restored weapon's interval applies
				// from the next shot.
				changeWeaponEnabled = false;
				lengthOfChangeWeaponInSeconds = 0;
				secondsSinceChangeWeaponBegan = 0;
			}
		}
		else if (secondsSinceChangeWeaponBegan != 0)
		{
			// Another sidekick ended the power-up first, so this one takes its initial loadout too.
			currentWeaponType = defaultWeaponType;
			secondsSinceChangeWeaponBegan = 0;
		}

		//health bar
		if (showHealthMeter == true)
		{
			// Example: HP 7 and maxHP 10 give 0.7; an HP above maxHP is capped at 1.
			percentHP = (HP * 1f) / (maxHP * 1f);

			if (percentHP > 1)
			{
				percentHP = 1;
			}

			if (healthMeterGameObject != null)
			{
				healthMeterGameObject.transform.localScale  = new Vector3(percentHP, 1, 1);
			}
		}
	}

	void Fire()
	{
		// Every weapon emits 10 smoke particles per shot.
		muzzleSmoke.Emit(10);

		// Flamethrower and grenade shots skip the Fire animator trigger.
		if (currentWeaponType != WeaponType.Flamethrower && currentWeaponType != WeaponType.Grenade)
		{
			animator.SetTrigger(AnimatorPropertyKeys.Fire);
		}

		switch (currentWeaponType)
		{
			//NEGOTIATOR PISTOL
			case WeaponType.Gun:

				gunFireSFX.Play();

				CameraController.AddScreenShake(transform.up * gunKickBack);

				if (isBulletPrefabsPooled == true)
				{
					// Pooled shots look up their prefab in the Projectiles pool by name, with "
					// (Pooled)" appended for the gun, machine gun, shotgun and super shotgun and
					// by the bare name for rockets, flames, grenades and lightning. Only the
					// pooled branches update LevelControl's fired counters.
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[bulletPrefab.name + " (Pooled)"];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, bulletSpawnPoint.rotation);

					LevelControl.IncrementSidekickBulletsFiredTotal();
				}
				else
				{
					Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
				}

				break;

			//MACHINE GUN
			case WeaponType.MachineGun:

				machineGunFireSFX.Play();

				CameraController.AddScreenShake(transform.up * machineGunKickBack);

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[machineGunBulletPrefab.name + " (Pooled)"];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, bulletSpawnPoint.rotation);

					LevelControl.IncrementSidekickBulletsFiredTotal();
				}
				else
				{
					Instantiate(machineGunBulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
				}

				break;

			//SHOT GUN
			case WeaponType.Shotgun:

				shotgunFireSFX.Play();

				CameraController.AddScreenShake(transform.up * shotgunKickBack);

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[shotgunBulletPrefab.name + " (Pooled)"];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, bulletSpawnPoint.rotation);

					// Three increments cover this centre pellet plus the two centre-side pellets
					// spawned after the switch.
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
				}
				else
				{
					Instantiate(shotgunBulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
				}

				break;

			//SUPER SHOT GUN
			case WeaponType.SuperShotgun:

				superShotgunFireSFX.Play();

				CameraController.AddScreenShake(transform.up * superShotgunKickBack);

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[superShotgunBulletPrefab.name + " (Pooled)"];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, bulletSpawnPoint.rotation);

					// Five increments cover this centre pellet plus the four side pellets spawned
					// after the switch.
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
					LevelControl.IncrementSidekickBulletsFiredTotal();
				}
				else
				{
					Instantiate(superShotgunBulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
				}

				break;

			//ROCKET LAUNCHER
			case WeaponType.RocketLauncher:

				rocketLauncherFireSFX.Play();

				//Lets your weapon kick back when fired - can make the firing feel more weighted
				CameraController.AddScreenShake(transform.up * rocketLauncherKickBack);

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[rocketLauncherBulletPrefab.name];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, bulletSpawnPoint.rotation);

					LevelControl.IncrementSidekickRocketsFiredTotal();
				}
				else
				{
					Instantiate(rocketLauncherBulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
				}

				break;

			//FLAME THROWER
			case WeaponType.Flamethrower:

				//Only play the sound effect if the fire rate is over 0.1, otherwise randomly play the sfx via percentage, due to the clip being 0.1 seconds
				if (fireRate < 0.1)
				{
					// Example: with fireRate 0.05 the clip plays when a random value between 0 and
					// 0.1 falls below 0.05, about half the shots; the default 0.1 is not below
					// 0.1, so the clip always plays.
					float randomPercentagePlayAudio = Random.Range(0f, 0.1f);

					if (randomPercentagePlayAudio < fireRate)
					{
						flamethrowerFireSFX.Play();
					}
				}
				else
				{
					flamethrowerFireSFX.Play();
				}

				CameraController.AddScreenShake(transform.up * flamethrowerKickBack);

				// The centre rotation is turned by a random angle about Z within plus or minus
				// flameArc degrees; the default 30 gives a 60 degree spread. Grenades and
				// lightning do the same with their own arcs.
				Quaternion rotationMod = Quaternion.Euler(0f, 0f, Random.Range(-flameArc, flameArc));
				Quaternion spawnRotation = bulletSpawnPoint.rotation * rotationMod;

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[flamethrowerBulletPrefab.name];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, spawnRotation);

					LevelControl.IncrementSidekickFlamesFiredTotal();
				}
				else
				{
					Instantiate(flamethrowerBulletPrefab, bulletSpawnPoint.position, spawnRotation);
				}

				break;

			//GRENADE
			case WeaponType.Grenade:

				grenadeFireSFX.Play();

				CameraController.AddScreenShake(transform.up * grenadeKickBack);

				Quaternion rotationMod2 = Quaternion.Euler(0f, 0f, Random.Range(-grenadeArc, grenadeArc));
				Quaternion spawnRotation2 = bulletSpawnPoint.rotation * rotationMod2;

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[grenadeBulletPrefab.name];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, spawnRotation2);

					LevelControl.IncrementSidekickGrenadesThrownTotal();
				}
				else
				{
					Instantiate(grenadeBulletPrefab, bulletSpawnPoint.position, spawnRotation2);
				}

				break;

			//LIGHTNING
			case WeaponType.Lightning:

				lightningFireSFX.Play();

				CameraController.AddScreenShake(transform.up * lightningKickBack);

				Quaternion rotationMod3 = Quaternion.Euler(0f, 0f, Random.Range(-lightningArc, lightningArc));
				Quaternion spawnRotation3 = bulletSpawnPoint.rotation * rotationMod3;

				if (isBulletPrefabsPooled == true)
				{
					Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[lightningBulletPrefab.name];
					PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPoint.position, spawnRotation3);
				}
				else
				{
					Instantiate(lightningBulletPrefab, bulletSpawnPoint.position, spawnRotation3);
				}
				break;
		}

		//Left Center Bullet Prefab Spawn - For Shotgun Only - Looks Cooler
		if (currentWeaponType == WeaponType.Shotgun)
		{
			// The extra pellets use the centre-side spawn points' own rotations, with no random
			// arc.
			if (isBulletPrefabsPooled == true)
			{
				//Left Spawn Point
				Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[shotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPointLeftCenter.position, bulletSpawnPointLeftCenter.rotation);

				//Right Spawn Point
				Transform bulletPrefabPool2 = PoolManager.Pools["Projectiles"].prefabs[shotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool2, bulletSpawnPointRightCenter.position, bulletSpawnPointRightCenter.rotation);
			}
			else
			{
				//Left Center Spawn Point
				Instantiate(shotgunBulletPrefab, bulletSpawnPointLeftCenter.position, bulletSpawnPointLeftCenter.rotation);

				//Right Center Spawn Point
				Instantiate(shotgunBulletPrefab, bulletSpawnPointRightCenter.position, bulletSpawnPointRightCenter.rotation);
			}
		}

		//Left Center Bullet Prefab Spawn - For SuperShotgun Only - Looks Cooler
		if (currentWeaponType == WeaponType.SuperShotgun)
		{
			// The super shotgun adds all four side points, for five projectiles counting the
			// centre shot.
			if (isBulletPrefabsPooled == true)
			{
				//Far Left Spawn Point
				Transform bulletPrefabPool = PoolManager.Pools["Projectiles"].prefabs[superShotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool, bulletSpawnPointLeft.position, bulletSpawnPointLeft.rotation);

				//Left Spawn Point
				Transform bulletPrefabPool2 = PoolManager.Pools["Projectiles"].prefabs[superShotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool2, bulletSpawnPointLeftCenter.position, bulletSpawnPointLeftCenter.rotation);

				//Right Spawn Point
				Transform bulletPrefabPool3 = PoolManager.Pools["Projectiles"].prefabs[superShotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool3, bulletSpawnPointRightCenter.position, bulletSpawnPointRightCenter.rotation);

				//Far Right Spawn Point
				Transform bulletPrefabPool4 = PoolManager.Pools["Projectiles"].prefabs[superShotgunBulletPrefab.name + " (Pooled)"];
				PoolManager.Pools["Projectiles"].Spawn(bulletPrefabPool4, bulletSpawnPointRight.position, bulletSpawnPointRight.rotation);
			}
			else
			{
				//Far Left Spawn Point
				Instantiate(superShotgunBulletPrefab, bulletSpawnPointLeft.position, bulletSpawnPointLeft.rotation);

				//Left Center Spawn Point
				Instantiate(superShotgunBulletPrefab, bulletSpawnPointLeftCenter.position, bulletSpawnPointLeftCenter.rotation);

				//Right Center Spawn Point
				Instantiate(superShotgunBulletPrefab, bulletSpawnPointRightCenter.position, bulletSpawnPointRightCenter.rotation);

				//Far Right Spawn Point
				Instantiate(superShotgunBulletPrefab, bulletSpawnPointRight.position, bulletSpawnPointRight.rotation);
			}
		}
	}

	/// <summary>
	/// Adds the difficulty's gain to the XP total and keeps the amount for the floating number;
	/// difficulty 2, 0 and any unlisted value use the medium amount.
	/// </summary>
	void XPGainOnFreed()
	{
		//DIFFICULTY HAS BEEN CHOSEN

		//IMPOSSIBLE 
		if (currentDifficulty == 4)
		{
			LevelControl.IncrementXPTotal(XpGainFreeSidekickImpossible);
			XpAmountOnRescue = XpGainFreeSidekickImpossible;
		}
		//HARD
		else if (currentDifficulty == 3)
		{
			LevelControl.IncrementXPTotal(XpGainFreeSidekickHard);
			XpAmountOnRescue = XpGainFreeSidekickHard;
		}
		//EASY
		else if (currentDifficulty == 1)
		{
			LevelControl.IncrementXPTotal(XpGainFreeSidekickEasy);
			XpAmountOnRescue = XpGainFreeSidekickEasy;
		}

		//MEDIUM
		else
		{
			LevelControl.IncrementXPTotal(XpGainFreeSidekickMedium);
			XpAmountOnRescue = XpGainFreeSidekickMedium;
		}

		if (xpNumberPrefab != null && ShowXpNumberPrefab == true)
		{
			// The XP number always comes from the Projectiles pool, whatever the pooled flags say,
			// and the spawned object needs an XpNumber component.
			Transform xpNumberSpawned = PoolManager.Pools["Projectiles"].Spawn(xpNumberPrefab, transform.position, Quaternion.identity);
			xpNumberSpawned.gameObject.GetComponent<XpNumber>().UpdateGetXP(XpAmountOnRescue);
		}
	}

	/// <summary>
	/// The configured loss value goes unchanged to IncrementXPTotal, so its sign decides whether
	/// the total falls; the same amount is shown through UpdateLoseXP.
	/// </summary>
	void XPLossOnDeath()
	{
		//DIFFICULTY HAS BEEN CHOSEN
		//IMPOSSIBLE 
		if (currentDifficulty == 4)
		{
			LevelControl.IncrementXPTotal(XpLossDeadSidekickImpossible);
			XpAmountOnDeath = XpLossDeadSidekickImpossible;
		}
		//HARD
		else if (currentDifficulty == 3)
		{
			LevelControl.IncrementXPTotal(XpLossDeadSidekickHard);
			XpAmountOnDeath = XpLossDeadSidekickHard;
		}
		//EASY
		else if (currentDifficulty == 1)
		{
			LevelControl.IncrementXPTotal(XpLossDeadSidekickEasy);
			XpAmountOnDeath = XpLossDeadSidekickEasy;
		}
		//MEDIUM
		else
		{			
			LevelControl.IncrementXPTotal(XpLossDeadSidekickMedium);
			XpAmountOnDeath = XpLossDeadSidekickMedium;
		}

		if (xpNumberPrefab != null && ShowXpNumberPrefab == true)
		{
			Transform xpNumberSpawned = PoolManager.Pools["Projectiles"].Spawn(xpNumberPrefab, transform.position, Quaternion.identity);
			xpNumberSpawned.gameObject.GetComponent<XpNumber>().UpdateLoseXP(XpAmountOnDeath);
		}
	}

	/// <summary>
	/// A prisoner not yet freed is freed by touching the Player, a non-prisoner sidekick, or a
	/// prisoner already freed, so freed prisoners can free others in a chain. All three branches do
	/// the same steps, and the flag they set first makes later collisions skip this method, so XP
	/// and the rescue count are awarded once.
	/// </summary>
	void OnCollisionEnter(Collision collisionInfo)
	{
		//free sidekicks
		if (isPrisoner && !sidekickHasBeenFreedByPlayerTouch)
		{
			//If the object being collided with is the Player (the thing that is controlling the sidekick)
			if (collisionInfo.gameObject.CompareTag("Player"))
			{
				sidekickHasBeenFreedByPlayerTouch = true;

				sidekickIsFree = true;

				// Layer 11 replaces the prisoner layer 18 set in Start.
				gameObject.layer = 11;

				XPGainOnFreed();

				//trigger and save rescue trophy or progression
				LevelControl.IncrementRescueTotal();
						
				//GIVE BACK THE GUN TO THE SIDEKICK ONCE HE HAS BEEN TOUCHED BY THE PLAYER

				//Create the exploding head prefab
				var explosion = Instantiate(prisonerFreedPrefab, transform.position - Vector3.forward, Quaternion.identity);

				// The popup reference is switched on in place rather than copied, so each rescue
				// activates that same object.
				if (prisonerPopupPrefab != null)
				{
					prisonerPopupPrefab.gameObject.SetActive(true);
				}

				//Remove it from the game after a 1 second delay
				Destroy(explosion.gameObject, 1);
							
				//Play Audio on sidekick prefab

				prisonerFreedSFX.Play();

				//Show Gun Below Hips
				if (sidekickHasNoWeapons != true)
				{
					// The gun stays hidden for a sidekick with sidekickHasNoWeapons set.
					sidekickGunGameObject.SetActive(true);
				}

				if (healthMeterGameObject != null)
				{
					healthMeterGameObject.transform.parent.gameObject.SetActive(true);
				}
			}
			// if sidekick hits another non-prisoner sidekick that is already free
			else if (collisionInfo.gameObject.CompareTag("Sidekick") && 
				!collisionInfo.gameObject.GetComponent<Sidekick>().isPrisoner)
			{
				sidekickHasBeenFreedByPlayerTouch = true;

				sidekickIsFree = true;

				gameObject.layer = 11;

				XPGainOnFreed();

				//trigger and save rescue trophy or progression
				LevelControl.IncrementRescueTotal();

				//GIVE BACK THE GUN TO THE SIDEKICK ONCE HE HAS BEEN TOUCHED BY THE PLAYER

				//Create the exploding head prefab
				var explosion = Instantiate(prisonerFreedPrefab, transform.position - Vector3.forward, Quaternion.identity);

				if (prisonerPopupPrefab != null)
				{
					prisonerPopupPrefab.gameObject.SetActive(true);
				}

				//Remove it from the game after a 1 second delay
				Destroy(explosion.gameObject, 1);

				//Play Audio on sidekick prefab

				prisonerFreedSFX.Play();

				//Show Gun Below Hips
				if (sidekickHasNoWeapons != true)
				{
					sidekickGunGameObject.SetActive(true);
				}

				if (healthMeterGameObject != null)
				{
					healthMeterGameObject.transform.parent.gameObject.SetActive(true);
				}
			}
			// if sidekick hits another prisoner sidekick that was freed by the player
			else if (collisionInfo.gameObject.CompareTag("Sidekick") && 
				collisionInfo.gameObject.GetComponent<Sidekick>().sidekickHasBeenFreedByPlayerTouch == true) //prisoners that have been hit by the player
			{
				// A prisoner touched by another prisoner that is still held matches none of these
				// branches and stays captive.
				sidekickHasBeenFreedByPlayerTouch = true;

				sidekickIsFree = true;

				gameObject.layer = 11;

				XPGainOnFreed();

				//trigger and save rescue trophy or progression
				LevelControl.IncrementRescueTotal();

				//GIVE BACK THE GUN TO THE SIDEKICK ONCE HE HAS BEEN TOUCHED BY THE PLAYER

				//Create the exploding head prefab
				var explosion = Instantiate(prisonerFreedPrefab, transform.position - Vector3.forward, Quaternion.identity);

				if (prisonerPopupPrefab != null)
				{
					prisonerPopupPrefab.gameObject.SetActive(true);
				}

				//Remove it from the game after a 1 second delay
				Destroy(explosion.gameObject, 1);

				//Play Audio on sidekick prefab

				prisonerFreedSFX.Play();

				//Show Gun Below Hips
				if (sidekickHasNoWeapons != true)
				{
					sidekickGunGameObject.SetActive(true);
				}

				if (healthMeterGameObject != null)
				{
					healthMeterGameObject.transform.parent.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Collision stay and exit have no effect on the sidekick.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo)
	{
		//whilst pressed against collider
	}

	void OnCollisionExit(Collision collisionInfo)
	{
		//on remove from collider
	}
}
