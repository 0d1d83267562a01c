/*
 * A damageable target that other scripts hit through TakeDamage, which spawns blood, may raise an
 * alarm, lowers HP and, on a killing blow, pays XP chosen by difficulty and attacker name. Storing
 * zero in the HP property calls Die, which spawns the death effect, may roll an item drop, may
 * scatter child sprites as physics debris and destroys the object. Update stops the rigidbody from
 * spinning, advances the touch-damage timer and runs the timed item drop. The collision handlers
 * use that shared timer to hurt a touching player, sidekick or armor shard at most once per
 * interval. Each prefab goes through the "Projectiles" pool or through Instantiate, as its pooled
 * flag chooses.
 */
using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;

public class Sandbag : MonoBehaviour, Damageable {

	/// <summary>
	/// Read from PlayerPrefs on each XP-earning killing blow, and used only to pick which XP field
	/// is paid.
	/// </summary>
	int currentDifficulty;


	/// <summary>
	/// When false, a kill pays no XP and shows no XP number, because XpAmountOnDeath is then never
	/// set above zero.
	/// </summary>
	[Header("-------------------- XP", order = 1)]
	[SerializeField, Space(0, order = 0), Space(5, order = 2)]

	protected bool EarnXpOnDeath = false;
	/// <summary>
	/// Per-difficulty XP paid when the killing blow names "Player"; the four Sidekick fields serve
	/// "Sidekick", and any other attacker name pays nothing.
	/// </summary>
	[SerializeField]
	protected int XpPlayerEasy;
	[SerializeField]
	protected int XpPlayerMedium;
	[SerializeField]
	protected int XpPlayerHard;
	[SerializeField]
	protected int XpPlayerImpossible;
	[SerializeField]
	protected int XpSidekickEasy;
	[SerializeField]
	protected int XpSidekickMedium;
	[SerializeField]
	protected int XpSidekickHard;
	[SerializeField]
	protected int XpSidekickImpossible;
	[SerializeField]
	protected bool ShowXpNumberPrefabOnDeath = false;
	[SerializeField]
	protected GameObject xpNumberPrefab;
	int XpAmountOnRescue;
	int XpAmountOnDeath;

	[SerializeField]
	protected bool isBloodPrefabPooled;//if this is unchecked then it isn't pooled and won't use pooling manager
	[SerializeField]
	protected GameObject bloodPrefab;
	[SerializeField]
	protected bool isDeathPrefabPooled;//if this is unchecked then it isn't pooled and won't use pooling manager
	[SerializeField]
	protected GameObject deathPrefab;//manage with an object pool prefab

	/// <summary>
	/// When true, hits still spawn blood and alarms and record their velocity, but HP, XP, the red
	/// flash and Die are all skipped.
	/// </summary>
	[SerializeField]
	protected bool isIndestructible = false;//for using as maniqun targets

	/// <summary>
	/// Applied in Start through the HP property, so zero or less makes the object die on its first
	/// frame.
	/// </summary>
	[SerializeField]
	protected int startingHP = 2;
	/// <summary>
	/// Read by canSeePlayer: when true, any ray hit between this object and the player still counts
	/// as seeing it.
	/// </summary>
	[Header("-------------------- AI", order = 1)]
	[SerializeField, Space(0, order = 0), Space(5, order = 2)]
	protected bool seeThroughObjects = false;
	[Header("-------------------- MISC", order = 1)]
	[SerializeField, Space(0, order = 0), Space(5, order = 2)]
	protected float wallStopDistance = 1.0f;
	[SerializeField]
	protected LayerMask wallLayerMask = 1;
	
	/// <summary>
	/// When true, Die detaches child sprites as physics debris before destroying this object; the
	/// fields below tune that debris.
	/// </summary>
	[SerializeField]
	protected bool leaveDeadBodyBehind = false;
	[SerializeField]
	protected bool bodyPartsDisappearAfterSomeTime = false;
	[SerializeField]
	protected float timeObjectTurnsRedOnTakeDamage = 0.05f;
	[SerializeField]
	protected float timeTillDestroyDeathPrefab = 1.0f;
	[SerializeField]
	protected float radiusOfTheDeadBodyPartsCollider = 0.1f;
	[SerializeField]
	protected float dragOnBodyParts = 1.0f;
	[SerializeField]
	protected bool dontMakeExplodedPartsRed = false;
	[SerializeField]
	protected Color defaultSpriteColor = new Color32(255, 255, 255, 255);
	
	
	/// <summary>
	/// Zero or less turns off touch damage in both collision handlers.
	/// </summary>
	[SerializeField]
	protected int damageInflictedOnTouch = 1;
	/// <summary>
	/// Minimum seconds between touch hits, shared by every contact; the timer starts at zero, so
	/// the first touch hit needs more than this long after spawn.
	/// </summary>
	public float damageInterval = 2f;
	float secondsSinceLastDamage;

