/*
 * Checks level scripts by building the example level through LevelTest, driving the engine host
 * frame by frame or for spans of seconds, then reading positions, object counts by name, saved
 * values and script fields. Each test starts from an empty save with the random seed fixed at 7,
 * so timings and counts repeat between runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherScriptTests : LevelTest
{
	[Fact]
	public void ANewSaveUnlocksTheFirstPlayerAndSavedProgressIsRead()
	{
		Build();
		Assert.Equal(1, Saved("player0Unlocked"));
		Assert.Contains("playerSelected", File.ReadAllText("PlayerPrefs.txt"));
		Assert.Equal(2, Read<int>(level.Saver, "currentDifficulty"));

		// These values go into the in-memory save before the second Build, so the rebuilt save
		// script reads them instead of its defaults.
		PlayerPrefs.SetInt("highestLevel", 5);
		PlayerPrefs.SetInt("difficulty", 3);
		Build();
		Assert.Equal(5, SavePlayerPrefs.currentHighestlevel);
		Assert.Equal(3, Read<int>(level.Saver, "currentDifficulty"));
	}

	[Fact]
	public void AnObjectScalesWithItsDepth()
	{
		Build();
		Assert.Equal(new Vector3(2.2f, 2.2f, 2.2f), level.Scaler.transform.localScale);
	}

	[Fact]
	public void TheScreenShakesOnEveryEnableButNotWhileTheCameraControllerIsOff()
	{
		Build();
		Transform camera = level.Camera.transform;
		// Build has already played one frame, so the shake started on enable has moved the camera,
		// and 0.6 s later it is expected back at Home.
		Assert.NotEqual(Home, camera.position);
		EngineHost.Run(0.6f);
		Assert.Equal(Home, camera.position);
		level.Shaker.gameObject.SetActive(false);
		level.Shaker.gameObject.SetActive(true);
		EngineHost.Frame();
		Assert.NotEqual(Home, camera.position);

		EngineHost.Run(0.6f);
		// The camera controller is off during the disable and enable, so no shake is expected to
		// start and the camera stays at Home.
		level.Camera.GetComponent<CameraController>().enabled = false;
		level.Shaker.gameObject.SetActive(false);
		level.Shaker.gameObject.SetActive(true);
		level.Camera.GetComponent<CameraController>().enabled = true;
		EngineHost.Run(0.2f);
		Assert.Equal(Home, camera.position);
	}

	[Fact]
	public void TheCursorIsShown()
	{
		Cursor.visible = false;
		Build();
		Assert.True(Cursor.visible);
	}

	int Pieces()
	{
		return Count("ShrapnelPieceA(Clone)") + Count("ShrapnelPieceB(Clone)");
	}

	[Fact]
	public void TheBombBlinksRedThenLeavesItsTwoPiecesBehind()
	{
		Build();
		ShrapnelExplodeAfterSomeTime bomb = level.Bomb;
		SpriteRenderer sprite = bomb.GetComponent<SpriteRenderer>();
		bool blinked = false;
		while (Time.time < bomb.delayUntilSpawnerBecomesActive - 0.1f)
		{
			EngineHost.Frame();
			blinked |= sprite.color.g < 0.5f;
		}
		Assert.True(blinked);
		EngineHost.Run(0.3f);
		Assert.False(bomb);
		Assert.Equal(1, Count("ShrapnelPieceA(Clone)"));
		Assert.Equal(1, Count("ShrapnelPieceB(Clone)"));
	}

	[Fact]
	public void ASpawnerRestartsOnResetStopsAtItsMaximumAndTakesItsPiecesAlong()
	{
		Build(l => Level.Set(l.Bomb, "killGameObject", false, "maximumSpawnCount", 4));
		ShrapnelExplodeAfterSomeTime bomb = level.Bomb;
		EngineHost.Run(bomb.delayUntilSpawnerBecomesActive - 0.5f);
		// The reset comes half a second before the delay would end. One second later the wait has
		// restarted, so no piece exists yet.
		ShrapnelExplodeAfterSomeTime.ResetSpawners();
		EngineHost.Run(1f);
		Assert.Equal(0, Pieces());
		EngineHost.Run(bomb.delayUntilSpawnerBecomesActive + bomb.spawnFrequency * 4);
		Assert.Equal(4, Pieces());
		Object.Destroy(bomb.gameObject);
		EngineHost.Run(0.1f);
		Assert.Equal(0, Pieces());
	}

	[Fact]
	public void FiveShurikensFlyOutEvenlyTheHolderFollowsThePlayerAndAHitHurts()
	{
		Build();
		EngineHost.Run(0.3f);
		// Each angle comes from a shuriken's up vector and lies from 0 to 360 degrees, so five
		// evenly spread shurikens differ by 360 / 5 = 72.
		float[] angles = EngineHost.Scene.Where(o => o.name == "Shuriken(Clone)").Select(o => Angle(o.transform.up)).OrderBy(a => a).ToArray();
		Assert.Equal(5, angles.Length);
		for (int i = 1; i < 5; i++)
		{
			Assert.Equal(72, angles[i] - angles[i - 1], 2);
		}
		level.Player.transform.position = new Vector3(1, 2, 0);
		EngineHost.Frame();
		Assert.Equal(level.Player.transform.position, level.Shurikens.transform.position);
		Touch(level.Shurikens, level.Sandbag);
		Assert.Equal(2, Read<int>(level.Sandbag, "HP"));
	}
}
