/*
 * On any collision the grenade marks the fight as started and spawns an explosion at the first
 * contact point. It then sends OnGrenadeAttacked to every AI or main player collider within 10
 * units and destroys itself.
 */
using UnityEngine;

public class GrenadeBehaviour : MonoBehaviour 
{
	private AudioSource audioSource;

	public GameObject explosion;

	void Start () {
		
	}

	void Update () {
		
	}

	void OnCollisionEnter(Collision col)
	{
		GlobalInfo.MainGameInfo.fireLaunchedFlag = true;

		Instantiate (explosion, col.contacts[0].point, Quaternion.identity);

		Collider[] cols = Physics.OverlapSphere(col.contacts[0].point, 10f);
		
		foreach (Collider enemyCol in cols) {
			if(enemyCol.CompareTag("AIPlayer") || enemyCol.CompareTag("MainPlayer")) {
				enemyCol.SendMessage("OnGrenadeAttacked", SendMessageOptions.DontRequireReceiver);
			}
		}

		Destroy (this.gameObject);
		Resources.UnloadUnusedAssets ();
	}
}
