using UnityEngine;

public class Player : MonoBehaviour, Damageable {

	public static Player Current;
	public static bool invincibilityEnabled = false;
	public static float playerSkill5TotalBonusForSidekicks;
	public static bool playerBonusesHaveBeenSetup = false;

	[SerializeField]
	protected int startingHP = 10;
	[SerializeField]
	protected Transform reticuleTransform;
	protected int _hp;

	public Transform ReticuleTransform {
		get { return reticuleTransform; }
	}

	public int HP {
		get { return _hp; }
	}

	void Awake () {
		Current = this;
		_hp = startingHP;
	}

	void Start () {
		// The skill screen saves the bonus; sidekicks wait for this before applying it.
		playerSkill5TotalBonusForSidekicks = PlayerPrefs.GetFloat("playerSkill5TotalBonusForSidekicks");
		playerBonusesHaveBeenSetup = true;
	}

	public void TakeDamage(Vector3 position, Vector3 velocity, int damageReceived, string whoDidTheDamage = "Nobody", int whatTypeOfBullet = 0)
	{
		if (invincibilityEnabled == true) {
			return;
		}

		_hp = Mathf.Max(0, _hp - damageReceived);
		if (_hp == 0) {
			Destroy(gameObject);
		}
	}
}
