/*
 * Exercises the Sandbag target inside a built test level. Each test may first change sandbag
 * fields by name through the callback given to Build, then drives the sandbag with TakeDamage,
 * simulated time or touches. It then checks HP, spawned clones counted by name, saved totals and
 * sprite colours. Time moves only through EngineHost.Run and EngineHost.Frame, so a check made
 * straight after TakeDamage sees only what the call did on its own.
 */
using UnityEngine;
using Xunit;

public class SandbagTests : LevelTest
{
	/// <summary>
	/// Reads the HP member by name. The tests show it starts at 3, since one point of damage leaves
	/// 2 and three points kill.
	/// </summary>
	int SandbagHP { get { return Read<int>(level.Sandbag, "HP"); } }

	[Fact]
	public void AHitBleedsRaisesTheAlarmLowersHpAndFlashesRed()
	{
		// Green is set as the default colour so the check after 0.1 s can tell a restored colour
		// apart from plain white.
		Build(l => Level.Set(l.Sandbag, "defaultSpriteColor", new Color(0, 1, 0, 1)));
		SpriteRenderer body = level.Sandbag.GetComponentsInChildren<SpriteRenderer>()[0];
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 1);

		Assert.Equal(2, SandbagHP);
		Assert.True(level.Sandbag.thisSandbagHasAlreadyBeenAlarmed);
		Assert.Equal(1, Count("Blood(Clone)"));
		Assert.Equal(1, Count("SoundAlarm(Clone)"));
		Assert.Equal(Color.red, body.color);
		// The red flash is over within 0.1 s, and the unpooled blood clone is gone within a
		// further second.
		EngineHost.Run(0.1f);
		Assert.Equal(new Color(0, 1, 0, 1), body.color);
		EngineHost.Run(1f);
		Assert.Equal(0, Count("Blood(Clone)"));
	}

	[Fact]
	public void PooledSpawnsAreLeftToThePool()
	{
		// With both pooled flags set, the blood and alarm clones still exist after 1.5 s, whereas
		// unpooled blood is gone by 1.1 s.
		Build(l => Level.Set(l.Sandbag, "isBloodPrefabPooled", true, "isSoundAlarmPrefabPooled", true));
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 1);
		EngineHost.Run(1.5f);
		Assert.Equal(1, Count("Blood(Clone)"));
		Assert.Equal(1, Count("SoundAlarm(Clone)"));
	}

	[Fact]
	public void AnIndestructibleTargetBleedsButKeepsItsHp()
	{
		Build(l => Level.Set(l.Sandbag, "isIndestructible", true));
		// Four hits would be more than the 3 HP, yet HP stays at 3 while each hit still spawns
		// blood.
		for (int i = 0; i < 4; i++)
		{
			level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 1);
		}
		EngineHost.Frame();
		Assert.Equal(3, SandbagHP);
		Assert.Equal(4, Count("Blood(Clone)"));
	}

	[Fact]
	public void ADeadTargetLeavesItsEffectADropAndRedBodyPartsThatVanish()
	{
		Build();
		Sandbag sandbag = level.Sandbag;
		SpriteRenderer[] sprites = sandbag.GetComponentsInChildren<SpriteRenderer>();
		// The first hit of 5 already kills. The second hit lands on a dead target, and the XP
		// total must show a single kill.
		sandbag.TakeDamage(Vector3.zero, new Vector3(1, 0, 0), 5, "Player");
		sandbag.TakeDamage(Vector3.zero, Vector3.zero, 1, "Player");

		Assert.Equal(10, Saved("xpTotal"));

		Assert.Equal(1, Count("DeathExplosion(Clone)"));
		Assert.Equal(1, Count("HealthPickup(Clone)"));
		// The first two sprites come loose as red physics parts on the brass layer with 0.1
		// colliders. Sprites 2 and 3 are destroyed with the sandbag after one frame.
		foreach (SpriteRenderer part in new[] { sprites[0], sprites[1] })
		{
			Assert.Null(part.transform.parent);
			Assert.Equal(0.1f, part.GetComponent<SphereCollider>().radius);
			Assert.Equal(Level.BrassLayer, part.gameObject.layer);
			Assert.Equal(Color.red, part.color);
		}
		EngineHost.Frame();
		Assert.False(sandbag);
		Assert.False(sprites[2]);
		Assert.False(sprites[3]);
		Assert.NotEqual(0f, sprites[0].GetComponent<Rigidbody>().velocity.magnitude);
		// Loose parts still exist after 1.9 s but are gone by 5.1 s in total.
		EngineHost.Run(1.9f);
		Assert.True(sprites[0]);
		EngineHost.Run(3.2f);
		Assert.False(sprites[0]);
		Assert.False(sprites[1]);
	}

	[Fact]
	public void ExplodedPartsStayWhiteWhenAsked()
	{
		Build(l => Level.Set(l.Sandbag, "dontMakeExplodedPartsRed", true));
		SpriteRenderer body = level.Sandbag.GetComponentsInChildren<SpriteRenderer>()[0];
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 3);
		Assert.Equal(Color.white, body.color);
	}

	[Theory]
	[InlineData(false, 100, 1, 0)]
	[InlineData(false, 0, 0, 0)]
	[InlineData(true, 100, 0, 1)]
	[InlineData(true, 0, 0, 0)]
	public void TheDeathDropFollowsItsChanceAndTheRandomListWins(bool randomList, int chance, int singleDrops, int randomDrops)
	{
		// The hit alarm is off, so the only SoundAlarm clone that can appear is the random drop,
		// because the random list holds the alarm prefab. The rows show that when the random list
		// is on, no HealthPickup drops even at chance 100.
		Build(l => Level.Set(l.Sandbag, "soundAlarmWhenHit", false, "dropRandomItemOnDeath", randomList, "chanceToDropItemOnDeath", chance,
			"chanceToDropRandomItemOnDeath", chance, "dropRandomItemsOnDeathPrefab", new[] { l.AlarmPrefab }));
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 3);
		Assert.Equal(singleDrops, Count("HealthPickup(Clone)"));
		Assert.Equal(randomDrops, Count("SoundAlarm(Clone)"));
	}

	[Theory]
	[InlineData(4, "Player", 20)]
	[InlineData(3, "Player", 15)]
	[InlineData(1, "Player", 5)]
	[InlineData(0, "Player", 10)]
	[InlineData(4, "Sidekick", 12)]
	[InlineData(3, "Sidekick", 9)]
	[InlineData(1, "Sidekick", 3)]
	[InlineData(2, "Sidekick", 6)]
	[InlineData(4, "Nobody", 0)]
	public void AKillEarnsTheXpOfTheSavedDifficulty(int difficulty, string killer, int xp)
	{
		// Player kills earn 5 XP per difficulty step at 1, 3 and 4, but 10 at difficulty 0.
		// Sidekick kills earn 60 percent, for example 20 becomes 12, and difficulty 2 gives 6. The
		// killer "Nobody" earns 0.
		PlayerPrefs.SetInt("difficulty", difficulty);
		Build();
		// A first hit of 1 leaves 2 HP and earns nothing, and the second hit of 2 is the kill.
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 1, killer);
		Assert.Equal(0, Saved("xpTotal"));
		level.Sandbag.TakeDamage(Vector3.zero, Vector3.zero, 2, killer);
		Assert.Equal(xp, Saved("xpTotal"));
		GameObject number = Find("XpNumber(Clone)");
		// The floating number reads "+N XP" and is absent when no XP was earned.
		Assert.Equal(xp > 0 ? "+" + xp + " XP" : null, number == null ? null : number.GetComponent<TextMesh>().text);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 3)]
	public void ATargetDropsAnItemAfterItsIntervalOnceOrOverAndOver(bool repeat, int drops)
	{
		// With a 1 s interval there is nothing at 0.9 s. By 3.5 s there is one drop without
		// repeat, or three with repeat, roughly at 1, 2 and 3 s.
		Build(l => Level.Set(l.Sandbag, "secondsItemInSeconds", 1f, "repeatDropingItem", repeat));
		EngineHost.Run(0.9f);
		Assert.Equal(0, Count("HealthPickup(Clone)"));
		EngineHost.Run(2.6f);
		Assert.Equal(drops, Count("HealthPickup(Clone)"));
	}

	[Fact]
	public void ATouchHurtsThePlayerASidekickOrAnArmorShardOncePerInterval()
	{
		Build();
		// A touch at 1 s does no harm. After a further 1.1 s a touch costs 1 HP, and an
		// OnCollisionStay right after it costs nothing. Each later victim is hit only after
		// another 2.1 s wait.
		EngineHost.Run(1f);
		Touch(level.Sandbag, level.Player);
		Assert.Equal(10, level.Player.HP);
		EngineHost.Run(1.1f);
		Touch(level.Sandbag, level.Player);
		Assert.Equal(9, level.Player.HP);
		Touch(level.Sandbag, level.Player, "OnCollisionStay");
		Assert.Equal(9, level.Player.HP);
		EngineHost.Run(2.1f);
		Touch(level.Sandbag, level.Sidekick, "OnCollisionStay");
		Assert.Equal(9, level.Sidekick.HP);
		EngineHost.Run(2.1f);
		Touch(level.Sandbag, level.ArmorShard);
		// The armour shard loses one hit point from the touch and ends at 2.
		Assert.Equal(2, level.ArmorShard.hitPoints);
	}

	[Fact]
	public void ATargetSeesThePlayerUnlessAWallIsBetween()
	{
		Build();
		Assert.True(Read<bool>(level.Sandbag, "canSeePlayer"));
		// No frame runs between moving the wall and reading canSeePlayer, so the value reflects
		// the new wall position at once.
		level.Wall.transform.position = new Vector3(2, -1.5f, 0);
		Assert.False(Read<bool>(level.Sandbag, "canSeePlayer"));
		// With seeThroughObjects set, the same wall no longer blocks sight.
		Level.Set(level.Sandbag, "seeThroughObjects", true);
		Assert.True(Read<bool>(level.Sandbag, "canSeePlayer"));
	}
}
