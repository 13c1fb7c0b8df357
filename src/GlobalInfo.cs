/*
 * Keeps the state the scripts share in one replaceable instance: mission progress, player input
 * and flags, and damage per hit. A new instance resets every field to its initialiser.
 */
using UnityEngine;

/// <summary>
/// The game state that the menu, the mission scripts and the soldiers share.
/// </summary>
public class GlobalInfo
{
	public enum WeaponType { M4, White_Eage, Ak47, Aoc, Gattling }

	public enum AILevel { Easy, Normal, Hard }

	/// <summary>
	/// Example replaces it for each game, so a script holding an older instance would see stale
	/// state.
	/// </summary>
	public static GlobalInfo MainGameInfo = new GlobalInfo();

	#region Mission
	public int currentMission;
	public int killedNumber;
	public int score;
	public float health = 100.0f;
	public float gameTime;
	public bool pauseFlag;
	public bool soundFlag = true;
	public bool levelComplete;
	public bool levelFail;
	public bool isInTrigger;
	#endregion

	#region Player
	public int currentBulletCount;
	public int currentGrenadeCount;
	public WeaponType currentWeaponType;
	public float chHor_Speed;
	public float chVer_Speed;
	public float scrHor_Speed;
	public float scrVer_Speed;
	public Vector3 targetPos;
	public Vector3 aimedPos;
	public bool readyToShot;
	public bool sitFlag;
	public bool shotPeriod;
	public bool reloading;
	public bool aimFlag;
	public bool animActionFlag;
	public bool fireLaunchedFlag;
	public bool meleeAttackingFlag;
	public bool switchWeapon;
	#endregion

	#region Damage
	public float m4_Health_Damage = 20.0f;
	public float white_Health_Damage = 40.0f;
	public float ak_Health_Damage = 20.0f;
	/// <summary>
	/// Subtracted from health on each grenade hit, so two hits take the starting 100 to 0.
	/// </summary>
	public float grenade_Health_Damage = 50.0f;
	#endregion
}
