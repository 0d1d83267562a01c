using UnityEngine;

public static class LevelControl {

	public static bool isLevelComplete = false;

	/// <summary>
	/// Adds to a saved total and saves at once, so progress survives a crash or quit.
	/// </summary>
	static void AddToTotal(string key, int amount) {
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
		PlayerPrefs.Save();
	}

	public static void IncrementXPTotal(int amount) { AddToTotal("xpTotal", amount); }
	public static void IncrementRescueTotal() { AddToTotal("rescueTotal", 1); }

	public static void IncrementSidekickBulletsFiredTotal() { AddToTotal("sidekickBulletsFiredTotal", 1); }
	public static void IncrementSidekickRocketsFiredTotal() { AddToTotal("sidekickRocketsFiredTotal", 1); }
	public static void IncrementSidekickFlamesFiredTotal() { AddToTotal("sidekickFlamesFiredTotal", 1); }
	public static void IncrementSidekickGrenadesThrownTotal() { AddToTotal("sidekickGrenadesThrownTotal", 1); }

	public static void IncrementSidekickDeathsByEnemyTouchTotal() { AddToTotal("sidekickDeathsByEnemyTouchTotal", 1); }
	public static void IncrementSidekickDeathsByBulletTotal() { AddToTotal("sidekickDeathsByBulletTotal", 1); }
	public static void IncrementSidekickDeathsByRocketsTotal() { AddToTotal("sidekickDeathsByRocketsTotal", 1); }
	public static void IncrementSidekickDeathsByGrenadesTotal() { AddToTotal("sidekickDeathsByGrenadesTotal", 1); }
	public static void IncrementSidekickDeathsByFlamesTotal() { AddToTotal("sidekickDeathsByFlamesTotal", 1); }
	public static void IncrementSidekickDeathsByKnifeTotal() { AddToTotal("sidekickDeathsByKnifeTotal", 1); }
	public static void IncrementSidekickDeathsByMineTotal() { AddToTotal("sidekickDeathsByMineTotal", 1); }
	public static void IncrementSidekickDeathsByExplosionTotal() { AddToTotal("sidekickDeathsByExplosionTotal", 1); }

	public static void IncrementEnemyTouchedKillsTotal() { AddToTotal("enemyTouchedKillsTotal", 1); }
	public static void IncrementEnemyBulletsKillsTotal() { AddToTotal("enemyBulletsKillsTotal", 1); }
	public static void IncrementEnemyRocketsKillsTotal() { AddToTotal("enemyRocketsKillsTotal", 1); }
	public static void IncrementEnemyGrenadesKillsTotal() { AddToTotal("enemyGrenadesKillsTotal", 1); }
	public static void IncrementEnemyFlamesKillsTotal() { AddToTotal("enemyFlamesKillsTotal", 1); }
	public static void IncrementEnemyKnifeKillsTotal() { AddToTotal("enemyKnifeKillsTotal", 1); }
}
