/*
 * Drives an enemy soldier. It idles until the player comes within lookingArea or any shot sets the
 * shared fireLaunchedFlag. It then turns to face the player and runs a fire, then
 * crouch-and-reload, cycle; Normal level also chases through a NavMeshAgent. Damage arrives
 * through OnDamage and the grenade, melee and collision hooks, which spawn a blood effect and
 * subtract health by weapon type. Once health drops below zero, deathFlag stops Update and OnDeath
 * plays the death and removes the object. Pause state, mission number, weapon type and damage
 * values are read from GlobalInfo.MainGameInfo.
 */
using UnityEngine;
using System.Collections;

public class AIBehaviour : MonoBehaviour 
{
	private Animator animator;
	private CapsuleCollider characterCollider;
	public float health = 100f;
	
	public bool findEnemy;
	private Vector3 currentTarget;
	private int currentIndex;
	/// <summary>
	/// Seconds into the current fire/crouch cycle. Start sets it to -0.2, so the first volley lasts
	/// 0.2 s longer than later ones.
	/// </summary>
	private float shotDelay;
	/// <summary>
	/// Time since the last shot; a shot fires once it exceeds shotPeriod.
	/// </summary>
	private float rifleDelay;
	
	private bool grenadeAttackedFlag;
    private bool bloodAction;
	private bool isReloaded;
	private bool headShotFlag;
	private bool deathFlag;
	private NavMeshAgent navAgent;
	public GlobalInfo.AILevel aiLevel;
	public Vector3 hiddenPos;
	/// <summary>
	/// Distance from the player, in world units, below which this enemy notices the player and
	/// alerts everyone through fireLaunchedFlag.
	/// </summary>
	public float lookingArea;
	/// <summary>
	/// Each hit on the player deals a fifth of this, so the default 0.5 sends 0.1 to the player's
	/// OnDamage.
	/// </summary>
	public float attackValue = 0.5f;
	public float shotPeriod = 0.5f;
	/// <summary>
	/// Half-width of the random aim offset on each axis; larger values scatter shots further from
	/// the target point.
	/// </summary>
	public float intellVal = 0.3f;
	/// <summary>
	/// Seconds of firing before the enemy crouches and reloads; the crouch phase then lasts a
	/// further 3 s.
	/// </summary>
	public float hiddenTime;

    public Transform mainPlayer;
	public Transform machineGun;
	public Transform machineGunPos;
	public GameObject muzzleFlash;
	public GameObject bulletLine;
    public GameObject bloodParticle;
	public GameObject machineGunnerAK;
	public Transform[] waypoints;
	public AudioClip shotClip;
	private Vector3 tpCalcVector = Vector3.zero;
	private Vector3 hittedLocalPos = Vector3.zero;
	private float dist;
	private AudioSource audioSource;
	private RaycastHit hitInfo;
	private int layerMask;
	private int randAnimNumber;
	private Vector3 randPos;
	
	void Awake()
	{
		layerMask = 8;
		layerMask = ~layerMask;
		
		// Only Normal-level enemies move, so other levels keep navAgent null, which is why Update
		// checks it before calling Stop.
		if(aiLevel == GlobalInfo.AILevel.Normal)
		navAgent = this.GetComponent<NavMeshAgent>();
	}
	
	IEnumerator Start () 
	{
		animator = this.GetComponent<Animator>();
        characterCollider = this.GetComponent<CapsuleCollider>();
		shotDelay = -0.2f;
		// The AudioSource is fetched only after the first frame ends, so audioSource is null
		// during that frame and the volume writes in Update check for it.
		yield return new WaitForEndOfFrame ();
		audioSource = this.GetComponent<AudioSource>();
		audioSource.volume = 0.25f;
	}
	
