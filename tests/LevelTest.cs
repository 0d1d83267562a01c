using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example level afresh on an empty save and puts back the static flags it set.
/// </summary>
public abstract class LevelTest : IDisposable
{
	protected static readonly Vector3 Home = new Vector3(0, 0, -10);
	protected Level level;

	protected LevelTest()
	{
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		Player.invincibilityEnabled = LevelControl.isLevelComplete = false;
		Sidekick.rapidFireEnabled = Sidekick.rapidSpeedEnabled = Sidekick.invincibilityEnabled = false;
		Sidekick.playerScaleEnabled = Sidekick.changeWeaponEnabled = false;
		Sidekick.adjustableFireRate = Sidekick.adjustableSpeedRate = Sidekick.newPlayerScale = 1;
	}

	/// <summary>
	/// Builds the level and plays its first frame, so every script has started.
	/// </summary>
	protected Level Build(Action<Level> setUp = null)
	{
		level = Level.Build(setUp);
		EngineHost.Frame();
		return level;
	}

	protected static GameObject Find(string name)
	{
		return EngineHost.Scene.Find(o => o.name == name);
	}

	protected static int Count(string name)
	{
		return EngineHost.Scene.Count(o => o.name == name);
	}

	protected static int Saved(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	protected static T Read<T>(object target, string name)
	{
		return Level.Read<T>(target, name);
	}

	/// <summary>
	/// Delivers a contact as the physics engine would.
	/// </summary>
	protected static void Touch(Component toucher, Component touched, string message = "OnCollisionEnter")
	{
		toucher.gameObject.SendMessage(message, new Collision(touched.gameObject, Vector3.zero));
	}

	protected static float Angle(Vector3 direction)
	{
		return (float)(Math.Atan2(direction.y, direction.x) * 180 / Math.PI + 360) % 360;
	}
}
