/*
 * Runs one mission: it places the character and camera for GlobalInfo.MainGameInfo.currentMission,
 * plays a timed briefing that a tap can skip, then each frame turns touch input into movement and
 * look speeds, fires along a ray from the screen center, and keeps ammo, score, health and time on
 * screen. Nearly all game state lives in the shared GlobalInfo.MainGameInfo object, and its
 * pauseFlag both makes Update return early and blocks most input handlers. The character is driven
 * through SendMessage calls such as OnCharacterShotPressed and OnCharacterReload, and enemies
 * through OnDamage and OnMeleeAttacked. Start sets the loadout and the raycast layer mask and
 * starts MissionBriefing, and either that coroutine or OnSkip unpauses play. Win and loss are
 * checked once a second, and the panels they open save progress to PlayerPrefs before loading
 * another scene.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// Centre of the melee overlap sphere, recomputed on each OnMeleeAttacking call from the
	/// character's position and facing.
	/// </summary>
	private Vector3 meleePos = Vector3.zero;
	/// <summary>
	/// True from a White_Eage shot until WhiteEagleDelay clears it one second later; while it is
	/// set, OnShotReleased spends no pistol rounds.
	/// </summary>
	private bool whiteEagleActionFlag = false;
	
	private bool finalMission = false;
	
	/// <summary>
	/// Scales the touch look axes in Update before they are clamped to [-1, 1].
	/// </summary>
	public float touchInterpolation = 3.0f;

	public TouchController myTouchController;

	public Transform mainCharacter;

	/// <summary>
	/// Time accumulated toward readyToShot; it is compared against shot_Range, which also sets the
	/// automatic fire interval.
	/// </summary>
	private float shotTimeCount = 0.0f;
	public float shot_Range = 0.3f;

	public GameObject typewriterEffect;
	public GameObject eagleBulletTrail;
	public GameObject bulletTrail;
	public GameObject bulletParticle;
	public GameObject aocBulletTrail;
	public GameObject aocBulletParticle;
	public GameObject heliBulletTrail;
	public GameObject heliBulletParticle;
	public GameObject concreteImpactParticle;
	public GameObject metalImpactParticle;
	public GameObject woodImpactParticle;
	public GameObject railwaystationImpactParticle;
	public GameObject cameraHandler;
	/// <summary>
	/// One object per mission, indexed by currentMission; CheckLevelObjectives treats a mission as
	/// complete once that object has no child transforms left.
	/// </summary>
	public GameObject[] levelMembers;
	public GameObject[] levelEnvironment;
	public GameObject grenadeOffset;
	public GameObject miniMap;
	public GameObject aimSprite;
	public GameObject objectiveCompleteLabel;
	public GameObject mainUIPanel;
	public GameObject pausePanel;
	public GameObject clearPanel;
	public GameObject failPanel;
	public GameObject backgroundPanel;
	public GameObject comingSoonPanel;
	public GameObject bottomRightPanel;
	public GameObject grenadeButton;

	public UILabel missionNumber;
	public UILabel bulletAmmo_Label;
	public UILabel grenadeAmmo_Label;
	public UILabel time_Label;
	public UILabel level_Fails_no_Health;
	public UILabel level_Fails_no_Time;

	public UISlider healthBar;

	public GameObject switchWeaponButton;

	public GameObject blackPanel;

	public GameObject buttonSoundObject;

	public GameObject finalMissionBriefingObject;
	public GameObject finalActionCamera;

	private float shotDelay_Time = 0.0f;

	private float checkLevelTime = 0.0f;

	/// <summary>
	/// Spawn points for the character, indexed by currentMission, so the array needs an entry for
	/// every mission that can be loaded.
	/// </summary>
	public Transform[] initPos;

	public GameObject actionCamera;

	/// <summary>
	/// Per-mission briefing camera and UI objects, indexed by currentMission; MissionBriefing turns
	/// them on and either MissionBriefing or OnSkip turns them off.
	/// </summary>
	public GameObject[] missionBriefingsCam;
	public GameObject[] missionBriefingsUI;

	public AudioClip human_m16_singleShot;

	public AudioClip helicopterSound;

	public AudioClip human_greande_Attacking;

	public AudioClip human_running_Sound;

	public AudioClip human_meleeAttacking;

	public AudioClip human_reloading;

	public AudioClip levelSuccess;
	public AudioClip levelFailure;

	/// <summary>
	/// Camera rig start poses, indexed by currentMission, the same way as initPos.
	/// </summary>
	public Transform[] cameraInitPos;

	public Transform mainCameraHandler;

	private float uiDisplayValue;
	private float uiTimeValue;

	/// <summary>
	/// Set only when CheckLevelObjectives finishes a mission; OnReplayButtonPressed reads it to
	/// undo the mission increment made by LevelCleared.
	/// </summary>
	private bool missionSuccess;

	public UILabel scoreLabel;

	public UISprite mapSprite;

	/// <summary>
	/// Set by OnSkip so that MissionBriefing, when its 10.5 second wait ends, exits instead of
	/// running the setup a second time.
	/// </summary>
	private bool skipFlag = false;

	private Ray tpCenterScreenRay;
	/// <summary>
	/// Makes the level-complete sequence in CheckLevelObjectives run once, and makes
	/// CheckLevelFailure stop after a win.
	/// </summary>
	private bool levelFinished;
	/// <summary>
	/// Built in Start as every layer except layer 10; it is used for the aiming raycast.
	/// </summary>
	private int layerMask;
	/// <summary>
	/// Last aiming hit from Update; the automatic fire code in Update and the pistol shot in
	/// OnShotReleased both read it, together with raycastFlag.
	/// </summary>
	private RaycastHit hitInfo;
	private bool raycastFlag;
	private Vector2 temp;
	private Collider[] findColliders;

	#region UnityFunctions

	/// <summary>
	/// Resets the kill count, which makes the score in Update start at 0, and moves the character
	/// and camera rig to the start poses for the current mission before any Start runs.
	/// </summary>
	void Awake()
	{
		miniMap.SetActive(true);
		GlobalInfo.MainGameInfo.killedNumber = 0;
		
		mainCharacter.transform.position = initPos[GlobalInfo.MainGameInfo.currentMission].position;
		mainCharacter.transform.rotation = initPos[GlobalInfo.MainGameInfo.currentMission].rotation;

		mainCameraHandler.transform.position = cameraInitPos[GlobalInfo.MainGameInfo.currentMission].position;
		mainCameraHandler.transform.rotation = cameraInitPos[GlobalInfo.MainGameInfo.currentMission].rotation;
	}
	
	IEnumerator Start () 
	{
		// GameObject.Find runs only after this short wait, so the ButtonSound object must exist by
		// then; it is then parented to the main camera.
		yield return new WaitForSeconds(0.05f);

		buttonSoundObject = GameObject.Find("ButtonSound");
		buttonSoundObject.transform.parent = Camera.main.transform;
	
		finalMission = false;

		GlobalInfo.MainGameInfo.isInTrigger = false;

		mainUIPanel.SetActive(false);
		
		// The game stays paused for the whole briefing; Update only watches for a skip tap until
		// MissionBriefing or OnSkip clears this flag.
		GlobalInfo.MainGameInfo.pauseFlag = true;

		myTouchController.gameObject.SetActive(false);

		actionCamera.SetActive(true);

		briefingFinishFlag = false;

		// The running, shot, reload and result sounds in this class all play through this camera
		// AudioSource.
		if(Camera.main.GetComponent<AudioSource>() != null)
		{
			mainAudioSource = Camera.main.GetComponent<AudioSource>();
		}

		if(GlobalInfo.MainGameInfo.soundFlag == true)
		{
			AudioListener.volume = 1.0f;
		}

		else
		{
			AudioListener.volume = 0.0f;
		}
		
		// Per-mission loadout: every mission starts with a 30-round M4 and a 9999 second timer,
		// and mission index 2 gets 3 grenades instead of 2. Any other index leaves the previous
		// values in place.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 2;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		case 1:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 2;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		case 2:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 3;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		case 3:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 2;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		case 4:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 2;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		case 5:
			{
				GlobalInfo.MainGameInfo.currentBulletCount = 30;
				GlobalInfo.MainGameInfo.currentGrenadeCount = 2;
				GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
				
				GlobalInfo.MainGameInfo.gameTime = 9999.0f;
				break;
			}
		default:
			{
				break;
			}
		}

		StartCoroutine(MissionBriefing());

		// 1 << 10 is the bit for layer 10, and inverting it gives a mask that matches every other
		// layer, so the aiming ray passes through colliders on layer 10.
		layerMask = 1 << 10;
		layerMask = ~layerMask;
	}
	
	/// <summary>
	/// Shows the briefing camera, briefing UI and typewriter text for 10.5 seconds, then enables
	/// control. OnSkip does the same setup at once, so changes to one of these two paths must be
	/// made in the other as well.
	/// </summary>
	IEnumerator MissionBriefing()
	{
		missionBriefingsUI[GlobalInfo.MainGameInfo.currentMission].SetActive(true);

		missionBriefingsCam[GlobalInfo.MainGameInfo.currentMission].SetActive(true);

		typewriterEffect.SetActive(true);
		
		yield return new WaitForSeconds(10.5f);

		// OnSkip has already done the setup and unpaused the game, so returning here keeps the
		// setup from running twice.
		if(skipFlag == true)
		{
			yield break;
		}

		typewriterEffect.SetActive(false);

		missionBriefingsUI[GlobalInfo.MainGameInfo.currentMission].SetActive(false);

		missionBriefingsCam[GlobalInfo.MainGameInfo.currentMission].SetActive(false);

		// Missions 0 to 5 enable the character controller and camera rig components, show the
		// character and activate that mission's enemies; any other index enables none of them.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);
			

				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
			}
		case 1:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);

				
				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
			}
		case 2:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);
			

				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
				
			}
		case 3:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);

				
				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
			}
		case 4:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);
				
				
				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
			}
		case 5:
			{
				mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
				cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
				mainCharacter.gameObject.SetActive(true);
				
				
				levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
				break;
			}
		default:
			{
				break;
			}
		}

		mapSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

		actionCamera.SetActive(false);
		

		mainUIPanel.SetActive(true);

		myTouchController.gameObject.SetActive(true);

		GlobalInfo.MainGameInfo.pauseFlag = false;

		briefingFinishFlag = true;

		mapSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

		missionNumber.gameObject.SetActive(true);
		// The label is 1-based: mission index 0 shows "Mission 1".
		missionNumber.text = "Mission " + (GlobalInfo.MainGameInfo.currentMission+1);
	}
	
	/// <summary>
	/// Stays false until the briefing ends or is skipped; together with pauseFlag it tells the
	/// briefing state in Update apart from a normal pause.
	/// </summary>
	bool briefingFinishFlag = false;

	AudioSource mainAudioSource;
	
	void Update()
	{
		#region Skipping Briefing

		// During the briefing a mouse or touch press anywhere skips it, and the main audio source
		// is muted every frame so the running sound cannot play.
		if(GlobalInfo.MainGameInfo.pauseFlag == true && briefingFinishFlag == false)
		{
			if(Input.GetMouseButtonDown(0) == true)
			{
				OnSkip();
			}

			mainAudioSource.volume = 0.0f;

			return;
		}
		#endregion

		// Escape toggles between pause and resume, and is ignored once the level is won or lost,
		// which keeps the result panel in place.
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			if(GlobalInfo.MainGameInfo.levelComplete == true || GlobalInfo.MainGameInfo.levelFail == true)
			{
				return;
			}
			
			if(GlobalInfo.MainGameInfo.pauseFlag == true)
			{
				OnResumeButtonClicked();
			}
			
			else
			{
				OnPauseButtonClicked();
			}
		}

		// While paused, nothing below runs: no input, firing, timer countdown or win and loss
		// checks.
		if(GlobalInfo.MainGameInfo.pauseFlag == true)
		{
			return;
		}

		if(Input.GetKeyDown(KeyCode.B) == true)
		{
			miniMap.SetActive(true);
		}

		// readyToShot becomes true once the accumulated time passes shot_Range (0.3 s by default).
		shotTimeCount += Time.deltaTime;
		if(shotTimeCount > shot_Range)
		{
			GlobalInfo.MainGameInfo.readyToShot = true;
		}

		#region Score

		// Each kill is worth 20 points: 4 kills give a score of 80.
		GlobalInfo.MainGameInfo.score = GlobalInfo.MainGameInfo.killedNumber * 20;

		scoreLabel.text = GlobalInfo.MainGameInfo.score.ToString();
		#endregion

		// Look speeds scale with frame time and touchInterpolation: an axis of 10 at 0.02 s per
		// frame with 3.0 gives 0.6, and anything beyond ±1 is clamped below.
		GlobalInfo.MainGameInfo.scrHor_Speed = myTouchController.GetAxis("Mouse X") * Time.deltaTime * touchInterpolation;
		GlobalInfo.MainGameInfo.scrVer_Speed = myTouchController.GetAxis("Mouse Y") * Time.deltaTime * touchInterpolation;
		
		// Move speeds are half the joystick axis, so a full deflection of 1 gives 0.5.
		GlobalInfo.MainGameInfo.chVer_Speed = myTouchController.GetAxis("Vertical") * 0.5f;
		GlobalInfo.MainGameInfo.chHor_Speed = myTouchController.GetAxis("Horizontal") * 0.5f;
		
		GlobalInfo.MainGameInfo.scrHor_Speed = Mathf.Clamp(GlobalInfo.MainGameInfo.scrHor_Speed, -1, 1);
		GlobalInfo.MainGameInfo.scrVer_Speed = Mathf.Clamp(GlobalInfo.MainGameInfo.scrVer_Speed, -1, 1);
		GlobalInfo.MainGameInfo.chVer_Speed = Mathf.Clamp(GlobalInfo.MainGameInfo.chVer_Speed, -1, 1);
		GlobalInfo.MainGameInfo.chHor_Speed = Mathf.Clamp(GlobalInfo.MainGameInfo.chHor_Speed, -1, 1);
		
		// The running clip starts when the character moves and the source is idle, and the source
		// is paused when both move speeds are zero.
		if(GlobalInfo.MainGameInfo.chVer_Speed != 0.0f || GlobalInfo.MainGameInfo.chHor_Speed != 0.0f)
		{
			if(mainAudioSource.isPlaying == false)
			{
				mainAudioSource.volume = 1.0f;
				mainAudioSource.clip = human_running_Sound;
				mainAudioSource.Play();
			}
		}
		
		else if(GlobalInfo.MainGameInfo.chVer_Speed + GlobalInfo.MainGameInfo.chHor_Speed == 0.0f && mainAudioSource != null)
		{
			mainAudioSource.Pause();
		}

		// Both the press and the release of the fire button are handled; for White_Eage the shot
		// happens on release in OnShotReleased.
		if(myTouchController.GetButtonDown("FireButton") == true)
		{
			OnShotPressed();
		}
		
		if(myTouchController.GetButtonUp("FireButton") == true)
		{
			OnShotReleased();
		}
		
		#region Raycast

		// The aiming ray is skipped while sitting, so targetPos, raycastFlag and hitInfo keep
		// their last values.
		if(GlobalInfo.MainGameInfo.sitFlag == false)
		{
			tpCenterScreenRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
			
			// On a hit, targetPos is the hit point; on a miss it is a point 300 units along the
			// ray.
			if(Physics.Raycast(tpCenterScreenRay, out hitInfo, float.PositiveInfinity, layerMask))
			{
				GlobalInfo.MainGameInfo.targetPos = hitInfo.point;
				
				raycastFlag = true;
			}
			
			else
			{
				GlobalInfo.MainGameInfo.targetPos = tpCenterScreenRay.GetPoint(300.0f);
				
				raycastFlag = false;
			}
			
			// aimedPos is always 300 units along the center ray, whether or not anything was hit.
			GlobalInfo.MainGameInfo.aimedPos = tpCenterScreenRay.GetPoint(300.0f);

			#region Aimming Red Shift	
			
			// The crosshair turns red while the ray rests on a collider tagged AIPlayer and is
			// white otherwise.
			if(raycastFlag == true)
			{
				if(hitInfo.collider.CompareTag("AIPlayer") == true)
				{
					aimSprite.GetComponent<UISprite>().color = new Color(0.8f, 0.1f, 0.1f, 1.0f);
				}

				else
				{
					aimSprite.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}

			else
			{
				aimSprite.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}

			#endregion
		}
		#endregion
		
		#region Shot Animation Synchronousize

		// Automatic fire: while the trigger is held, one round is spent every shot_Range seconds.
		// With 0.3 that is about 3.3 rounds per second, so 30 rounds last about 9 seconds.
		// OnShotPressed clears shotPeriod again for White_Eage, so it does not pass through here.
		if(GlobalInfo.MainGameInfo.shotPeriod == true && GlobalInfo.MainGameInfo.reloading == false)
		{
			shotDelay_Time += Time.deltaTime;
			
			if(shotDelay_Time >= shot_Range)
			{
				shotDelay_Time = 0.0f;

				#region Shot Sound

				// Each tick spends one round for the rifle types and plays the single shot clip
				// for M4, Gattling and Aoc; Ak47 spends a round without a clip here.
				if(GlobalInfo.MainGameInfo.currentBulletCount > 0)
				{
					if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.Ak47 ||
					GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.M4 ||
					GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.Aoc ||
					GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.Gattling)
					{
						GlobalInfo.MainGameInfo.currentBulletCount--;

						mainAudioSource.volume = 1.0f;

						if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.M4)
						{
							mainAudioSource.PlayOneShot(human_m16_singleShot);
						}
												
						else if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.Gattling)
						{
							mainAudioSource.PlayOneShot(human_m16_singleShot);
						}
						
						else if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.Aoc)
						{
							mainAudioSource.PlayOneShot(human_m16_singleShot);
						}
					}
				}
				
				else
				{
					// On an empty magazine firing stops and the magazine is refilled at once to
					// the weapon's size (M4 30, White_Eage 7, Ak47 35, Aoc 30). Aoc also toggles
					// aim through OnAimPressed.
					OnShotReleased();
					
					GlobalInfo.MainGameInfo.shotPeriod = false;
					switch(GlobalInfo.MainGameInfo.currentWeaponType)
					{
					case GlobalInfo.WeaponType.M4:
					{
						GlobalInfo.MainGameInfo.currentBulletCount = 30;

						mainAudioSource.PlayOneShot(human_reloading);
						break;
					}
					case GlobalInfo.WeaponType.White_Eage:
					{
						GlobalInfo.MainGameInfo.currentBulletCount = 7;

						mainAudioSource.PlayOneShot(human_reloading);

						break;
					}
					case GlobalInfo.WeaponType.Ak47:
					{
						mainAudioSource.PlayOneShot(human_reloading);
						GlobalInfo.MainGameInfo.currentBulletCount = 35;
						break;
					}
					case GlobalInfo.WeaponType.Aoc:
					{
						OnAimPressed();

						mainAudioSource.PlayOneShot(human_reloading);
						GlobalInfo.MainGameInfo.currentBulletCount = 30;
						break;
					}
					default:
					{
						break;
					}
					}
					
					// reloading blocks firing, reloading again, grenades, melee and weapon
					// switching until it is cleared; in this class only OnResumeButtonClicked
					// clears it.
					GlobalInfo.MainGameInfo.reloading = true;
					mainCharacter.SendMessage("OnCharacterReload", SendMessageOptions.DontRequireReceiver);
				}
				#endregion	
		
				#region Hit Enemies
				
				// Because the empty-magazine path sets reloading, the tick that refills the
				// magazine never lands a hit.
				if(raycastFlag == true && GlobalInfo.MainGameInfo.reloading == false)
				{
					#region Impact FX
							
					// Impact effects spawn 0.3 units above the hit point, chosen by the hit
					// collider's tag; other tags get no effect.
					if(hitInfo.collider.CompareTag("Sand") == true)
					{
						Instantiate(concreteImpactParticle, GlobalInfo.MainGameInfo.targetPos + new Vector3(0.0f, 0.3f, 0.0f), Quaternion.identity);
					}
							
					if(hitInfo.collider.CompareTag("Metal") == true)
					{
						Instantiate(metalImpactParticle, GlobalInfo.MainGameInfo.targetPos + new Vector3(0.0f, 0.3f, 0.0f), Quaternion.identity);
					}
					
					if(hitInfo.collider.CompareTag("Wood") == true)
					{
						Instantiate(woodImpactParticle, GlobalInfo.MainGameInfo.targetPos + new Vector3(0.0f, 0.3f, 0.0f), Quaternion.identity);
					}
					#endregion
	
					if(hitInfo.collider.CompareTag("AIPlayer") == true)
					{
						hitInfo.collider.gameObject.SendMessage("OnDamage", hitInfo.point, SendMessageOptions.DontRequireReceiver);
					}
				}
				#endregion
			}
		}
		#endregion

		// The label shows rounds left over magazine size, for example 12/30 for the M4; weapon
		// types without a case, such as Gattling, show /500.
		switch(GlobalInfo.MainGameInfo.currentWeaponType)
		{
		case GlobalInfo.WeaponType.M4:
		{
			bulletAmmo_Label.text = GlobalInfo.MainGameInfo.currentBulletCount.ToString() + "/30";
			break;
		}
		case GlobalInfo.WeaponType.White_Eage:
		{
			bulletAmmo_Label.text = GlobalInfo.MainGameInfo.currentBulletCount.ToString() + "/7";
			break;
		}
		case GlobalInfo.WeaponType.Ak47:
		{
			bulletAmmo_Label.text = GlobalInfo.MainGameInfo.currentBulletCount.ToString() + "/35";
			break;
		}
		case GlobalInfo.WeaponType.Aoc:
		{
			bulletAmmo_Label.text = GlobalInfo.MainGameInfo.currentBulletCount.ToString() + "/30";
			break;
		}
		default:
		{
			bulletAmmo_Label.text = GlobalInfo.MainGameInfo.currentBulletCount.ToString() + "/500";
			break;
		}
		}

		grenadeAmmo_Label.text = GlobalInfo.MainGameInfo.currentGrenadeCount.ToString();

		#region Health Bar

		// Health is clamped to 0 to 100 and mapped to the slider's 0 to 1 range: 75 health gives
		// 0.75.
		uiDisplayValue = GlobalInfo.MainGameInfo.health;
		uiDisplayValue = Mathf.Clamp(uiDisplayValue, 0.0f, 100.0f);

		healthBar.value = uiDisplayValue / 100.0f;

		#endregion
		
		#region Timer
		
		// The timer counts down only while unpaused; the label never goes below 0 and drops the
		// fraction, so 12.7 seconds shows as 12.
		GlobalInfo.MainGameInfo.gameTime -= Time.deltaTime; 
		
		uiTimeValue = GlobalInfo.MainGameInfo.gameTime;
		uiTimeValue = Mathf.Clamp(uiTimeValue, 0, uiTimeValue);
		
		time_Label.text = Mathf.FloorToInt(uiTimeValue).ToString();
		#endregion


		// Win and loss are checked once per second of unpaused time rather than every frame.
		checkLevelTime += Time.deltaTime;

		if(checkLevelTime > 1.0f)
		{
			CheckLevelObjectives();
			CheckLevelFailure();

			checkLevelTime = 0.0f;
		}

		#region UnusedAsset Management (GC.Collect)
		
		// Every 120th frame a full garbage collection runs and unused assets are unloaded.
		if(Time.frameCount % 120 == 0)
		{
			System.GC.Collect();
			
			Resources.UnloadUnusedAssets();
		}
		#endregion
	}

	#endregion
	
	#region Character Control Behaviours

	/// <summary>
	/// Toggles aim, and does nothing while paused, during an action animation or while sitting.
	/// Turning aim off also stops automatic fire and hides the rifle trail and particle.
	/// </summary>
	public void OnAimPressed()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || GlobalInfo.MainGameInfo.animActionFlag == true || GlobalInfo.MainGameInfo.sitFlag == true) 
		{ 
			return; 
		}

		GlobalInfo.MainGameInfo.aimFlag = !GlobalInfo.MainGameInfo.aimFlag;

		if(GlobalInfo.MainGameInfo.aimFlag == true)
		{
			// Aoc aims without the crosshair sprite.
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				aimSprite.SetActive(true);
			}	
		}
		
		else
		{
			// Clearing shotPeriod here stops the automatic fire loop in Update on the next frame.
			aimSprite.SetActive(false);
			
			GlobalInfo.MainGameInfo.shotPeriod = false;
			
			bulletTrail.SetActive(false);
			bulletParticle.SetActive(false);
		}
	}
	
	/// <summary>
	/// Firing needs rounds in the magazine and no sit, reload or action animation running, and it
	/// raises aim if needed. For White_Eage shotPeriod is cleared again; its single shot and its hit
	/// happen on release.
	/// </summary>
	void OnShotPressed()
	{
		if(GlobalInfo.MainGameInfo.currentBulletCount <= 0)
		{
			return;
		}

		if(GlobalInfo.MainGameInfo.animActionFlag == true || GlobalInfo.MainGameInfo.sitFlag == true || GlobalInfo.MainGameInfo.reloading == true) 
		{ 
			return; 
		}
		
		GlobalInfo.MainGameInfo.fireLaunchedFlag = true;
		GlobalInfo.MainGameInfo.shotPeriod = true;

		// Firing raises aim first; OnAimPressed only toggles, so it is called only when aim is
		// off.
		if(GlobalInfo.MainGameInfo.aimFlag == false)
		{
			OnAimPressed();
		}
		
		#region Switching Bullet Types

		switch(GlobalInfo.MainGameInfo.currentWeaponType)
		{
		case GlobalInfo.WeaponType.M4:
		case GlobalInfo.WeaponType.Ak47:
		case GlobalInfo.WeaponType.Aoc:
		case GlobalInfo.WeaponType.Gattling:
		{
			break;
		}
			
		case GlobalInfo.WeaponType.White_Eage:
		{
			GlobalInfo.MainGameInfo.shotPeriod = false;
			return;
		}
		default:
		{
			break;
		}
		}
		#endregion

		// For missions 0 to 5 the character gets OnCharacterShotPressed and the rifle trail and
		// particle are shown; any other mission index fires without them.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		case 1:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		case 2:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		case 3:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		case 4:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		case 5:
		{
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			bulletTrail.SetActive(true);
			bulletParticle.SetActive(true);
			break;
		}
		default:
		{
			break;
		}
		}
	}

	/// <summary>
	/// Enforces one pistol shot per second: the trail and the fire pose stay for 1 second before
	/// whiteEagleActionFlag is cleared.
	/// </summary>
	IEnumerator WhiteEagleDelay()
	{
		yield return new WaitForSeconds(1.0f);

		eagleBulletTrail.SetActive(false);

		// Ends the fire pose that OnShotReleased started with OnCharacterShotPressed for the
		// pistol shot.
		mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);

		whiteEagleActionFlag = false;
	}
	
	/// <summary>
	/// Stops automatic fire and hides the shot effects, unless an action animation is running. For
	/// White_Eage the release is the shot itself, and update paths such as sitting, level end and
	/// the empty-magazine refill call it too.
	/// </summary>
	void OnShotReleased()
	{
		if(GlobalInfo.MainGameInfo.animActionFlag == true) 
		{ 
			return; 
		}
		
		GlobalInfo.MainGameInfo.shotPeriod = false;
		
		if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.White_Eage)
		{
			// An empty pistol is not fired; a reload is requested instead, which
			// OnReloadButtonPressed still refuses while paused, in an action animation or already
			// reloading.
			if(GlobalInfo.MainGameInfo.currentBulletCount <= 0)
			{
				OnReloadButtonPressed();
				return;
			}
			
			// One pistol shot per second: the flag from the previous shot blocks this one until
			// WhiteEagleDelay clears it.
			if(whiteEagleActionFlag == true || GlobalInfo.MainGameInfo.reloading == true)
			{
				return;
			}
			
			GlobalInfo.MainGameInfo.currentBulletCount--;
			
			// The pistol hits whatever the last center raycast found, if it was tagged AIPlayer,
			// and passes the hit point to OnDamage.
			if(raycastFlag == true && hitInfo.collider.CompareTag("AIPlayer") == true)
			{
				hitInfo.collider.gameObject.SendMessage("OnDamage", hitInfo.point, SendMessageOptions.DontRequireReceiver);
			}
			
			mainCharacter.SendMessage("OnCharacterShotPressed", SendMessageOptions.DontRequireReceiver);
			
			eagleBulletTrail.SetActive(true);
			whiteEagleActionFlag = true;

			mainAudioSource.PlayOneShot(human_m16_singleShot);

			StartCoroutine(WhiteEagleDelay());
			return;
		}
		
		// For missions 0 to 5 the character leaves the fire pose and the trail and particle for
		// the current weapon are hidden: the Aoc set for Aoc, and the rifle set for every other
		// weapon.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		case 1:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		case 2:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		case 3:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		case 4:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		case 5:
		{
			mainCharacter.SendMessage("OnCharacterShotReleased", SendMessageOptions.DontRequireReceiver);
			
			if(GlobalInfo.MainGameInfo.currentWeaponType != GlobalInfo.WeaponType.Aoc)
			{
				bulletTrail.SetActive(false);
				bulletParticle.SetActive(false);
			}
			
			else
			{
				aocBulletParticle.SetActive(false);
				aocBulletTrail.SetActive(false);
			}
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
	/// <summary>
	/// Ignored while paused, in an action animation or reloading. Aim is dropped and firing stopped
	/// before the character gets OnCharacterSitPressed.
	/// </summary>
	public void OnSitPressed()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || GlobalInfo.MainGameInfo.animActionFlag == true || GlobalInfo.MainGameInfo.reloading == true) 
		{ 
			return; 
		}

		if(GlobalInfo.MainGameInfo.aimFlag == true)
		{
			OnAimPressed();
		}

		OnShotReleased();
		
		mainCharacter.SendMessage("OnCharacterSitPressed", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Refused while paused, in an action animation, firing or already reloading. A full magazine
	/// returns without starting a reload, so reloading is only set when rounds are actually added.
	/// </summary>
	public void OnReloadButtonPressed()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || GlobalInfo.MainGameInfo.animActionFlag == true || 
		   GlobalInfo.MainGameInfo.shotPeriod == true || GlobalInfo.MainGameInfo.reloading == true) { return; }
		
		switch(GlobalInfo.MainGameInfo.currentWeaponType)
		{
		case GlobalInfo.WeaponType.M4:
		{
			if(GlobalInfo.MainGameInfo.currentBulletCount == 30)
			{
				return;
			}
			
			GlobalInfo.MainGameInfo.currentBulletCount = 30;

			mainAudioSource.PlayOneShot(human_reloading);
			break;
		}
		case GlobalInfo.WeaponType.White_Eage:
		{
			if(GlobalInfo.MainGameInfo.currentBulletCount == 7)
			{
				return;
			}

			GlobalInfo.MainGameInfo.currentBulletCount = 7;

			mainAudioSource.PlayOneShot(human_reloading);

			break;
		}
		case GlobalInfo.WeaponType.Ak47:
		{
			if(GlobalInfo.MainGameInfo.currentBulletCount == 35)
			{
				return;
			}

			GlobalInfo.MainGameInfo.currentBulletCount = 35;

			mainAudioSource.PlayOneShot(human_reloading);

			break;
		}
		case GlobalInfo.WeaponType.Aoc:
		{
			// Aoc drops aim before the full-magazine check, so pressing reload with a full Aoc
			// still lowers aim.
			if(GlobalInfo.MainGameInfo.aimFlag == true)
			{
				OnAimPressed();
			}
			
			if(GlobalInfo.MainGameInfo.currentBulletCount == 30)
			{
				return;
			}

			GlobalInfo.MainGameInfo.currentBulletCount = 30;

			mainAudioSource.PlayOneShot(human_reloading);

			break;
		}
		// Weapon types without a case, such as Gattling, cannot be reloaded here.
		default:
		{
			return;
		}
		}
		
		// Set after the refill so that OnShotPressed and the fire loop in Update stop until the
		// reload ends.
		GlobalInfo.MainGameInfo.reloading = true;
		
		mainCharacter.SendMessage("OnCharacterReload", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Refused while paused, in an action animation, firing, sitting or reloading. With grenades
	/// left it raises aim, starts the throw and spends one: 2 becomes 1, then 0, and the next press
	/// does nothing.
	/// </summary>
	public void OnGrenadeThrow()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || 
		GlobalInfo.MainGameInfo.animActionFlag == true || 
		GlobalInfo.MainGameInfo.shotPeriod == true ||
		GlobalInfo.MainGameInfo.sitFlag == true ||
		GlobalInfo.MainGameInfo.reloading == true) { return; }
		
		// A count at or below zero is pulled back to exactly 0 and the throw is refused.
		if(GlobalInfo.MainGameInfo.currentGrenadeCount <= 0)
		{
			GlobalInfo.MainGameInfo.currentGrenadeCount = 0;
			return;
		}
	
		if(GlobalInfo.MainGameInfo.aimFlag == false)
		{
			OnAimPressed();
		}
		
		mainCharacter.SendMessage("OnCharacterGrenadeThrow", SendMessageOptions.DontRequireReceiver);
		
		GlobalInfo.MainGameInfo.currentGrenadeCount--;
	}
	
	/// <summary>
	/// Refused in the same states as a grenade throw, and also while meleeAttackingFlag is set.
	/// </summary>
	public void OnMeleeAttacking()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || GlobalInfo.MainGameInfo.animActionFlag == true || 
		   GlobalInfo.MainGameInfo.shotPeriod == true || GlobalInfo.MainGameInfo.sitFlag == true ||
		   GlobalInfo.MainGameInfo.reloading == true || GlobalInfo.MainGameInfo.meleeAttackingFlag == true) { return; }
		
		if(GlobalInfo.MainGameInfo.aimFlag == false)
		{
			OnAimPressed();
		}

		// The sphere is centered 2.5 units above and 1 unit in front of the character, with a 5
		// unit radius.
		meleePos = mainCharacter.position + (mainCharacter.up * 2.5f) + (mainCharacter.forward * 1.0f);

		findColliders = Physics.OverlapSphere(meleePos, 5.0f);

		// Only the first AIPlayer collider in the overlap result gets OnMeleeAttacked and plays
		// the hit sound, even if several are in range.
		foreach(Collider col in findColliders)
		{
			if(col.CompareTag("AIPlayer") == true)
			{
				col.SendMessage("OnMeleeAttacked", SendMessageOptions.DontRequireReceiver);

				mainAudioSource.PlayOneShot(human_meleeAttacking);

				break;
			}
		}

		// The attack animation is sent whether or not an enemy was in range.
		mainCharacter.SendMessage("OnCharacterMeleeAttacking", SendMessageOptions.DontRequireReceiver);
	}
	#endregion
	
	#region Usability Functions

	/// <summary>
	/// Works in two passes: one call sets levelComplete when the mission's levelMembers object has
	/// no children left, and a later call, about a second after, runs the finish sequence. For
	/// mission indices outside 0 to 5 levelComplete is never set here.
	/// </summary>
	void CheckLevelObjectives()
	{
		// The finish sequence needs levelComplete, no earlier finish and no failure, so a mission
		// already lost cannot also be won.
		if(GlobalInfo.MainGameInfo.levelComplete == true && levelFinished == false && GlobalInfo.MainGameInfo.levelFail == false)
		{
			levelFinished = true;
			missionSuccess = true;

			blackPanel.SetActive(true);

			mainUIPanel.SetActive(false);

			myTouchController.gameObject.SetActive(false);

			// Pausing stops Update's input, timer and checks, and the move speeds are zeroed so
			// the character stops.
			GlobalInfo.MainGameInfo.pauseFlag = true;

			GlobalInfo.MainGameInfo.chHor_Speed = 0.0f;
			GlobalInfo.MainGameInfo.chVer_Speed = 0.0f;

			OnShotReleased();

			miniMap.SetActive(false);

			StartCoroutine(LevelCleared());

			mainAudioSource.PlayOneShot(levelSuccess);
		}
		
		else
		{
			// After the finish sequence has run, later checks do nothing.
			if(GlobalInfo.MainGameInfo.levelComplete == true && levelFinished == true)
			{
				return;
			}
			
			switch(GlobalInfo.MainGameInfo.currentMission)
			{						
			case 0:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}

				break;
			}
			case 1:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}
				
				break;
			}
			case 2:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}
				
				break;
			}
			case 3:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}
				
				break;
			}
			case 4:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}
				
				break;
			}
			case 5:
			{
				if(levelMembers[GlobalInfo.MainGameInfo.currentMission].transform.childCount == 0)
				{
					GlobalInfo.MainGameInfo.levelComplete = true;
				}
				
				break;
			}					  
			default:
			{
				break;
			}
			}
		}
	}

	public void OnObjectiveLabelActionFinished()
	{
		objectiveCompleteLabel.SetActive(false);
	}

	/// <summary>
	/// Swaps between M4 and White_Eage; any weapon other than M4 switches to M4. The new weapon
	/// starts with a full magazine (7 or 30), so rounds left in the old one are not kept.
	/// </summary>
	public void OnSwitchWeapon()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true || GlobalInfo.MainGameInfo.animActionFlag == true || 
			GlobalInfo.MainGameInfo.shotPeriod == true || GlobalInfo.MainGameInfo.reloading == true || GlobalInfo.MainGameInfo.switchWeapon == true) { return; }

		// This flag blocks further switches while it stays true; nothing in this class clears it.
		GlobalInfo.MainGameInfo.switchWeapon = true;


		if(GlobalInfo.MainGameInfo.currentWeaponType == GlobalInfo.WeaponType.M4)
		{
			GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.White_Eage;
			GlobalInfo.MainGameInfo.currentBulletCount = 7;
			
			// The Animator float WeaponNumber is 1 for White_Eage and 0 for M4.
			mainCharacter.GetComponent<Animator>().SetFloat("WeaponNumber", 1.0f);
		}
		
		else
		{
			GlobalInfo.MainGameInfo.currentWeaponType = GlobalInfo.WeaponType.M4;
			GlobalInfo.MainGameInfo.currentBulletCount = 30;
			
			mainCharacter.GetComponent<Animator>().SetFloat("WeaponNumber", 0.0f);
		}

		mainCharacter.SendMessage("ChangeWeapon", SendMessageOptions.DontRequireReceiver);
		mainCharacter.SendMessage("OnCharacterSwitchWeapon", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Requests ad 3 and waits 3 seconds, then advances currentMission. If the new index is above 4
	/// it plays the final briefing for 10 seconds and shows the coming-soon panel; otherwise it
	/// fades in the clear panel.
	/// </summary>
	IEnumerator LevelCleared()
	{
		ConsoliAds.Instance.ShowAd(3);

		yield return new WaitForSeconds(3.0f);

		mainAudioSource.volume = 0.0f;

		// The next mission is chosen here, before any button is pressed: clearing index 2 leaves
		// currentMission at 3 for OnNextLevelPressed and the progress save.
		GlobalInfo.MainGameInfo.currentMission++;

		// Clearing mission index 4 gives 5, which takes the final path; currentMission is then set
		// back to 4.
		if(GlobalInfo.MainGameInfo.currentMission > 4)
		{
			blackPanel.SetActive(false);

			finalActionCamera.SetActive(true);

			finalMissionBriefingObject.SetActive(true);

			yield return new WaitForSeconds(10.0f);

			GlobalInfo.MainGameInfo.currentMission = 4;
			comingSoonPanel.SetActive(true);
			comingSoonPanel.GetComponent<TweenAlpha>().PlayForward();

			backgroundPanel.SetActive(true);
			backgroundPanel.GetComponent<TweenAlpha>().PlayForward();

			blackPanel.SetActive(false);
		}

		else
		{
			clearPanel.SetActive(true);
			clearPanel.GetComponent<TweenAlpha>().PlayForward();

			backgroundPanel.SetActive(true);
			backgroundPanel.GetComponent<TweenAlpha>().PlayForward();

			blackPanel.SetActive(false);
		}

		GlobalInfo.MainGameInfo.pauseFlag = true;
	}
	
	/// <summary>
	/// Does nothing after a win. Running out of time and dying are checked separately, and each
	/// disables the Animator, hides the controls, shows its own label, plays the failure sound and
	/// requests ad 3.
	/// </summary>
	void CheckLevelFailure()
	{
		if(GlobalInfo.MainGameInfo.levelComplete == true && levelFinished == true)
		{
			return;
		}

		// The mission fails once one second or less is left, so the label reads 1 or 0 when it
		// ends.
		if(GlobalInfo.MainGameInfo.gameTime <= 1.0f)
		{
			mainAudioSource.volume = 0.0f;

			miniMap.SetActive(false);

			OnShotReleased();

			if(mainCharacter.GetComponent<Animator>() != null)
			{
				mainCharacter.GetComponent<Animator>().enabled = false;
			}
			
			GlobalInfo.MainGameInfo.levelFail = true;
			
			myTouchController.gameObject.SetActive(false);
			mainUIPanel.SetActive(false);

			level_Fails_no_Time.gameObject.SetActive(true);

			mainAudioSource.PlayOneShot(levelFailure);

			StartCoroutine(TimesUp());

			ConsoliAds.Instance.ShowAd(3);
		}
		
		// Health at or below zero fails the mission; if time also ran out in the same check, both
		// failure sequences run.
		if(GlobalInfo.MainGameInfo.health <= 0.0f)
		{
			mainAudioSource.volume = 0.0f;

			miniMap.SetActive(false);
			
			OnShotReleased();
			
			if(mainCharacter.GetComponent<Animator>() != null)
			{
				mainCharacter.GetComponent<Animator>().enabled = false;
			}
			
			GlobalInfo.MainGameInfo.levelFail = true;
			
			myTouchController.gameObject.SetActive(false);
			mainUIPanel.SetActive(false);

			level_Fails_no_Health.gameObject.SetActive(true);

			mainAudioSource.PlayOneShot(levelFailure);

			StartCoroutine(Death());

			ConsoliAds.Instance.ShowAd(3);
		}
	}
	
	/// <summary>
	/// Sets pauseFlag before its first wait, so from the next frame Update returns early and
	/// CheckLevelFailure is not called again. The fail panel fades in 3 seconds later.
	/// </summary>
	IEnumerator TimesUp()
	{
		GlobalInfo.MainGameInfo.pauseFlag = true;
		
		yield return new WaitForSeconds(3.0f);

		backgroundPanel.SetActive(true);
		backgroundPanel.GetComponent<TweenAlpha>().PlayForward();

		failPanel.SetActive(true);
		failPanel.GetComponent<TweenAlpha>().PlayForward();
	}
	
	/// <summary>
	/// Like TimesUp, it pauses at once, and it also hides the character when it has an Animator,
	/// before the fail panel fades in 3 seconds later.
	/// </summary>
	IEnumerator Death()
	{
		GlobalInfo.MainGameInfo.pauseFlag= true;

		if(mainCharacter.GetComponent<Animator>() != null)
		{
			mainCharacter.gameObject.SetActive(false);
		}
		
		yield return new WaitForSeconds(3.0f);
		
		backgroundPanel.SetActive(true);
		backgroundPanel.GetComponent<TweenAlpha>().PlayForward();

		failPanel.SetActive(true);
		failPanel.GetComponent<TweenAlpha>().PlayForward();
	}

	void OnGUI()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true)
		{
			return;
		}
	}

	#endregion

	#region Pause Events

	/// <summary>
	/// Requests ad 2, mutes the main audio, hides the minimap and controls, and fades in the pause
	/// panel over the background.
	/// </summary>
	public void OnPauseButtonClicked()
	{
		ConsoliAds.Instance.ShowAd(2);
		
		mainAudioSource.volume = 0.0f;

		miniMap.SetActive(false);

		GlobalInfo.MainGameInfo.pauseFlag = true;

		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);

		backgroundPanel.SetActive(true);
		backgroundPanel.GetComponent<TweenAlpha>().PlayForward();

		pausePanel.SetActive(true);
		pausePanel.GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Clears animActionFlag and reloading so neither survives the pause and blocks input
	/// afterwards, then plays the panel fades in reverse.
	/// </summary>
	public void OnResumeButtonClicked()
	{
		buttonSoundObject.GetComponent<AudioSource>().Play();

		mainAudioSource.volume = 1.0f;

		GlobalInfo.MainGameInfo.animActionFlag = false;
		GlobalInfo.MainGameInfo.reloading = false;

		miniMap.SetActive(true);

		pausePanel.GetComponent<TweenAlpha>().PlayReverse();
		backgroundPanel.GetComponent<TweenAlpha>().PlayReverse();

		StartCoroutine(OnResumeAction());
	}

	/// <summary>
	/// Play resumes 0.5 seconds after the resume press, the length of the wait before the panels
	/// are turned off and the controls return.
	/// </summary>
	IEnumerator OnResumeAction()
	{
		yield return new WaitForSeconds(0.5f);

		GlobalInfo.MainGameInfo.pauseFlag = false;
		myTouchController.gameObject.SetActive(true);

		mainUIPanel.SetActive(true);
		
		pausePanel.SetActive(false);
		backgroundPanel.SetActive(false);
	}

	#endregion

	#region Clear & Fails Panel Events

	/// <summary>
	/// Saves progress, destroys the minimap's parent object and loads scene index 1 after a 1
	/// second wait.
	/// </summary>
	public void OnMainMenuButtonPressed()
	{
		buttonSoundObject.GetComponent<AudioSource>().Play();

		Destroy(miniMap.transform.parent.gameObject);

		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);

		// MaxLevels only grows: it is written only when currentMission is above the stored value.
		int levels = PlayerPrefs.GetInt("MaxLevels");

		if(GlobalInfo.MainGameInfo.currentMission > levels)
		{
			PlayerPrefs.SetInt("MaxLevels", GlobalInfo.MainGameInfo.currentMission);
		}

		StartCoroutine(SceneRestart());
	}

	IEnumerator SceneRestart()
	{
		yield return new WaitForSeconds(1.0f);

		Application.LoadLevel(1);
	}

	/// <summary>
	/// Saves progress, destroys the minimap's parent and loads scene index 3 after 1 second. After
	/// a win, currentMission is first stepped back to undo the increment from LevelCleared, so
	/// clearing index 2 saves 3 but replays 2.
	/// </summary>
	public void OnReplayButtonPressed()
	{
		buttonSoundObject.GetComponent<AudioSource>().Play();

		Destroy(miniMap.transform.parent.gameObject);

		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
	
		int levels = PlayerPrefs.GetInt("MaxLevels");

		if(GlobalInfo.MainGameInfo.currentMission > levels)
		{
			PlayerPrefs.SetInt("MaxLevels", GlobalInfo.MainGameInfo.currentMission);
		}

		// After a failure currentMission was never advanced, so it is used as it is.
		if(missionSuccess == true)
		{	
			if(finalMission == false)
			{
				GlobalInfo.MainGameInfo.currentMission--;
			
				StartCoroutine(SceneMenu());
			}

			else
			{
				StartCoroutine(SceneMenu());
			}
		}

		else
		{
			StartCoroutine(SceneMenu());
		}
	}

	IEnumerator SceneMenu()
	{
		yield return new WaitForSeconds(1.0f);

		Application.LoadLevel(3);
	}

	/// <summary>
	/// Saves progress and loads scene index 3 with the mission index that LevelCleared already
	/// advanced. The minimap is activated with all its direct children turned off.
	/// </summary>
	public void OnNextLevelPressed()
	{
		buttonSoundObject.GetComponent<AudioSource>().Play();

		miniMap.SetActive(true);

		foreach(Transform child in miniMap.transform)
		{
			child.gameObject.SetActive(false);
		}

		int levels = PlayerPrefs.GetInt("MaxLevels");
		
		if(GlobalInfo.MainGameInfo.currentMission > levels)
		{
			PlayerPrefs.SetInt("MaxLevels", GlobalInfo.MainGameInfo.currentMission);
		}

		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);

		StartCoroutine(SceneMenu());
	}
	
	#endregion

	#region Mission Briefing

	public void OnFinishText()
	{
		typewriterEffect.SetActive(false);
	}
	/// <summary>
	/// Ends the briefing at once with the same setup MissionBriefing runs after its wait, and also
	/// shows the minimap.
	/// </summary>
	public void OnSkip()
	{
		typewriterEffect.SetActive(false);

		// This tells the still-running MissionBriefing coroutine to exit when its wait ends,
		// rather than repeating this setup.
		skipFlag = true;

		miniMap.SetActive(true);

		mapSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

		missionBriefingsUI[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
		
		missionBriefingsCam[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
		
		// Missions 0 to 5 enable the character controller and camera rig components, show the
		// character and activate that mission's enemies.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		case 1:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		case 2:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
			
		}
		case 3:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		case 4:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		case 5:
		{
			mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled = true;
			cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled = true;
			mainCharacter.gameObject.SetActive(true);
			
			
			levelMembers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		default:
		{
			break;
		}
		}
		
		actionCamera.SetActive(false);
		
		
		mainUIPanel.SetActive(true);
		
		myTouchController.gameObject.SetActive(true);
		
		GlobalInfo.MainGameInfo.pauseFlag = false;

		briefingFinishFlag = true;

		StopCoroutine(MissionBriefing());

		missionNumber.gameObject.SetActive(true);
		missionNumber.text = "Mission " + (GlobalInfo.MainGameInfo.currentMission+1);
	}

	public void OnMissionBriefTextFinished()
	{
		typewriterEffect.SetActive(false);
	}

	#endregion
}
