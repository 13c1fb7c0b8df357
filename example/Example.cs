/*
 * Builds one mission's scene in code and drives it from standard input: each command line sets
 * input, advances the engine loop by frames of 1/30 s and prints a status line. The constructor
 * clears the engine and GlobalInfo first, so every object exists before the first frame runs Awake
 * and Start. Run feeds Input, TouchController and GameManager methods, and Status reads back
 * labels, visible panels, shared flags and the mission's soldiers. Reading stops at end of input
 * or once a script asks for a scene.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using com.ootii.AI.Controllers;
using com.ootii.Cameras;

/// <summary>
/// Plays the host's part for one mission: builds the mission's scene in code, runs frames of 1/30 s
/// on the stand-in engine and turns typed commands into the player's input.
/// </summary>
public class Example
{
	public GameManager game;
	public TouchController touch;
	public Camera mainCamera;
	public CharacterBehaviour character;
	/// <summary>
	/// Easy, Normal and Hard soldiers of the current mission; stays null if the mission is outside
	/// 0 to 5.
	/// </summary>
	public AIBehaviour[] soldiers;
	int mission;

	static void Main(string[] args)
	{
		Example example = new Example(args.Length > 0 ? int.Parse(args[0]) : 0);

		for(string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			line = line.Trim();
			// Blank and # lines run no frame, so time does not advance.
			if(line == "" || line.StartsWith("#") == true)
			{
				continue;
			}

			if(example.Run(line) == false)
			{
				Console.WriteLine("unknown command: " + line);
				continue;
			}

			Console.WriteLine(example.Status());
			// Engine.Clear set this to -1, and it turns non-negative only when a script calls
			// Application.LoadLevel.
			if(Application.levelToLoad >= 0)
			{
				break;
			}
		}
	}

	#region Scene

	/// <summary>
	/// A fresh game, as the menu leaves it, on the scene of the mission.
	/// </summary>
	public Example(int mission)
	{
		this.mission = mission;
		// Must come first: it empties the object list, coroutines, contacts and input and resets
		// the clock, so no earlier scene keeps running.
		Engine.Clear();
		GlobalInfo.MainGameInfo = new GlobalInfo();
		GlobalInfo.MainGameInfo.currentMission = mission;

		game = Make("GameManager", null, Vector3.zero, true).AddComponent<GameManager>();
		// Each AudioClip field gets an empty clip named after the field, so playing it prints that
		// name.
		foreach(FieldInfo field in typeof(GameManager).GetFields())
		{
			if(field.FieldType == typeof(AudioClip))
			{
				field.SetValue(game, new AudioClip { name = field.Name });
			}
		}

		// A ground of 400 by 2 by 400 centred at y -1 has its top at y 0, and the 2-unit boxes
		// centred at y 1 rest on it.
		Make("Ground", null, new Vector3(0, -1, 0), true, "Sand").AddComponent<BoxCollider>().size = new Vector3(400, 2, 400);
		Make("MetalBox", null, new Vector3(6, 1, 10), true, "Metal").AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		Make("WoodBox", null, new Vector3(-6, 1, 10), true, "Wood").AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);

		// Inactive, so its scripts get no Awake, Start or Update and raycasts pass through it
		// until it is activated.
		GameObject player = Make("Character", null, Vector3.zero, false, "MainPlayer");
		// Raycast masks test 1 << layer, so a mask holding 1024 hits the player.
		player.layer = 10;
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		// Centred at half its 2.2 height, the capsule spans y 0 to 2.2 from the feet.
		capsule.center = new Vector3(0, 1.1f, 0);
		capsule.radius = 0.4f;
		capsule.height = 2.2f;
		player.AddComponent<Animator>();
		player.AddComponent<AdventureController>().enabled = false;
		character = player.AddComponent<CharacterBehaviour>();
		character.grenadeOffset = Make("GrenadeOffset", player.transform, new Vector3(0, 1.5f, 1.0f), true).transform;
		// An inactive template: each Instantiate copy gets its own components and is active, but
		// all copies share this Explosion object.
		character.grenade = Make("Grenade", null, Vector3.zero, false);
		character.grenade.AddComponent<Rigidbody>();
		character.grenade.AddComponent<SphereCollider>().radius = 0.1f;
		character.grenade.AddComponent<GrenadeBehaviour>().explosion = Make("Explosion", null, Vector3.zero, false);
		game.mainCharacter = player.transform;

		game.cameraHandler = Make("CameraHandler", null, Vector3.zero, true);
		game.cameraHandler.AddComponent<AdventureRig>().enabled = false;
		game.mainCameraHandler = game.cameraHandler.transform;
		GameObject cameraObject = Make("MainCamera", game.mainCameraHandler, Vector3.zero, true, "MainCamera");
		mainCamera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<AudioSource>();
		Make("ButtonSound", null, Vector3.zero, true).AddComponent<AudioSource>().clip = new AudioClip { name = "buttonSound" };
		touch = Make("TouchController", null, Vector3.zero, true).AddComponent<TouchController>();
		game.myTouchController = touch;

		game.initPos = new Transform[6];
		game.cameraInitPos = new Transform[6];
		game.missionBriefingsUI = new GameObject[6];
		game.missionBriefingsCam = new GameObject[6];
		game.levelMembers = new GameObject[6];
		for(int i = 0; i < 6; i++)
		{
			game.initPos[i] = Make("InitPos" + i, null, Vector3.zero, true).transform;
			game.cameraInitPos[i] = Make("CameraInitPos" + i, null, new Vector3(0, 2, -4), true).transform;
			game.missionBriefingsUI[i] = Make("BriefingUI" + i, null, Vector3.zero, false);
			game.missionBriefingsCam[i] = Make("BriefingCamera" + i, null, Vector3.zero, false);
			game.levelMembers[i] = Make("LevelMembers" + i, null, Vector3.zero, false);
			// Their LevelMembers parent is inactive, so these soldiers stay out of the loop and of
			// raycasts until it is activated.
			AIBehaviour easy = Soldier(game.levelMembers[i].transform, GlobalInfo.AILevel.Easy, new Vector3(0, 0, 15));
			AIBehaviour normal = Soldier(game.levelMembers[i].transform, GlobalInfo.AILevel.Normal, new Vector3(10, 0, 40));
			AIBehaviour hard = Soldier(game.levelMembers[i].transform, GlobalInfo.AILevel.Hard, new Vector3(-15, 0, 20));
			if(i == mission)
			{
				soldiers = new AIBehaviour[] { easy, normal, hard };
			}
		}

		GameObject hud = Make("HUD", null, Vector3.zero, true);
		game.mainUIPanel = hud;
		game.missionNumber = Make("MissionNumber", hud.transform, Vector3.zero, false).AddComponent<UILabel>();
		game.bulletAmmo_Label = Make("BulletAmmo", hud.transform, Vector3.zero, true).AddComponent<UILabel>();
		game.grenadeAmmo_Label = Make("GrenadeAmmo", hud.transform, Vector3.zero, true).AddComponent<UILabel>();
		game.time_Label = Make("Time", hud.transform, Vector3.zero, true).AddComponent<UILabel>();
		game.scoreLabel = Make("Score", hud.transform, Vector3.zero, true).AddComponent<UILabel>();
		game.healthBar = Make("HealthBar", hud.transform, Vector3.zero, true).AddComponent<UISlider>();
		game.aimSprite = Make("Aim", hud.transform, Vector3.zero, false);
		game.aimSprite.AddComponent<UISprite>();
		game.level_Fails_no_Health = Make("NoHealth", null, Vector3.zero, false).AddComponent<UILabel>();
		game.level_Fails_no_Time = Make("NoTime", null, Vector3.zero, false).AddComponent<UILabel>();
		game.miniMap = Make("MiniMap", Make("MiniMapRoot", null, Vector3.zero, true).transform, Vector3.zero, true);
		game.mapSprite = Make("MapSprite", game.miniMap.transform, Vector3.zero, true).AddComponent<UISprite>();

		game.pausePanel = Make("PausePanel", null, Vector3.zero, false);
		game.clearPanel = Make("ClearPanel", null, Vector3.zero, false);
		game.failPanel = Make("FailPanel", null, Vector3.zero, false);
		game.backgroundPanel = Make("BackgroundPanel", null, Vector3.zero, false);
		game.comingSoonPanel = Make("ComingSoonPanel", null, Vector3.zero, false);
		foreach(GameObject panel in new GameObject[] { game.pausePanel, game.clearPanel, game.failPanel, game.backgroundPanel, game.comingSoonPanel })
		{
			panel.AddComponent<TweenAlpha>();
		}
		game.blackPanel = Make("BlackPanel", null, Vector3.zero, false);
		game.objectiveCompleteLabel = Make("ObjectiveComplete", null, Vector3.zero, false);
		game.typewriterEffect = Make("Typewriter", null, Vector3.zero, false);
		game.actionCamera = Make("ActionCamera", null, Vector3.zero, false);
		game.finalActionCamera = Make("FinalActionCamera", null, Vector3.zero, false);
		game.finalMissionBriefingObject = Make("FinalBriefing", null, Vector3.zero, false);

		game.bulletTrail = Make("BulletTrail", null, Vector3.zero, false);
		game.bulletParticle = Make("BulletParticle", null, Vector3.zero, false);
		game.eagleBulletTrail = Make("EagleBulletTrail", null, Vector3.zero, false);
		game.aocBulletTrail = Make("AocBulletTrail", null, Vector3.zero, false);
		game.aocBulletParticle = Make("AocBulletParticle", null, Vector3.zero, false);
		game.concreteImpactParticle = Make("ConcreteImpact", null, Vector3.zero, false);
		game.metalImpactParticle = Make("MetalImpact", null, Vector3.zero, false);
		game.woodImpactParticle = Make("WoodImpact", null, Vector3.zero, false);
	}

	/// <summary>
	/// A blank placeholder where the scene has art.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position, bool active, string tag = "Untagged")
	{
		// Parent before position, so position is world space and is stored as an offset from the
		// parent.
		GameObject obj = new GameObject(name) { tag = tag };
		obj.transform.parent = parent;
		obj.transform.position = position;
		obj.SetActive(active);
		return obj;
	}

	AIBehaviour Soldier(Transform root, GlobalInfo.AILevel level, Vector3 position)
	{
		GameObject obj = Make(level + "Soldier", root, position, true, "AIPlayer");
		obj.AddComponent<Animator>();
		obj.AddComponent<AudioSource>();
		CapsuleCollider capsule = obj.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1.6f, 0);
		capsule.height = 3.2f;
		if(level == GlobalInfo.AILevel.Normal)
		{
			obj.AddComponent<NavMeshAgent>();
		}

		AIBehaviour ai = obj.AddComponent<AIBehaviour>();
		ai.aiLevel = level;
		// The player is built before the soldiers so that this is not null.
		ai.mainPlayer = game.mainCharacter;
		ai.lookingArea = 10.0f;
		ai.hiddenTime = 4.0f;
		ai.attackValue = 5.0f;
		ai.shotClip = new AudioClip { name = "soldierShot" };
		// Make takes world positions, so the soldier's position is added: the gun sits 1.5 up and
		// 0.2 ahead, and the muzzle 0.2 further.
		ai.machineGun = Make("MachineGun", obj.transform, position + new Vector3(0, 1.5f, 0.2f), true).transform;
		ai.machineGunPos = Make("MachineGunPos", ai.machineGun, position + new Vector3(0, 1.5f, 0.4f), true).transform;
		ai.muzzleFlash = Make("MuzzleFlash", ai.machineGunPos, position + new Vector3(0, 1.5f, 0.4f), false);
		ai.bloodParticle = Make("Blood", obj.transform, position, false);
		return ai;
	}

	#endregion

	#region Commands

	/// <summary>
	/// Runs one command and then one frame (wait runs its own frames); false for a line it does not know.
	/// </summary>
	public bool Run(string line)
	{
		// Runs of spaces give no empty words. An empty line leaves w empty, and w[0] then throws
		// into the catch, which returns false.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch(w[0])
			{
			case "wait":
				// Rounded to whole frames: wait 1.5 runs 45 frames, and wait 0.01 runs none.
				for(int i = (int)Math.Round(Number(w[1]) * 30); i > 0; i--)
				{
					Engine.Frame(1.0f / 30);
				}
				return true;
			case "tap":
				// Seen for one frame only, because Engine.Frame clears input at its end.
				Input.mouseButtonsDown.Add(0);
				break;
			case "key":
				Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
				break;
			case "axis":
				// All words between the command and the last form the name, spaces kept. For
				// example, axis Move X 0.5 sets Move X to 0.5, which stays until changed.
				touch.SetAxis(string.Join(" ", w, 1, w.Length - 2), Number(w[w.Length - 1]));
				break;
			case "press":
				// Press stamps frameCount + 1, so GetButtonDown is true in the frame run below.
				touch.Press(w[1]);
				break;
			case "release":
				touch.Release(w[1]);
				break;
			case "click":
				// With no receiver the engine prints an error, yet the line counts and a frame
				// still runs.
				game.gameObject.SendMessage(w[1], SendMessageOptions.RequireReceiver);
				break;
			case "look":
				mainCamera.transform.rotation = Quaternion.LookRotation(new Vector3(Number(w[1]), Number(w[2]), Number(w[3])) - mainCamera.transform.position);
				break;
			default:
				return false;
			}
		}
		catch(Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// Bad numbers, missing words and unknown keys reject the line without a frame. Script
			// exceptions inside a frame are printed by the engine instead.
			return false;
		}

		// Every command but wait costs one frame, in which its input is seen.
		Engine.Frame(1.0f / 30);
		return true;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// What a player would see, and what the scripts hold.
	/// </summary>
	public string Status()
	{
		GlobalInfo info = GlobalInfo.MainGameInfo;
		// Parallel arrays: each name is printed when its object and all its parents are active.
		string[] names = { "character", "briefing", "HUD", "pause", "background", "black", "clear", "fail", "coming-soon", "no-health", "no-time" };
		GameObject[] shown = { game.mainCharacter.gameObject, game.missionBriefingsUI[mission], game.mainUIPanel, game.pausePanel, game.backgroundPanel, game.blackPanel,
			game.clearPanel, game.failPanel, game.comingSoonPanel, game.level_Fails_no_Health.gameObject, game.level_Fails_no_Time.gameObject };
		// Invariant formatting keeps a decimal point on any locale, so 12.34 s prints as t 12.3.
		string status = FormattableString.Invariant($"t {Time.time:0.0} | \"{game.missionNumber.text}\" ammo {game.bulletAmmo_Label.text} grenades {game.grenadeAmmo_Label.text} time {game.time_Label.text} score {game.scoreLabel.text} | health {game.healthBar.value:0.00} | crosshair ");
		// Off when the aim or a parent is inactive; red when the sprite's green is below 0.5, else
		// white.
		status += game.aimSprite.activeInHierarchy == false ? "off" : game.aimSprite.GetComponent<UISprite>().color.g < 0.5f ? "red" : "white";
		status += " | showing:";
		for(int i = 0; i < names.Length; i++)
		{
			status += shown[i].activeInHierarchy == true ? " " + names[i] : "";
		}
		status += $" | pause {info.pauseFlag} aim {info.aimFlag} sit {info.sitFlag} reloading {info.reloading} complete {info.levelComplete} fail {info.levelFail} mission {info.currentMission} | soldiers";
		foreach(AIBehaviour soldier in soldiers)
		{
			// activeSelf ignores parents, so health prints even while LevelMembers is inactive;
			// 37.6 prints as 38.
			status += " " + soldier.aiLevel + " " + (soldier.gameObject.activeSelf == true ? soldier.health.ToString("0", CultureInfo.InvariantCulture) : "gone");
		}
		return status;
	}

	#endregion
}
