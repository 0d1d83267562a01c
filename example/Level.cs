using System;
using System.Collections.Generic;
using System.Reflection;
using InControl;
using PathologicalGames;
using Rotorz.FreeScripts;
using UnityEngine;

/// <summary>
/// Builds the example level as loading its scene would: names the layers, creates each object
/// inactive, gives it its components and inspector values, then activates the level. Prefabs live
/// under an inactive holder, so only their clones run; missing art is a blank sprite.
/// </summary>
public class Level
{
	public const int WallLayer = 0, PlayerLayer = 8, EnemyLayer = 9, SidekickLayer = 11, BrassLayer = 12, PrisonerLayer = 18;

	public GameObject Camera, Pool, Wall;
	public Player Player;
	public Sidekick Sidekick, Prisoner;
	public GameObject RescuePopup, GameOverScreen;
	public Sandbag Sandbag;
	public ArmorShardDamager ArmorShard;
	public Shurikens Shurikens;
	public ShrapnelExplodeAfterSomeTime Bomb;
	public ScreenShakeOnAwake Shaker;
	public ScaleByZPosition Scaler;
	public SavePlayerPrefs Saver;
	public LevelControlPlaceScriptOnTouchToWinObject Exit;
	public GameObject XpNumberPrefab, BloodPrefab, DeathPrefab, FreedPrefab, ItemPrefab, AlarmPrefab, ShrapnelPrefab1, ShrapnelPrefab2, ShurikenPrefab;
	public readonly Dictionary<WeaponType, Bullet> Weapons = new Dictionary<WeaponType, Bullet>();

	readonly List<GameObject> roots = new List<GameObject>();
	GameObject prefabHolder;

	/// <summary>
	/// Resets the scene, builds the level, lets setUp change inspector values before anything
	/// wakes, then activates it. The input device starts at rest.
	/// </summary>
	public static Level Build(Action<Level> setUp = null)
	{
		EngineHost.Reset();
		InputManager.ActiveDevice = new InputDevice();
		var level = new Level();
		level.Create();
		if (setUp != null)
		{
			setUp(level);
		}
		foreach (GameObject root in level.roots)
		{
			root.SetActive(true);
		}
		return level;
	}