	[SerializeField, Space(10, order = 2), Space(10, order = 0)]
	[Header("-------------------- DROP ITEMS AFTER SOME TIME", order = 1)]

	protected bool dropItemAfterSomeTime = false;
	[SerializeField]
	protected float secondsItemInSeconds = 5.0f;
	[SerializeField]
	protected bool repeatDropingItem = false;
	/// <summary>
	/// Cleared after the first timed drop when repeatDropingItem is off, which stops the timed drop
	/// for good.
	/// </summary>
	bool keepRepeatingTheItemDrop = true;
	[SerializeField]
	protected bool isDropItemPrefabPooled;
	[SerializeField]
	protected GameObject dropItemAfterSomeTimePrefab;//manage with Pool maker
	/// <summary>
	/// Grows only while it is not above secondsItemInSeconds, and resets to zero after each timed
	/// drop.
	/// </summary>
	float secondsSinceLastItemDrop;

	[SerializeField, Space(10, order = 2), Space(10, order = 0)]
	[Header("-------------------- DROP ITEM ON DEATH", order = 1)]

	protected bool dropItemOnDeath = false;
	/// <summary>
	/// Percent chance: Die rolls 1 to 100 and drops when the roll is at most this value, so 25
	/// gives 25 of 100 outcomes, 0 never drops and 100 always does.
	/// </summary>
	[SerializeField]
	protected int chanceToDropItemOnDeath = 25;
	[SerializeField]
	protected bool isDropItemDeathPrefabPooled;
	[SerializeField]
	protected GameObject dropItemOnDeathPrefab;//manage with Pool maker

	/// <summary>
	/// Takes precedence over dropItemOnDeath: when both are on, only the random-list roll happens.
	/// </summary>
	[SerializeField, Space(10, order = 2), Space(10, order = 0)]
	[Header("-------------------- DROP RANDOM ITEM FROM LIST ON DEATH", order = 1)]
	protected bool dropRandomItemOnDeath = false;
	[SerializeField]
	protected int chanceToDropRandomItemOnDeath = 25;
	[SerializeField]
	protected bool isRandomDropItemsDeathPrefabPooled;
	[SerializeField]
	protected GameObject[] dropRandomItemsOnDeathPrefab;//manage with Pool maker
	/// <summary>
	/// Set by TakeDamage on every hit while soundAlarmWhenHit is on, indestructible targets
	/// included; nothing here clears it.
	/// </summary>
	[HideInInspector]
	public bool thisSandbagHasAlreadyBeenAlarmed;

	[Header("-------------------- SOUND ALARM", order = 1)]
	[SerializeField, Space(10, order = 2), Space(10, order = 0)]

	protected bool soundAlarmWhenHit = false;
	[SerializeField]
	protected bool isSoundAlarmPrefabPooled;
	[SerializeField]
	protected GameObject soundAlarmPrefab;

	/// <summary>
	/// Velocity of the latest hit; Die uses it to throw debris in the direction the hit travelled.
	/// </summary>
	protected Vector3 lastDamageVelocity;
	/// <summary>
	/// Backing value for HP; write through the property so the clamp and the Die call apply.
	/// </summary>
	protected int _hp;
	protected Animator animator;





