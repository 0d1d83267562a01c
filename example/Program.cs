using System;
using InControl;
using UnityEngine;

/// <summary>
/// Plays the example level for five scripted seconds: stick right and fire held (the sidekick walks,
/// fires, falls behind and finds its way back round the wall), the player touching the prisoner, the
/// sandbag touching the player, shuriken hits killing the sandbag; the shrapnel bomb goes off on its
/// own. Contacts are delivered as the physics engine would, with SendMessage.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Level level = Level.Build();
		InputDevice input = InputManager.ActiveDevice;
		input.LeftStick.Value = new Vector2(1, 0);
		input.Action1.IsPressed = true;

		for (int frame = 1; frame <= 250; frame++)
		{
			if (frame == 50)
			{
				level.Prisoner.gameObject.SendMessage("OnCollisionEnter", new Collision(level.Player.gameObject, Vector3.zero));
			}
			if (frame == 125)
			{
				level.Sandbag.gameObject.SendMessage("OnCollisionEnter", new Collision(level.Player.gameObject, new Vector3(-1, 0, 0)));
			}
			if (frame == 150)
			{
				input.LeftStick.Value = new Vector2(0, 0);
				input.Action1.IsPressed = false;
			}
			if (frame >= 160 && frame % 10 == 0 && level.Sandbag)
			{
				level.Shurikens.gameObject.SendMessage("OnCollisionEnter", new Collision(level.Sandbag.gameObject, new Vector3(2, 0, 0)));
			}
			EngineHost.Frame();
			if (frame % 50 == 0)
			{
				Console.WriteLine("[{0:F1} s] player HP {1} | sidekick {2} HP {3} | sandbag HP {4} | XP {5} | rescues {6} | live objects {7}",
					Time.time, level.Player ? level.Player.HP.ToString() : "gone", level.Sidekick.transform.position, level.Sidekick.HP,
					level.Sandbag ? Level.Read<int>(level.Sandbag, "HP").ToString() : "gone",
					PlayerPrefs.GetInt("xpTotal"), PlayerPrefs.GetInt("rescueTotal"), EngineHost.Scene.Count);
			}
		}

		Console.WriteLine("Saved totals: XP {0}, rescues {1}, sidekick shots {2}",
			PlayerPrefs.GetInt("xpTotal"), PlayerPrefs.GetInt("rescueTotal"), PlayerPrefs.GetInt("sidekickBulletsFiredTotal"));
	}
}