	void Update () 
	{
		#region Main Game Actions
		// While paused or dead the enemy stands still, stops its agent and mutes its gun; volume
		// is restored as soon as play resumes.
		if(GlobalInfo.MainGameInfo.pauseFlag || deathFlag)
			{ 				
				animator.SetFloat("Speed", 0f);
				if(navAgent != null)
					navAgent.Stop ();
				
				if(audioSource != null)
					audioSource.volume = 0f;
			}
		else
			{
			if(audioSource != null)
					audioSource.volume = 0.25f;
					
				// Once any shot or alert has set the shared flag, every unaware enemy switches to
				// attack mode on its next frame.
				if(GlobalInfo.MainGameInfo.fireLaunchedFlag && !findEnemy)
				{
					findEnemy = true;
					animator.SetBool("IsAware",true);
				}
				
			if(!findEnemy)
					{
						dist = Vector3.Distance(mainPlayer.position, this.transform.position);
						// Spotting the player also raises the shared flag, so one enemy noticing
						// wakes all the others.
						if(dist < lookingArea)
						{
							GlobalInfo.MainGameInfo.fireLaunchedFlag = true;
							findEnemy = true;
							animator.SetBool("IsAware",true);
						}
					}
		else
				{
						// Flattening the target to this enemy's height keeps the body upright; a
						// Slerp factor of 1 snaps straight to the player each frame.
						tpCalcVector = new Vector3(mainPlayer.position.x, this.transform.position.y, mainPlayer.position.z);
						this.transform.rotation =  Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(tpCalcVector - this.transform.position), 1.0f);
						
						switch(aiLevel)
						{
							case GlobalInfo.AILevel.Easy:
							shotDelay += Time.deltaTime;
								
							// Cycle for hiddenTime = 5: fires from 0 to 5 s, crouches at 5, starts
							// the reload animation at 6, stands at 7.5 and restarts at 8, when
							// shotDelay returns to 0. isReloaded keeps the reload from triggering
							// every frame between 6 and 8.
							if(shotDelay >= hiddenTime)
							{	
								muzzleFlash.SetActive(false);
				        		animator.SetBool("Crouch",true);
				        if(shotDelay >= hiddenTime + 1f && !isReloaded)
				        {
					        isReloaded = true;
					        animator.SetBool("IsCrouchReload",true);
					        StartCoroutine(ClearReloadFlag());
				        }
				        if(shotDelay >= hiddenTime + 2.5f)
				        {
					        animator.SetBool("Crouch",false);
				        }
				        if(shotDelay >= hiddenTime + 3f)
				        {
					        isReloaded = false;
					        shotDelay = 0f;
				        }
							}
							else
							{
								Vector3 playerCalcVector = new Vector3(mainPlayer.position.x, machineGun.position.y, mainPlayer.position.z);
								// Vertical aim is the angle between the level direction to the
								// player and the direction to a point 1.5 units above the player's
								// feet.
								float aimAngle = Vector3.Angle((playerCalcVector - machineGun.position).normalized, (mainPlayer.position + (mainPlayer.up * 1.5f) - machineGun.position).normalized);
			
								float platformAngle = Vector3.Angle(Vector3.up, (playerCalcVector - machineGun.position).normalized);
								float playerAngle = Vector3.Angle(Vector3.up, (mainPlayer.position - machineGun.position).normalized);
			
								// The level direction is 90 degrees from up, so this holds when
								// the player's feet lie below the gun, making aimAngle negative to
								// aim downward.
								if(platformAngle < playerAngle)
									aimAngle = -aimAngle;
			
								// Within 3 units horizontally the aim is held level instead of
								// using the computed angle.
								if(Vector3.Distance(playerCalcVector, machineGunPos.position) > 3f)
									animator.SetFloat("VerAimAngle", aimAngle);
								else
									animator.SetFloat("VerAimAngle", 0f);
								
								rifleDelay += Time.deltaTime;
								
								if(rifleDelay > shotPeriod)
								{
									if(!muzzleFlash.activeSelf)
										muzzleFlash.SetActive(true);

                                    // Each component is drawn from [-intellVal, intellVal]; with
                                    // 0.3 the shot aims up to 0.3 units off, per axis, from a
                                    // point 2 units above the player's feet.
                                    randPos = new Vector3 (Random.Range(-intellVal, intellVal), Random.Range(-intellVal, intellVal), Random.Range(-intellVal, intellVal));
                                    if(Physics.Raycast(machineGunPos.position, ((mainPlayer.position + (mainPlayer.up * 2f) + randPos) - machineGunPos.position).normalized, out hitInfo, Mathf.Infinity))
                                    {
                                        // Only a ray whose first hit is the player counts, so
                                        // anything in between absorbs the shot.
                                        if(hitInfo.collider.CompareTag("MainPlayer"))
                                        {
                                            mainPlayer.SendMessage("OnDamage", attackValue * 0.2f, SendMessageOptions.DontRequireReceiver);
                            }
								}
								
								audioSource.PlayOneShot(shotClip);
								rifleDelay = 0f;
							}
							}
							break;
							case GlobalInfo.AILevel.Normal:
                            // Beyond 30 units the enemy runs toward the player; within it, it
                            // halts and fights from there. Resume undoes any earlier Stop from the
                            // near branch or from pausing.
                            if (Vector3.Distance(mainPlayer.position, this.transform.position) > 30f)
							{
                                animator.SetFloat("Speed", 40f);
                                navAgent.Resume();
                                navAgent.SetDestination(mainPlayer.position);
							}
							else
							{
                                animator.SetFloat("Speed", 0f);
								if(navAgent != null)
									navAgent.Stop ();
							}
							
		 					// From here on, Normal repeats the Easy fire and crouch cycle while
		 					// moving.
		 					shotDelay += Time.deltaTime;
							
							if(shotDelay >= hiddenTime)
							{	
								muzzleFlash.SetActive(false);
				        		animator.SetBool("Crouch",true);
				        if(shotDelay >= hiddenTime + 1f && !isReloaded)
				        {
					        isReloaded = true;
					        animator.SetBool("IsCrouchReload",true);
					        StartCoroutine(ClearReloadFlag());
				        }
				        if(shotDelay >= hiddenTime + 2.5f)
				        {
					        animator.SetBool("Crouch",false);
				        }
				        if(shotDelay >= hiddenTime + 3f)
				        {
					        isReloaded = false;
					        shotDelay = 0f;
				        }
							}
							else
							{
								
								Vector3 playerCalcVector = new Vector3(mainPlayer.position.x, machineGun.position.y, mainPlayer.position.z);
								float aimAngle = Vector3.Angle((playerCalcVector - machineGun.position).normalized, (mainPlayer.position + (mainPlayer.up * 1.5f) - machineGun.position).normalized);
			
								float platformAngle = Vector3.Angle(Vector3.up, (playerCalcVector - machineGun.position).normalized);
								float playerAngle = Vector3.Angle(Vector3.up, (mainPlayer.position - machineGun.position).normalized);
			
								if(platformAngle < playerAngle)
									aimAngle = -aimAngle;
			
								if(Vector3.Distance(playerCalcVector, machineGunPos.position) > 3f)
									animator.SetFloat("VerAimAngle", aimAngle);
								else
									animator.SetFloat("VerAimAngle", 0f);
								
								rifleDelay += Time.deltaTime;
								
								if(rifleDelay > shotPeriod)
								{
									if(!muzzleFlash.activeSelf)
										muzzleFlash.SetActive(true);
									
									randPos = new Vector3 (Random.Range(-intellVal, intellVal), Random.Range(-intellVal, intellVal), Random.Range(-intellVal, intellVal));
                                    if(Physics.Raycast(machineGunPos.position, ((mainPlayer.position + (mainPlayer.up * 2f) + randPos) - machineGunPos.position).normalized, out hitInfo, Mathf.Infinity))
                                    {
                                        if(hitInfo.collider.CompareTag("MainPlayer"))
                                        {
                                            mainPlayer.SendMessage("OnDamage", attackValue * 0.2f, SendMessageOptions.DontRequireReceiver);
                                        }
									}
									
									audioSource.PlayOneShot(shotClip);
									rifleDelay = 0f;
								}
							}
							break;
							case GlobalInfo.AILevel.Hard:
							// Hard-level enemies only turn to face the player once aware; they
							// neither move nor shoot.
							break;
						}
				}
			}
		#endregion
	}
	
	/// <summary>
	/// Clears the crouch-reload animation 0.5 s after it starts, so it plays once per cycle.
	/// </summary>
	IEnumerator ClearReloadFlag()
	{
		yield return new WaitForSeconds (0.5f);
		animator.SetBool("IsCrouchReload",false);
	}

	#region Death Functions
	/// <summary>
	/// Grenade hits pass the enemy's own pivot, whose local height is 0, so they never count as
	/// head shots: damage is the current weapon's body damage plus grenade damage.
	/// </summary>
	public void OnGrenadeAttacked()
	{
		grenadeAttackedFlag = true;
		OnDamage(this.transform.position);
	}

	/// <summary>
	/// Melee uses the same path, so it also adds grenade damage.
	/// </summary>
	public void OnMeleeAttacked()
	{
		grenadeAttackedFlag = true;
		OnDamage(this.transform.position);
	}

	void OnCollisionEnter(Collision col)
	{
		// In mission 7, simply touching the player counts as a grenade-level hit.
		if(col.contacts[0].otherCollider.CompareTag("MainPlayer") && GlobalInfo.MainGameInfo.currentMission == 7)
		{
			grenadeAttackedFlag = true;
			OnDamage(this.transform.position);
		}
	}

	/// <summary>
	/// The amount passed in is not used; any call takes the grenade path with the enemy's own
	/// position.
	/// </summary>
	public void OnDamage(float val)
	{
		grenadeAttackedFlag = true;
		OnDamage(this.transform.position);
	}
	
	public void OnDamage(Vector3 pt)
   	{
		// An enemy already below zero health ignores further hits, so OnDeath starts only once.
		if(health < 0)
			return;
		
        // Only one blood effect runs at a time.
        hittedLocalPos = this.transform.InverseTransformPoint(pt);
        if(!bloodAction)
		{
			bloodAction = true;

            bloodParticle.SetActive(true);
            bloodParticle.transform.position = pt;
            StartCoroutine(CreateBlood());
		}
		
		// A local height above 2.5 marks a head shot. Example with ak_Health_Damage of 20 and full
		// health: an Ak47 head shot leaves 40 and a body shot 80; an Aoc head shot leaves 50 and a
		// body shot 76.
		switch(GlobalInfo.MainGameInfo.currentWeaponType)
		{
			case GlobalInfo.WeaponType.M4:

                if(hittedLocalPos.y > 2.5f)
                {
                    health -= GlobalInfo.MainGameInfo.m4_Health_Damage * 3f;
                    headShotFlag = true;
                }
                else
                {
                    health -= GlobalInfo.MainGameInfo.m4_Health_Damage;
                    headShotFlag = false;
                }
			break;
			
			// This weapon has no head-shot bonus.
			case GlobalInfo.WeaponType.White_Eage:
				health -= GlobalInfo.MainGameInfo.white_Health_Damage ;
			break;
			
			case GlobalInfo.WeaponType.Ak47:
                if(hittedLocalPos.y > 2.5f)
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage * 3f;
                    headShotFlag = true;
                }
                else
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage;
                    headShotFlag = false;
                }
								
			break;
			
			case GlobalInfo.WeaponType.Aoc:
				if(hittedLocalPos.y > 2.5f)
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage * 2.5f;
                    headShotFlag = true;
                }
                else
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage * 1.2f;
                    headShotFlag = false;
                }
			break;

			case GlobalInfo.WeaponType.Gattling:
				if(hittedLocalPos.y > 2.5f)
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage * 3f;
                    headShotFlag = true;
                }
                else
                {
                    health -= GlobalInfo.MainGameInfo.ak_Health_Damage;
                    headShotFlag = false;
                }
			break;
			}
		
		// Set by the grenade, melee, collision and float hooks, this adds grenade damage on top of
		// the weapon damage. It is cleared so later direct hits do not repeat it.
		if(grenadeAttackedFlag)
			{
				health -= GlobalInfo.MainGameInfo.grenade_Health_Damage;
			grenadeAttackedFlag = false;
			}
		
		// Death needs health strictly below zero, so exactly 0 leaves the enemy alive. deathFlag
		// freezes Update at once.
		if(health < 0f)
		{
			deathFlag = true;
			
			if(headShotFlag && !grenadeAttackedFlag)
			{
				muzzleFlash.SetActive(false);
				StartCoroutine(OnDeath());
			}
			else
			{
				StartCoroutine(OnDeath());
			muzzleFlash.SetActive(false);
		}
	}
	}
	
    /// <summary>
    /// Plays one of two hit reactions at random, since the integer Range excludes 2, and holds it
    /// for 0.5 s. It then hides the blood particle and lets the next hit spawn one.
    /// </summary>
    IEnumerator CreateBlood()
	{
            randAnimNumber = Random.Range(0, 2);
            if(randAnimNumber == 0)
                animator.SetBool("IsHit", true);
            else
                animator.SetBool("IsHit1", true);
						
            yield return new WaitForSeconds(0.5f);
            if(randAnimNumber == 0)
                animator.SetBool("IsHit", false);
            else
                animator.SetBool("IsHit1", false);

			bloodParticle.SetActive(false);
		bloodAction = false;
	}
	
	/// <summary>
	/// A crouching enemy gets 1 s to stand before falling, otherwise 0.1 s. The kill is counted 1 s
	/// after IsDead is set and the object is removed 3 s later, so a body stays for about 4 to 5 s.
	/// </summary>
	IEnumerator OnDeath()
	{
		if(animator.GetBool("Crouch"))
		{
			animator.SetBool("Crouch",false);
			yield return new WaitForSeconds(1f);
		}
		else
			yield return new WaitForSeconds(0.1f);
		
		if(Random.Range(0,2) == 0)
			animator.SetBool("IsDead",true);
		else
		{
			animator.SetBool("IsDead",true);
		}
		
		yield return new WaitForSeconds(1f);

		GlobalInfo.MainGameInfo.killedNumber++;
		Destroy(this.gameObject, 3f);
	}
	#endregion
}