	/// <summary>
	/// Applies a hit: spawns blood, optionally raises an alarm, then lowers HP unless
	/// indestructible or already dead. Indestructible targets still bleed and alarm but never flash
	/// red or die, and a dead one waiting for its Destroy does not die or pay XP again.
	/// </summary>
	public void TakeDamage(Vector3 position, Vector3 velocity, int damageReceived, string whoDidTheDamage = "Nobody", int whatTypeOfBullet = 0)
	{	

		// Blood spawns one unit along negative z from the hit point; the non-pooled copy is
		// destroyed after one second.
		if (isBloodPrefabPooled) {
			PoolManager.Pools ["Projectiles"].Spawn (bloodPrefab, position - Vector3.forward, Quaternion.identity);
		} else {
			GameObject instance = Instantiate (bloodPrefab, position - Vector3.forward, Quaternion.identity);
			Destroy (instance.gameObject, 1f);
		}

		if (soundAlarmWhenHit == true) {
			if(isSoundAlarmPrefabPooled){
				PoolManager.Pools ["Projectiles"].Spawn (soundAlarmPrefab, transform.position, Quaternion.identity);
			}else{
				GameObject instance = Instantiate (soundAlarmPrefab, transform.position, Quaternion.identity);
				Destroy (instance.gameObject, 1f);
			}

			thisSandbagHasAlreadyBeenAlarmed = true;
		}

		
		// Stored before HP changes because the HP setter can call Die, so the killing blow's own
		// velocity reaches the debris force.
		lastDamageVelocity = velocity;

		if (isIndestructible == false && HP > 0) {
			// Negative results are floored at zero: HP 2 minus damage 5 gives -3 and stores 0, and
			// that store calls Die before the XP step below runs.
			int hp = HP - damageReceived;
			if (hp < 0) {
				HP = 0;
			} else {
				HP = hp;
			}

			if(HP <= 0 && EarnXpOnDeath == true){
				// A missing difficulty key reads as 0 and falls to the medium branch, as 2 does;
				// only 1, 3 and 4 select easy, hard and impossible.
				currentDifficulty = PlayerPrefs.GetInt("difficulty");
				if(whoDidTheDamage == "Player"){
					if (currentDifficulty == 4){
						LevelControl.IncrementXPTotal(XpPlayerImpossible);
						XpAmountOnDeath = XpPlayerImpossible;
					}else if (currentDifficulty == 3){
						LevelControl.IncrementXPTotal(XpPlayerHard);
						XpAmountOnDeath = XpPlayerHard;
					}else if (currentDifficulty == 1){
						LevelControl.IncrementXPTotal(XpPlayerEasy);
						XpAmountOnDeath = XpPlayerEasy;
					}else {
						LevelControl.IncrementXPTotal(XpPlayerMedium);
						XpAmountOnDeath = XpPlayerMedium;
					}
				}else if(whoDidTheDamage == "Sidekick"){
					if (currentDifficulty == 4){
						LevelControl.IncrementXPTotal(XpSidekickImpossible);
						XpAmountOnDeath = XpSidekickImpossible;
					}else if (currentDifficulty == 3){
						LevelControl.IncrementXPTotal(XpSidekickHard);
						XpAmountOnDeath = XpSidekickHard;
					}else if (currentDifficulty == 1){
						LevelControl.IncrementXPTotal(XpSidekickEasy);
						XpAmountOnDeath = XpSidekickEasy;
					}else {
						LevelControl.IncrementXPTotal(XpSidekickMedium);
						XpAmountOnDeath = XpSidekickMedium;
					}
				}
			}

			// XpAmountOnDeath starts at 0 and is only set on a killing blow, so the number appears
			// only after an XP-earning kill.
			if(xpNumberPrefab!=null){
				if(XpAmountOnDeath > 0){
					if(ShowXpNumberPrefabOnDeath == true){
						Transform instance = PoolManager.Pools ["Projectiles"].Spawn (xpNumberPrefab, transform.position, Quaternion.identity);
						
						instance.gameObject.GetComponent<XpNumber>().UpdateGetXP(XpAmountOnDeath);
					}
				}
			}

			// The flash starts on every damaging hit, the fatal one included; as a coroutine of
			// this component it stops when the object is destroyed.
			StartCoroutine(changeColorOnTakeDamage());
		}
	}

	/// <summary>
	/// Turns child sprites red, except those tagged DestroyThisBodyPartOnDeath, then waits
	/// timeObjectTurnsRedOnTakeDamage seconds and gives them defaultSpriteColor.
	/// </summary>
	IEnumerator changeColorOnTakeDamage() {
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			if(!sr.gameObject.CompareTag("DestroyThisBodyPartOnDeath")){
				if(dontMakeExplodedPartsRed == false){
					sr.color = Color.red;
				}else{
					sr.color = Color.red;
				}
			}
		}
		
