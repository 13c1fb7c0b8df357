/*
 * Checks how soldiers take damage from hits at body and head height, and from melee and grenade
 * messages under different weapon types. It also checks that each death counts once, and that a
 * grenade explosion reaches only nearby targets.
 */
using UnityEngine;
using Xunit;
using static Play;

public class EnemyTests
{
	[Fact]
	public void DamageByWeaponAndHeadShotsGrenadeAndMeleeAddGrenadeDamageDeathOnce()
	{
		Example e = Playing(0);
		AIBehaviour easy = e.soldiers[0], normal = e.soldiers[1], hard = e.soldiers[2];
		// Under the M4, a hit one unit above easy costs 20 and a hit three units above normal
		// costs 60.
		easy.OnDamage(easy.transform.position + Vector3.up);
		normal.OnDamage(normal.transform.position + Vector3.up * 3);
		Assert.Equal(80, easy.health);
		Assert.Equal(40, normal.health);

		Info.currentWeaponType = GlobalInfo.WeaponType.Aoc;
		Run(e, "wait 1");
		easy.OnDamage(easy.transform.position + Vector3.up);
		normal.OnDamage(normal.transform.position + Vector3.up * 3);
		hard.SendMessage("OnMeleeAttacked", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(56, easy.health, 3);
		Assert.Equal(-10, normal.health, 3);
		Assert.Equal(26, hard.health, 3);

		Run(e, "wait 1");
		easy.SendMessage("OnGrenadeAttacked", SendMessageOptions.DontRequireReceiver);
		// Normal is already dead, so this hit leaves its health unchanged.
		normal.OnDamage(normal.transform.position);
		Assert.Equal(-18, easy.health, 3);
		Assert.Equal(-10, normal.health, 3);
		Run(e, "wait 2.5");
		Assert.Equal(2, Info.killedNumber);
		Assert.Equal(3, e.game.levelMembers[0].transform.childCount);
		Run(e, "wait 3");
		// The kill count stays at 2 after the extra wait, and by then both dead soldiers have left
		// levelMembers[0].
		Assert.Equal(2, Info.killedNumber);
		Assert.Equal(1, e.game.levelMembers[0].transform.childCount);
		Assert.False(easy.gameObject.activeSelf);
	}

	[Fact]
	public void GrenadeOnTheGroundHitsSoldiersAndThePlayerWithinTenUnitsOnly()
	{
		Example e = Playing(0);
		Object.Instantiate(e.character.grenade, new Vector3(0, 3, 9), Quaternion.identity);
		Run(e, "wait 0.5");
		Assert.NotNull(GameObject.Find("Grenade(Clone)"));
		Run(e, "wait 1");
		Assert.True(Info.fireLaunchedFlag);
		Assert.Equal(30, e.soldiers[0].health);
		// Soldier 2 stays at 100, outside the grenade's reach.
		Assert.Equal(100, e.soldiers[2].health);
		Assert.InRange(Info.health, 45, 50);
		Assert.Null(GameObject.Find("Grenade(Clone)"));
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
	}
}