	void Create()
	{
		EngineHost.LayerNames[WallLayer] = "Default";
		EngineHost.LayerNames[PlayerLayer] = "Player";
		EngineHost.LayerNames[EnemyLayer] = "Enemy";
		EngineHost.LayerNames[SidekickLayer] = "Sidekick";
		EngineHost.LayerNames[BrassLayer] = "Brass";
		EngineHost.LayerNames[PrisonerLayer] = "Prisoner";
		prefabHolder = Make("Prefabs", 0, 0);
		roots.Remove(prefabHolder);

		Camera = Make("Main Camera", 0, 0);
		Camera.tag = "MainCamera";
		Camera.transform.localPosition = new Vector3(0, 0, -10);
		// The shake comes off in CameraController.Update, before CameraMovement pans.
		Camera.AddComponent<CameraController>();
		Camera.AddComponent<CameraMovement>();

		CreatePrefabs();

		Pool = Make("Projectiles", 0, 0);
		SpawnPool pool = Pool.AddComponent<SpawnPool>();
		foreach (KeyValuePair<WeaponType, Bullet> weapon in Weapons)
		{
			bool suffixed = weapon.Key <= WeaponType.SuperShotgun;
			pool.prefabs[weapon.Value.name + (suffixed ? " (Pooled)" : "")] = weapon.Value.transform;
		}

		GameObject player = Make("Player", 0, 0);
		player.tag = "Player";
		player.layer = PlayerLayer;
		player.AddComponent<SphereCollider>();
		Player = player.AddComponent<Player>();
		Set(Player, "startingHP", 10, "reticuleTransform", Make("Reticule", 6, 6, player.transform).transform);

		Sidekick = MakeSidekick("Sidekick", 0, 2);
		Prisoner = MakeSidekick("Prisoner", -3, 0);
		Prisoner.isPrisoner = true;
		RescuePopup = Make("RescuePopup", 0, 1, Prisoner.transform);
		RescuePopup.SetActive(false);
		Set(Prisoner, "prisonerPopupPrefab", RescuePopup);

		GameObject sandbag = Make("Sandbag", 4, -3);
		sandbag.tag = "Enemy";
		sandbag.layer = EnemyLayer;
		sandbag.AddComponent<Rigidbody>();
		sandbag.AddComponent<SphereCollider>();
		Sprite("Body", sandbag);
		Sprite("Head", sandbag);
		Sprite("Shadow", sandbag).AddComponent<Shadow>();
		Sprite("Helmet", sandbag).tag = "DestroyThisBodyPartOnDeath";
		Sandbag = sandbag.AddComponent<Sandbag>();
		Set(Sandbag, "EarnXpOnDeath", true, "XpPlayerEasy", 5, "XpPlayerMedium", 10, "XpPlayerHard", 15, "XpPlayerImpossible", 20,
			"XpSidekickEasy", 3, "XpSidekickMedium", 6, "XpSidekickHard", 9, "XpSidekickImpossible", 12,
			"ShowXpNumberPrefabOnDeath", true, "xpNumberPrefab", XpNumberPrefab, "bloodPrefab", BloodPrefab, "deathPrefab", DeathPrefab,
			"startingHP", 3, "leaveDeadBodyBehind", true, "bodyPartsDisappearAfterSomeTime", true,
			"dropItemAfterSomeTime", true, "secondsItemInSeconds", 2f, "dropItemAfterSomeTimePrefab", ItemPrefab,
			"dropItemOnDeath", true, "chanceToDropItemOnDeath", 100, "dropItemOnDeathPrefab", ItemPrefab,
			"chanceToDropRandomItemOnDeath", 100, "dropRandomItemsOnDeathPrefab", new[] { ItemPrefab, AlarmPrefab },
			"soundAlarmWhenHit", true, "soundAlarmPrefab", AlarmPrefab);

		GameObject shard = Make("ArmorShard", 6, -3);
		shard.tag = "ArmorShard";
		ArmorShard = shard.AddComponent<ArmorShardDamager>();

		GameObject shurikens = Make("Shurikens", 0, 0);
		Shurikens = shurikens.AddComponent<Shurikens>();
		Set(Shurikens, "tracer", shurikens.AddComponent<TrailRenderer>(), "centerPoint", Make("CenterPoint", 0, 0, shurikens.transform).transform,
			"shurikenPrefab", ShurikenPrefab.transform);

		GameObject bomb = Sprite("ShrapnelBomb", null);
		bomb.transform.localPosition = new Vector3(-4, 3, 0);
		Bomb = bomb.AddComponent<ShrapnelExplodeAfterSomeTime>();
		Bomb.myPrefabs1 = ShrapnelPrefab1.transform;
		Bomb.myPrefabs2 = ShrapnelPrefab2.transform;

		Shaker = Make("ScreenShaker", 0, 0).AddComponent<ScreenShakeOnAwake>();
		Scaler = Make("DepthScaler", 2, -1).AddComponent<ScaleByZPosition>();
		Scaler.transform.localPosition = new Vector3(2, -1, 2);
		GameObject save = Make("SaveGame", 0, 0);
		Saver = save.AddComponent<SavePlayerPrefs>();
		save.AddComponent<ShowMouseCursor>();
		Exit = Make("Exit", 10, 0).AddComponent<LevelControlPlaceScriptOnTouchToWinObject>();
		GameOverScreen = Make("GameOverScreen", 0, 0, Exit.transform);
		GameOverScreen.SetActive(false);
		Set(Exit, "gameOverScreen", GameOverScreen);

		Wall = Make("Wall", 3, 1);
		Wall.layer = WallLayer;
		Wall.AddComponent<SphereCollider>().radius = 0.8f;
	}

	void CreatePrefabs()
	{
		XpNumberPrefab = Prefab("XpNumber");
		XpNumberPrefab.AddComponent<TextMesh>();
		XpNumberPrefab.AddComponent<XpNumber>();
		BloodPrefab = Prefab("Blood");
		DeathPrefab = Prefab("DeathExplosion");
		FreedPrefab = Prefab("FreedEffect");
		ItemPrefab = Prefab("HealthPickup");
		AlarmPrefab = Prefab("SoundAlarm");
		ShrapnelPrefab1 = Prefab("ShrapnelPieceA");
		ShrapnelPrefab2 = Prefab("ShrapnelPieceB");
		ShurikenPrefab = Prefab("Shuriken");
		foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
		{
			Weapons[type] = Prefab(type + "Bullet").AddComponent<Bullet>();
		}
	}