		yield return new WaitForSeconds(timeObjectTurnsRedOnTakeDamage);

		// Children are fetched again after the wait, so this pass covers the sprites present at
		// that moment.
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			if(!sr.gameObject.CompareTag("DestroyThisBodyPartOnDeath")){
				sr.color = defaultSpriteColor;
			}
		}
	}

	/// <summary>
	/// The setter clamps to zero or more and calls Die each time zero is stored.
	/// </summary>
	protected int HP {
		get {
			return _hp;
		}
		set {
			
			_hp = Mathf.Max (0, value);
			
			if (_hp == 0) {
				Die ();
			}
		}
	}

	
	/// <summary>
	/// Public, so other scripts can call it without HP reaching zero; it always ends by destroying
	/// this object.
	/// </summary>
	public void Die() {

		if (isDeathPrefabPooled) {
			PoolManager.Pools ["Projectiles"].Spawn (deathPrefab, transform.position - Vector3.forward, Quaternion.identity);
		} else {
			GameObject instance = Instantiate (deathPrefab, transform.position - Vector3.forward, Quaternion.identity);
			Destroy (instance.gameObject, timeTillDestroyDeathPrefab);
		}

		if (dropItemOnDeath == true || dropRandomItemOnDeath == true) {
		
			if (dropRandomItemOnDeath == true) {
				// Integer Random.Range excludes its upper bound, so the roll is 1 to 100.
				int dropItemYesOrNo = UnityEngine.Random.Range (1, 101);
				if (chanceToDropRandomItemOnDeath >= dropItemYesOrNo) {
					if (isRandomDropItemsDeathPrefabPooled) {
						// Each prefab in the list has equal odds, since the integer range 0 to
						// Length excludes Length.
						PoolManager.Pools["Projectiles"].Spawn (dropRandomItemsOnDeathPrefab [UnityEngine.Random.Range (0, dropRandomItemsOnDeathPrefab.Length)], transform.position - Vector3.forward, Quaternion.identity);
					} else {
						Instantiate (dropRandomItemsOnDeathPrefab [UnityEngine.Random.Range (0, dropRandomItemsOnDeathPrefab.Length)], transform.position - Vector3.forward, Quaternion.identity);
					}
					
					secondsSinceLastItemDrop = 0f;//here to restart drop
				}
			} else if (dropItemOnDeath == true) {
				int dropItemYesOrNo = UnityEngine.Random.Range (1, 101);
				if (chanceToDropItemOnDeath >= dropItemYesOrNo) {
					
					if (isDropItemDeathPrefabPooled) {
						PoolManager.Pools["Projectiles"].Spawn (dropItemOnDeathPrefab, transform.position - Vector3.forward, Quaternion.identity);
					} else {
						Instantiate (dropItemOnDeathPrefab, transform.position - Vector3.forward, Quaternion.identity);
					}
	
					secondsSinceLastItemDrop = 0f;//here to restart drop
				}
			}
		}

		if(leaveDeadBodyBehind == true){

			// Sprites with a Shadow component or the DestroyThisBodyPartOnDeath tag stay attached
			// and vanish with this object; every other child sprite becomes loose debris.
			foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
				if(sr.GetComponent<Shadow>()){
				}else if(sr.gameObject.CompareTag("DestroyThisBodyPartOnDeath")){
				}else{
					// Unparenting before the Destroy below lets the part outlive its owner.
					sr.transform.parent = null;
					SphereCollider sc = (SphereCollider)sr.gameObject.AddComponent(typeof(SphereCollider));
					sc.radius = radiusOfTheDeadBodyPartsCollider;
					Rigidbody rb = (Rigidbody)sr.gameObject.AddComponent(typeof(Rigidbody));
					// Needs a layer named Brass in the project's layer settings.
					rb.gameObject.layer = LayerMask.NameToLayer ("Brass");
					rb.angularDrag = 1;
					rb.drag = dragOnBodyParts;
					rb.constraints = RigidbodyConstraints.FreezeRotation;
					// The force is a random push of length 10 plus ten times the last hit
					// velocity; a hit at (2, 0, 0) adds (20, 0, 0), so parts mostly fly along the
					// hit.
					rb.AddForce(UnityEngine.Random.onUnitSphere * -10f + lastDamageVelocity * 10f);
					if(dontMakeExplodedPartsRed == false){
						sr.color = Color.red;
					}else {
						sr.color = Color.white;
					}

					if(bodyPartsDisappearAfterSomeTime == true){
						sr.gameObject.AddComponent<DestroyBodyPartsAfterSomeRandomTimeOut>();
					}

				}
			}
		}

		// Destroy takes effect at the end of the frame, so the XP award and XP number in
		// TakeDamage still run after the HP setter calls Die.
		Destroy (gameObject);

	}
	
	/// <summary>
	/// True when the ray to the current player hits nothing, hits an object with a Player
	/// component, or seeThroughObjects is set; any other first hit blocks sight.
	/// </summary>
	protected bool canSeePlayer {
		get {

			Vector3 toTarget = Player.Current.transform.position - transform.position;
			RaycastHit hit;

			// The ray length is the exact distance to the player, so objects beyond the player are
			// ignored.
			if (Physics.Raycast (transform.position, toTarget, out hit, toTarget.magnitude)) {
				if (hit.collider.gameObject.GetComponent<Player>() || seeThroughObjects == true) {
					return true;
				} else {
					return false;
				}
			} else {
				return true;
			}
		}
	}
	
	void Start () {
		
		HP = startingHP;



		animator = GetComponent<Animator> ();
		
	}



	void Update () {

		
		// Zeroed every frame so collisions never leave the body spinning; this needs a Rigidbody
		// on the object.
		GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;




		// Feeds the touch-damage throttle in the collision handlers.
		secondsSinceLastDamage += Time.deltaTime;


		if (dropItemAfterSomeTime == true && keepRepeatingTheItemDrop == true) {
			// With secondsItemInSeconds at 5, the drop comes on the first frame after more than 5
			// seconds have built up; the time of that frame is not added.
			if(secondsSinceLastItemDrop > secondsItemInSeconds){
				

				if (isDropItemPrefabPooled) {
					PoolManager.Pools["Projectiles"].Spawn (dropItemAfterSomeTimePrefab, transform.position - Vector3.forward, Quaternion.identity);
				} else {
					Instantiate (dropItemAfterSomeTimePrefab, transform.position - Vector3.forward, Quaternion.identity);
				}
			
				secondsSinceLastItemDrop = 0f;//here to restart drop

				if(repeatDropingItem == false){
					keepRepeatingTheItemDrop = false;
				}
			}else{
				secondsSinceLastItemDrop = secondsSinceLastItemDrop + Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Hurts a touching object tagged Player, Sidekick or ArmorShard once the interval has passed;
	/// the timer resets after any such collision, even with an untagged object, so that contact
	/// also delays the next touch hit.
	/// </summary>
	void OnCollisionEnter(Collision collisionInfo) 
	{
		if (secondsSinceLastDamage > damageInterval) {
			if (collisionInfo.gameObject.CompareTag("Player") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Player!!!");
				collisionInfo.gameObject.GetComponent<Player>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}
			else if (collisionInfo.gameObject.CompareTag("Sidekick") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Sidekick!!!");
				collisionInfo.gameObject.GetComponent<Sidekick>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}
			else if (collisionInfo.gameObject.CompareTag("ArmorShard") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Sidekick!!!");
				collisionInfo.gameObject.GetComponent<ArmorShardDamager>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}


			secondsSinceLastDamage = 0f;
		}
	}
	
	/// <summary>
	/// Same check as OnCollisionEnter, repeated every physics step while contact lasts, so a
	/// sustained touch hurts again each time the interval elapses.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo) 
	{
		if (secondsSinceLastDamage > damageInterval) {
			if (collisionInfo.gameObject.CompareTag("Player") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Player!!!");
				collisionInfo.gameObject.GetComponent<Player>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}
			else if (collisionInfo.gameObject.CompareTag("Sidekick") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Sidekick!!!");
				collisionInfo.gameObject.GetComponent<Sidekick>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}
			else if (collisionInfo.gameObject.CompareTag("ArmorShard") && damageInflictedOnTouch > 0){
				Debug.Log("Damage Enemy Touched Sidekick!!!");
				collisionInfo.gameObject.GetComponent<ArmorShardDamager>().TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflictedOnTouch, "Nobody", 0);
			}
			
			
			secondsSinceLastDamage = 0f;
		}
	}

	void OnCollisionExit(Collision collisionInfo) 
	{
		
	}
}
