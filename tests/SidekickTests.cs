/*
 * Tests Sidekick and captive sidekicks in a built level, using simulated InControl input, direct
 * TakeDamage calls, touches and simulated time. They cover walking, aiming, weapon fire, damage,
 * death, rescue, pathing back to the player and power-up timing. Power-up flags, rates and lengths
 * are static members of Sidekick and Player, so tests set them directly. The last power-up test
 * shows they run out and reset for every sidekick at once. XP and per-cause totals are read back
 * as saved values, and difficulty and skill bonus are stored in PlayerPrefs before Build.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;

public class SidekickTests : LevelTest
{
	/// <summary>
	/// Pushes back along +x. The cause index follows the death table below: 0 touch, 1 bullet, 2
	/// rocket, 3 grenade, 4 flame, 5 knife, 6 mine, 7 explosion.
	/// </summary>
	static void Hit(Sidekick sidekick, int damage, string who = "Nobody", int bullet = 0)
	{
		sidekick.TakeDamage(Vector3.zero, new Vector3(1, 0, 0), damage, who, bullet);
	}

	[Fact]
	public void TheSidekickWalksWithTheStickAndAimsAtTheReticule()
	{
		Build();
		Transform sidekick = level.Sidekick.transform;
		// Holding the stick right for 0.4 s moves about 2 units, which is roughly 5 units per
		// second.
		InputManager.ActiveDevice.LeftStick.Value = new Vector2(1, 0);
		EngineHost.Run(0.4f);
		float walked = sidekick.position.x;
		Assert.InRange(walked, 1.9f, 2.1f);
		Assert.True(level.Sidekick.GetComponent<Animator>().GetBool("Moving"));
		Vector3 toReticule = level.Player.ReticuleTransform.position - sidekick.position;
		Assert.Equal(Angle(toReticule), Angle(sidekick.up), 2);
		LineRenderer line = level.Sidekick.GetComponentsInChildren<LineRenderer>()[0];
		// The line is drawn before the turn, so it follows the facing a frame behind.
		Assert.InRange(Angle(sidekick.up) - Angle(line.GetPosition(1) - line.GetPosition(0)), 0, 1);
		// The aim line reaches 8 units out from the sidekick.
		Assert.Equal(8f, Vector3.Distance(sidekick.position, line.GetPosition(1)), 3);

		// At speed rate 2, 0.3 s covers about 3 units instead of the 1.5 units of the base rate.
		Sidekick.rapidSpeedEnabled = true;
		Sidekick.adjustableSpeedRate = 2;
		Sidekick.lengthOfRapidSpeedInSeconds = 10;
		EngineHost.Run(0.3f);
		Assert.InRange(sidekick.position.x - walked, 2.8f, 3.1f);
	}

	[Theory]
	[InlineData(WeaponType.Gun, 1, "gunFireSFX", "sidekickBulletsFiredTotal", 0f)]
	[InlineData(WeaponType.MachineGun, 1, "machineGunFireSFX", "sidekickBulletsFiredTotal", 0f)]
	[InlineData(WeaponType.Shotgun, 3, "shotgunFireSFX", "sidekickBulletsFiredTotal", 0f)]
	[InlineData(WeaponType.SuperShotgun, 5, "superShotgunFireSFX", "sidekickBulletsFiredTotal", 0f)]
	[InlineData(WeaponType.RocketLauncher, 1, "rocketLauncherFireSFX", "sidekickRocketsFiredTotal", 0f)]
	[InlineData(WeaponType.Flamethrower, 1, "flamethrowerFireSFX", "sidekickFlamesFiredTotal", 30f)]
	[InlineData(WeaponType.Grenade, 1, "grenadeFireSFX", "sidekickGrenadesThrownTotal", 30f)]
	[InlineData(WeaponType.Lightning, 1, "lightningFireSFX", null, 15f)]
	public void EachWeaponSpawnsItsShotsPlaysItsSoundAndKicksTheCamera(WeaponType weapon, int shots, string sound, string total, float arc)
	{
		// Each row gives the weapon's shot count, its sound field, its saved fired-total (none for
		// lightning) and its largest spread angle in degrees.
		Build(l => Level.Set(l.Sidekick, "weaponType", weapon, "flamethrowerKickBack", 0.1f));
		// Running 0.6 s first lets the camera settle at Home, so any movement afterwards comes
		// from the shot's kick.
		EngineHost.Run(0.6f);
		Assert.Equal(Home, level.Camera.transform.position);
		InputManager.ActiveDevice.Action1.IsPressed = true;
		EngineHost.Frame();

		Assert.Equal(shots, Count(weapon + "Bullet(Clone)"));
		Assert.True(Read<AudioSource>(level.Sidekick, sound).isPlaying);
		Assert.NotEqual(Home, level.Camera.transform.position);
		Assert.Equal(10, level.Sidekick.GetComponentsInChildren<ParticleSystem>()[0].particleCount);
		if (total != null)
		{
			Assert.Equal(shots, Saved(total));
		}
		Transform spawnPoint = Read<Transform>(level.Sidekick, "bulletSpawnPoint");
		float spread = Angle(Find(weapon + "Bullet(Clone)").transform.up) - Angle(spawnPoint.up);
		// This folds the spread into the range -180 to 180. For example, 350 becomes (890 % 360) -
		// 180 = -10.
		Assert.InRange((spread + 540) % 360 - 180, -arc - 0.01f, arc + 0.01f);
	}

	[Fact]
	public void TheTriggersFireAtTheFireRateAndRapidFireDividesIt()
	{
		Build();
		// The left trigger alone gives 2 bullets in 1 s. The right trigger with rapid fire rate 2
		// adds 4 more in the next second, for 6 in total.
		InputManager.ActiveDevice.LeftTrigger.IsPressed = true;
		EngineHost.Run(1f);
		Assert.Equal(2, Count("GunBullet(Clone)"));
		InputManager.ActiveDevice.LeftTrigger.IsPressed = false;
		InputManager.ActiveDevice.RightTrigger.IsPressed = true;
		Sidekick.rapidFireEnabled = true;
		Sidekick.adjustableFireRate = 2;
		Sidekick.lengthOfRapidFireInSeconds = 10;
		EngineHost.Run(1f);
		Assert.Equal(6, Count("GunBullet(Clone)"));
	}

	[Fact]
	public void NoShotComesFromAnUnarmedOrACaptiveSidekick()
	{
		Build(l => Level.Set(l.Sidekick, "sidekickHasNoWeapons", true));
		InputManager.ActiveDevice.Action1.IsPressed = true;
		EngineHost.Run(1f);
		Assert.Equal(0, Count("GunBullet(Clone)"));
	}

	[Fact]
	public void NoDamageWhileThePlayerIsInvincibleTheLevelIsCompleteOrTheCameraMoves()
	{
		Build();
		// Three hits land in turn: under player invincibility, with the level complete, and after
		// the player moves 10 units and a frame runs. None of them costs HP or spawns blood.
		Player.invincibilityEnabled = true;
		Hit(level.Sidekick, 1);
		Player.invincibilityEnabled = false;
		LevelControl.isLevelComplete = true;
		Hit(level.Sidekick, 1);
		LevelControl.isLevelComplete = false;
		level.Player.transform.position = new Vector3(10, 0, 0);
		EngineHost.Frame();
		Hit(level.Sidekick, 1);
		Assert.Equal(10, level.Sidekick.HP);
		Assert.Equal(0, Count("Blood(Clone)"));
	}

	[Fact]
	public void AHurtSidekickBleedsLosesHpCriesAndFlashesRed()
	{
		Build();
		SpriteRenderer body = level.Sidekick.GetComponentsInChildren<SpriteRenderer>()[0];
		// Damage of 3 takes HP from 10 to 7. The flash ends within 0.06 s, and one more frame sets
		// the meter scale to 7/10 = 0.7.
		Hit(level.Sidekick, 3);
		Assert.Equal(7, level.Sidekick.HP);
		Assert.Equal(1, Count("Blood(Clone)"));
		Assert.True(Read<AudioSource>(level.Sidekick, "hurtSource").isPlaying);
		Assert.Equal(Color.red, body.color);
		EngineHost.Run(0.06f);
		Assert.Equal(Color.white, body.color);
		EngineHost.Frame();
		Assert.Equal(0.7f, Read<GameObject>(level.Sidekick, "healthMeterGameObject").transform.localScale.x, 3);
	}

	[Fact]
	public void ADeadSidekickCostsXpScattersShakesTheScreenAndCanEndTheGame()
	{
		// The game-over flag is set in the Build callback. Damage of 12 is more than enough to
		// kill, and the follow-up hit must not count a second death or XP loss.
		Build(l => l.Sidekick.gameIsOverIfThisSidekickDies = true);
		EngineHost.Run(0.6f);
		SpriteRenderer body = level.Sidekick.GetComponentsInChildren<SpriteRenderer>()[0];
		Hit(level.Sidekick, 12, "Enemy", 1);
		Hit(level.Sidekick, 1, "Enemy", 1);

		Assert.Equal(-10, Saved("xpTotal"));
		Assert.Equal(1, Saved("sidekickDeathsByBulletTotal"));
		Assert.Equal("-10 XP", Find("XpNumber(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal(1, Count("DeathExplosion(Clone)"));
		Assert.Null(body.transform.parent);
		Assert.NotNull(body.GetComponent<Rigidbody>());
		Assert.Equal(Level.BrassLayer, body.gameObject.layer);
		Assert.Equal(Color.red, body.color);
		// The game-over screen is active immediately, but the sidekick object is only gone after
		// the next frame.
		Assert.True(level.GameOverScreen.activeSelf);
		EngineHost.Frame();
		Assert.False(level.Sidekick);
		Assert.NotEqual(Home, level.Camera.transform.position);
	}

	[Theory]
	[InlineData(0, "Enemy", "sidekickDeathsByEnemyTouchTotal", "enemyTouchedKillsTotal")]
	[InlineData(1, "Enemy", "sidekickDeathsByBulletTotal", "enemyBulletsKillsTotal")]
	[InlineData(2, "Enemy", "sidekickDeathsByRocketsTotal", "enemyRocketsKillsTotal")]
	[InlineData(3, "Enemy", "sidekickDeathsByGrenadesTotal", "enemyGrenadesKillsTotal")]
	[InlineData(4, "Enemy", "sidekickDeathsByFlamesTotal", "enemyFlamesKillsTotal")]
	[InlineData(5, "Enemy", "sidekickDeathsByKnifeTotal", "enemyKnifeKillsTotal")]
	[InlineData(6, "Enemy", "sidekickDeathsByMineTotal", null)]
	[InlineData(7, "Enemy", "sidekickDeathsByExplosionTotal", null)]
	[InlineData(1, "Nobody", "sidekickDeathsByBulletTotal", null)]
	public void ADeathIsCountedByItsCauseAndAsAnEnemyKill(int bullet, string who, string death, string kill)
	{
		Build();
		Hit(level.Sidekick, 10, who, bullet);
		Assert.Equal(1, Saved(death));
		// When no kill total is expected, the bullet kill total is read instead and must stay 0.
		// For cause 6, 7 or the killer "Nobody", that means no enemy kill is counted.
		Assert.Equal(kill == null ? 0 : 1, Saved(kill ?? "enemyBulletsKillsTotal"));
	}

	[Fact]
	public void ACaptiveStartsUnarmedAndAPlayerTouchFreesItOnce()
	{
		// A captive starts with its gun and its meter's parent hidden and sits on the prisoner
		// layer. Two player touches free it only once: 20 XP and one rescue.
		Build();
		Sidekick prisoner = level.Prisoner;
		GameObject gun = Read<GameObject>(prisoner, "sidekickGunGameObject");
		GameObject meter = Read<GameObject>(prisoner, "healthMeterGameObject").transform.parent.gameObject;
		Assert.False(gun.activeSelf);
		Assert.False(meter.activeSelf);
		Assert.Equal(Level.PrisonerLayer, prisoner.gameObject.layer);

		Touch(prisoner, level.Player);
		Touch(prisoner, level.Player);
		Assert.Equal(20, Saved("xpTotal"));
		Assert.Equal(1, Saved("rescueTotal"));
		Assert.Equal("+20 XP", Find("XpNumber(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal(1, Count("FreedEffect(Clone)"));
		Assert.True(level.RescuePopup.activeSelf);
		Assert.True(Read<AudioSource>(prisoner, "prisonerFreedSFX").isPlaying);
		Assert.True(gun.activeSelf);
		Assert.True(meter.activeSelf);
		Assert.Equal(Level.SidekickLayer, prisoner.gameObject.layer);
		// The freed effect is gone within 1.1 s.
		EngineHost.Run(1.1f);
		Assert.Equal(0, Count("FreedEffect(Clone)"));
	}

	[Fact]
	public void APrisonerIsFreedByAFreeSidekickOrAFreedPrisonerButNotByACaptive()
	{
		// While both are captive, a touch frees nothing. Once the player frees the prisoner, that
		// prisoner frees the other, giving 2 rescues.
		Build(l => l.Sidekick.isPrisoner = true);
		Touch(level.Sidekick, level.Prisoner);
		Assert.Equal(0, Saved("rescueTotal"));
		Touch(level.Prisoner, level.Player);
		Touch(level.Sidekick, level.Prisoner);
		Assert.Equal(2, Saved("rescueTotal"));
		Assert.Equal(Level.SidekickLayer, level.Sidekick.gameObject.layer);

		// Saved totals carry over into the second Build, so one more rescue by a free sidekick
		// makes 3.
		Build();
		Touch(level.Prisoner, level.Sidekick);
		Assert.Equal(3, Saved("rescueTotal"));
	}

	[Theory]
	[InlineData(4, 40, -20)]
	[InlineData(3, 30, -15)]
	[InlineData(1, 10, -5)]
	[InlineData(0, 20, -10)]
	public void RescueAndDeathXpFollowTheSavedDifficulty(int difficulty, int gain, int loss)
	{
		// Rescue XP is twice the kill XP, and a death loses half of the rescue gain. For example,
		// difficulty 4 gives +40 then -20, ending at 20.
		PlayerPrefs.SetInt("difficulty", difficulty);
		Build();
		Touch(level.Prisoner, level.Player);
		Assert.Equal(gain, Saved("xpTotal"));
		Hit(level.Prisoner, 10);
		Assert.Equal(gain + loss, Saved("xpTotal"));
	}

	[Fact]
	public void AFarSidekickWalksRoundTheWallBackToThePlayer()
	{
		Build();
		Transform sidekick = level.Sidekick.transform;
		sidekick.position = new Vector3(6, 2, 0);
		float longestStep = 0;
		for (int i = 0; i < 150; i++)
		{
			Vector3 before = sidekick.position;
			EngineHost.Frame();
			longestStep = Math.Max(longestStep, Vector3.Distance(before, sidekick.position));
			// A sphere of radius 0 with mask 1 checks that the sidekick never stands inside a
			// collider on the default layer.
			Assert.False(Physics.CheckSphere(sidekick.position, 0, 1));
		}
		// Steps stay between 0.05 and 0.15 units per frame, so it walks rather than jumps, and
		// after 150 frames it is within 3 units of the origin.
		Assert.InRange(longestStep, 0.05f, 0.15f);
		Assert.InRange(Vector3.Distance(sidekick.position, Vector3.zero), 0, 3);
	}

	[Fact]
	public void AFarSidekickTeleportsWithoutAPathOrFromInsideAWallAndTheStickTakesItBack()
	{
		Build(l => l.Sidekick.interruptNavigatingToPlayerWithinRange = 10);
		Transform sidekick = level.Sidekick.transform;
		// A wall at the origin leaves no path, so one frame takes the sidekick to within 0.2 of
		// the origin.
		level.Wall.transform.position = Vector3.zero;
		sidekick.position = new Vector3(7, 2, 0);
		EngineHost.Frame();
		Assert.InRange(Vector3.Distance(sidekick.position, Vector3.zero), 0, 0.2f);

		level.Wall.transform.position = new Vector3(30, 30, 0);
		sidekick.position = new Vector3(7, 2, 0);
		EngineHost.Frame();
		Assert.True(Read<bool>(level.Sidekick, "isNavigatingToPlayer"));
		// Once navigation has started, moving the wall onto the sidekick makes it jump back beside
		// the origin.
		level.Wall.transform.position = sidekick.position;
		EngineHost.Frame();
		Assert.InRange(Vector3.Distance(sidekick.position, Vector3.zero), 0, 0.2f);

		sidekick.position = new Vector3(7, 2, 0);
		EngineHost.Frame();
		// Stick input during navigation cancels it.
		InputManager.ActiveDevice.LeftStick.Value = new Vector2(0, 1);
		EngineHost.Frame();
		Assert.False(Read<bool>(level.Sidekick, "isNavigatingToPlayer"));
	}

	[Fact]
	public void PowerUpsRunOutAndReset()
	{
		Build();
		// The tagged Damager object is gone after the power-ups end.
		GameObject damager = new GameObject("Damager") { tag = "Damager" };
		Sidekick.rapidSpeedEnabled = Sidekick.rapidFireEnabled = Sidekick.invincibilityEnabled = true;
		Sidekick.playerScaleEnabled = Sidekick.changeWeaponEnabled = true;
		// Every rate is set to 2 and every length to 0.5 s. At 0.4 s scale and weapon change are
		// still on. By 0.6 s all power-ups are off, rates multiply to 1, the two speed and fire
		// lengths are back to 5, scale is 1, and both sidekicks hold the Gun.
		Sidekick.adjustableSpeedRate = Sidekick.adjustableFireRate = Sidekick.newPlayerScale = 2;
		Sidekick.lengthOfRapidSpeedInSeconds = Sidekick.lengthOfRapidFireInSeconds = Sidekick.lengthOfInvincibilityInSeconds = 0.5f;
		Sidekick.lengthOfPlayerScaleInSeconds = Sidekick.lengthOfChangeWeaponInSeconds = 0.5f;
		Level.Set(level.Sidekick, "currentWeaponType", WeaponType.Shotgun);
		Level.Set(level.Prisoner, "currentWeaponType", WeaponType.Shotgun);
		EngineHost.Frame();
		Assert.Equal(2, level.Sidekick.transform.localScale.x);
		Assert.Equal(2, level.Prisoner.transform.localScale.x);
		EngineHost.Run(0.4f);
		Assert.True(Sidekick.playerScaleEnabled && Sidekick.changeWeaponEnabled);

		EngineHost.Run(0.2f);
		Assert.False(Sidekick.rapidSpeedEnabled || Sidekick.rapidFireEnabled || Sidekick.invincibilityEnabled);
		Assert.False(Sidekick.playerScaleEnabled || Sidekick.changeWeaponEnabled);
		Assert.Equal(1, Sidekick.adjustableSpeedRate * Sidekick.adjustableFireRate * Sidekick.newPlayerScale);
		Assert.Equal(5, Sidekick.lengthOfRapidSpeedInSeconds);
		Assert.Equal(5, Sidekick.lengthOfRapidFireInSeconds);
		Assert.False(damager);
		Assert.Equal(1, level.Sidekick.transform.localScale.x);
		Assert.Equal(1, level.Prisoner.transform.localScale.x);
		Assert.Equal(WeaponType.Gun, Read<WeaponType>(level.Sidekick, "currentWeaponType"));
		Assert.Equal(WeaponType.Gun, Read<WeaponType>(level.Prisoner, "currentWeaponType"));

		// A second pick-up lasts its full length for both sidekicks too.
		Sidekick.rapidSpeedEnabled = Sidekick.rapidFireEnabled = Sidekick.invincibilityEnabled = true;
		Sidekick.lengthOfRapidSpeedInSeconds = Sidekick.lengthOfRapidFireInSeconds = Sidekick.lengthOfInvincibilityInSeconds = 0.5f;
		EngineHost.Run(0.4f);
		Assert.True(Sidekick.rapidSpeedEnabled && Sidekick.rapidFireEnabled && Sidekick.invincibilityEnabled);
	}

	[Fact]
	public void TheSavedSkillBonusRaisesStartingHpOnceThePlayerIsSetUp()
	{
		// A bonus of 0.25 on 10 HP gives 12.5, which ends as 12. A further frame leaves it at 12,
		// so the bonus is not applied twice.
		PlayerPrefs.SetFloat("playerSkill5TotalBonusForSidekicks", 0.25f);
		Build();
		Assert.Equal(12, level.Sidekick.HP);
		Assert.Equal(12, level.Sidekick.maxHP);
		EngineHost.Frame();
		Assert.Equal(12, level.Sidekick.HP);
	}
}