	Sidekick MakeSidekick(string name, float x, float y)
	{
		GameObject o = Make(name, x, y);
		o.tag = "Sidekick";
		o.layer = SidekickLayer;
		o.AddComponent<Rigidbody>();
		o.AddComponent<SimpleMotor>();
		o.AddComponent<Animator>();
		Sprite("Body", o);
		Sprite("Head", o);
		Sprite("Shadow", o).AddComponent<Shadow>();
		GameObject meterParent = Make("HealthMeterBar", 0, -0.6f, o.transform);
		Sidekick sidekick = o.AddComponent<Sidekick>();
		Set(sidekick, "startingHP", 10, "lineRenderer", Make("AimLine", 0, 0, o.transform).AddComponent<LineRenderer>(),
			"XpGainFreeSidekickEasy", 10, "XpGainFreeSidekickMedium", 20, "XpGainFreeSidekickHard", 30, "XpGainFreeSidekickImpossible", 40,
			"XpLossDeadSidekickEasy", -5, "XpLossDeadSidekickMedium", -10, "XpLossDeadSidekickHard", -15, "XpLossDeadSidekickImpossible", -20,
			"ShowXpNumberPrefab", true, "xpNumberPrefab", XpNumberPrefab,
			"muzzleSmoke", Make("MuzzleSmoke", 0, 0.8f, o.transform).AddComponent<ParticleSystem>(),
			"bulletSpawnPointLeft", Make("SpawnLeft", -0.4f, 0.8f, o.transform).transform,
			"bulletSpawnPointLeftCenter", Make("SpawnLeftCenter", -0.2f, 0.8f, o.transform).transform,
			"bulletSpawnPoint", Make("SpawnCenter", 0, 0.8f, o.transform).transform,
			"bulletSpawnPointRightCenter", Make("SpawnRightCenter", 0.2f, 0.8f, o.transform).transform,
			"bulletSpawnPointRight", Make("SpawnRight", 0.4f, 0.8f, o.transform).transform,
			"sidekickGunGameObject", Make("Gun", 0, 0.4f, o.transform),
			"bloodPrefab", BloodPrefab, "deathPrefab", DeathPrefab,
			"hurtSFX", new[] { new AudioClip { name = "Hurt1" }, new AudioClip { name = "Hurt2" } }, "hurtSource", o.AddComponent<AudioSource>(),
			"bulletPrefab", Weapons[WeaponType.Gun], "gunFireSFX", o.AddComponent<AudioSource>(),
			"machineGunBulletPrefab", Weapons[WeaponType.MachineGun], "machineGunFireSFX", o.AddComponent<AudioSource>(),
			"shotgunBulletPrefab", Weapons[WeaponType.Shotgun], "shotgunFireSFX", o.AddComponent<AudioSource>(),
			"superShotgunBulletPrefab", Weapons[WeaponType.SuperShotgun], "superShotgunFireSFX", o.AddComponent<AudioSource>(),
			"rocketLauncherBulletPrefab", Weapons[WeaponType.RocketLauncher], "rocketLauncherFireSFX", o.AddComponent<AudioSource>(),
			"flamethrowerBulletPrefab", Weapons[WeaponType.Flamethrower], "flamethrowerFireSFX", o.AddComponent<AudioSource>(),
			"grenadeBulletPrefab", Weapons[WeaponType.Grenade], "grenadeFireSFX", o.AddComponent<AudioSource>(),
			"lightningBulletPrefab", Weapons[WeaponType.Lightning], "lightningFireSFX", o.AddComponent<AudioSource>(),
			"prisonerFreedPrefab", FreedPrefab, "prisonerFreedSFX", o.AddComponent<AudioSource>(),
			"showHealthMeter", true, "healthMeterGameObject", Make("HealthMeter", 0, 0, meterParent.transform),
			"isBulletPrefabsPooled", true);
		return sidekick;
	}

	GameObject Make(string name, float x, float y, Transform parent = null)
	{
		var o = new GameObject(name);
		if (parent == null)
		{
			o.SetActive(false);
			roots.Add(o);
		}
		else
		{
			o.transform.parent = parent;
		}
		o.transform.localPosition = new Vector3(x, y, 0);
		return o;
	}

	GameObject Prefab(string name)
	{
		return Sprite(name, prefabHolder);
	}

	GameObject Sprite(string name, GameObject parent)
	{
		GameObject o = Make(name, 0, 0, parent == null ? null : parent.transform);
		o.AddComponent<SpriteRenderer>();
		return o;
	}

	/// <summary>
	/// Sets inspector values: pairs of field name and value.
	/// </summary>
	public static void Set(object target, params object[] namesAndValues)
	{
		for (int i = 0; i < namesAndValues.Length; i += 2)
		{
			EngineHost.SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
		}
	}

	/// <summary>
	/// Reads a field or property by name, public or not, as a debugger would.
	/// </summary>
	public static T Read<T>(object target, string name)
	{
		const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, any | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				return (T)field.GetValue(target);
			}
			PropertyInfo property = type.GetProperty(name, any | BindingFlags.DeclaredOnly);
			if (property != null)
			{
				return (T)property.GetValue(target);
			}
		}
		throw new MissingMemberException(target.GetType().Name, name);
	}
}
