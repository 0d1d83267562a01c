using System;
using System.Collections.Generic;
using UnityEngine;

public class ShrapnelExplodeAfterSomeTime : MonoBehaviour {

	public Transform myPrefabs1;
	public Transform myPrefabs2;
	public int flipCoin;
	
	/// <summary>
	/// Register for this script.  This way you can all this function from another script to reset all spawners. ShrapnelExplodeAfterSomeTime.ResetSpawners();
	/// </summary>
	public static readonly HashSet<ShrapnelExplodeAfterSomeTime> Register = new HashSet<ShrapnelExplodeAfterSomeTime>();
	/// <summary>
	/// Restarts each registered spawner's spawn timer with its current delay and frequency; the
	/// warning blink timer is not restarted.
	/// </summary>
	public static void ResetSpawners() {
		
		foreach (ShrapnelExplodeAfterSomeTime spawnerScript in Register) {
			spawnerScript.CancelInvoke("CheckSpawnPowerUp");
			spawnerScript.InvokeRepeating("CheckSpawnPowerUp", spawnerScript.delayUntilSpawnerBecomesActive, spawnerScript.spawnFrequency);
		}
	}
	
	/// <summary>
	/// The delay until spawner becomes active.
	/// </summary>
	public float delayUntilSpawnerBecomesActive = 3f;
	public float minDelayUntilSpawnerBecomesActive = 2f;
	public float maxDelayUntilSpawnerBecomesActive = 4f;
	/// <summary>
	/// The spawn frequency.
	/// </summary>
	public float spawnFrequency = 2f;
	public float minSpawnFrequency = 1f;
	public float maxSpawnFrequency = 3f;
	/// <summary>
	/// The maximum spawn count.
	/// </summary>
	public int maximumSpawnCount = 5;
	/// <summary>
	/// The warn blink.
	/// </summary>
	public float warnBlink = 1.75f;
	[SerializeField]
	protected bool killGameObject = true;

	/// <summary>
	/// The active instances.
	/// </summary>
	List<Transform> _activeInstances = new List<Transform>();


	/// <summary>
	/// The sprite renderer.
	/// </summary>
	SpriteRenderer _spriteRenderer;


	
	public Color colorStart = new Color(1, 1, 1, 1);
	public Color colorEnd = new Color(1, 1, 1, 1);
	public float duration = 0.1f;
	public float startBlinking = 0.5f;
	public float blinkThisLong = 1.5f;


	void Awake() {
		_spriteRenderer = GetComponent<SpriteRenderer>();


		// Randomised once per Awake, so each spawner gets its own timing.
		spawnFrequency = UnityEngine.Random.Range(minSpawnFrequency, maxSpawnFrequency);
		delayUntilSpawnerBecomesActive = UnityEngine.Random.Range(minDelayUntilSpawnerBecomesActive, maxDelayUntilSpawnerBecomesActive);
		// The warning starts warnBlink seconds before spawning; with delay 2 and warnBlink 1.75 it
		// starts at 0.25 seconds. A negative start makes it fire at once.
		InvokeRepeating("WarningColor", (delayUntilSpawnerBecomesActive - warnBlink), spawnFrequency);
		InvokeRepeating("CheckSpawnPowerUp", delayUntilSpawnerBecomesActive, spawnFrequency);

	}
	
	void OnEnable() {
		Register.Add(this);
	}
	
	void OnDisable () {
		Register.Remove(this);
	}
	
	// Remove any active instances when removed
	void OnDestroy() {
		// A spawner that stays takes its live pieces with it; a bomb that removes itself
		// (killGameObject) has let go of its pieces first, so they outlive it.
		foreach (Transform instance in _activeInstances) {
			if (instance != null) {
				Destroy(instance.gameObject);
			}
		}
		_activeInstances.Clear();
	}
	
	void WarningColor(){
		colorStart = new Color(1, 0, 0, 1);
		colorEnd = new Color(1, 1, 1, 1);
	}
	
	void Update()
	{

		// t ping-pongs from 0 to 1 and back every duration seconds; with both colours white
		// nothing visible changes until WarningColor runs.
		float t = Mathf.PingPong(Time.time, duration) / duration;
		_spriteRenderer.color = Color.Lerp(colorStart, colorEnd, t);

		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			sr.color = Color.Lerp(colorStart, colorEnd, t);
			_spriteRenderer.color = Color.Lerp(colorStart, colorEnd, t);
		}

	}




	void CheckSpawnPowerUp () {//Spawn with the blink
	
		// Destroyed instances become null and are dropped so the cap counts only live ones.
		_activeInstances.RemoveAll(instance => instance == null);
		if (_activeInstances.Count >= maximumSpawnCount) {
			return;
		}




		// Each call spawns two instances, so the cap can be exceeded by one.
		Transform spawnInstance1 = Instantiate(myPrefabs1, transform.position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 0)));
		Transform spawnInstance2 = Instantiate(myPrefabs2, transform.position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 0)));




		_activeInstances.Add(spawnInstance1);
		_activeInstances.Add(spawnInstance2);





		if(killGameObject){
			_activeInstances.Clear();
			Destroy(gameObject);
		}
	}

}
