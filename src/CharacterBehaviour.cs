using UnityEngine;
using System.Collections;

/// <summary>
/// The player character's handlers for the messages that GameManager, the soldiers and the grenades
/// send it: reload, weapon switch, sit, grenade throw and damage.
/// </summary>
public class CharacterBehaviour : MonoBehaviour 
{
	public GameObject grenade;
	public Transform grenadeOffset;

	#region Character Messages

	void OnCharacterReload()
	{
		StartCoroutine(ReloadFinished());
	}

	IEnumerator ReloadFinished()
	{
		yield return new WaitForSeconds(2.0f);

		GlobalInfo.MainGameInfo.reloading = false;
	}

	void OnCharacterSwitchWeapon()
	{
		StartCoroutine(SwitchFinished());
	}

	IEnumerator SwitchFinished()
	{
		yield return new WaitForSeconds(1.0f);

		GlobalInfo.MainGameInfo.switchWeapon = false;
	}

	void OnCharacterSitPressed()
	{
		GlobalInfo.MainGameInfo.sitFlag = !GlobalInfo.MainGameInfo.sitFlag;
	}

	/// <summary>
	/// The grenade leaves the offset point and, with gravity, lands on the aim point one second later.
	/// </summary>
	void OnCharacterGrenadeThrow()
	{
		GameObject clone = (GameObject)Instantiate(grenade, grenadeOffset.position, Quaternion.identity);

		clone.GetComponent<Rigidbody>().velocity = (GlobalInfo.MainGameInfo.targetPos - grenadeOffset.position) - Physics.gravity * 0.5f;
	}

	public void OnDamage(float val)
	{
		GlobalInfo.MainGameInfo.health -= val;
	}

	public void OnGrenadeAttacked()
	{
		GlobalInfo.MainGameInfo.health -= GlobalInfo.MainGameInfo.grenade_Health_Damage;
	}
	#endregion
}
