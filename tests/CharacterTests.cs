/*
 * Checks the player's own actions in a running mission: emptying and reloading the magazine,
 * switching to the pistol, sitting, throwing grenades, and failing on zero health or time. Each
 * test starts from Playing, which skips the briefing, then drives the scene with commands and
 * reads global state, HUD labels and soldier health.
 */
using UnityEngine;
using Xunit;
using static Play;

public class CharacterTests
{
	[Fact]
	public void EmptyMagazineReloadsAndFiringWorksAgainOnceTheReloadIsOver()
	{
		Example e = Playing(0, "look 0 1.5 15");
		// A reload click with a full magazine starts no reload and prints no reload sound.
		Assert.DoesNotContain("human_reloading", Run(e, "click OnReloadButtonPressed"));
		Assert.False(Info.reloading);

		// Raised to 1000 so the soldier survives the whole magazine: 30 hits of 20 each take it to
		// 400, as checked below.
		e.soldiers[0].health = 1000;
		Assert.Contains("sound: human_reloading", Run(e, "press FireButton", "wait 9.5"));
		Assert.Equal("30/30", e.game.bulletAmmo_Label.text);
		Assert.Equal(400, e.soldiers[0].health);
		// Pressing again half a second later spends nothing, since the reload is still running.
		Run(e, "release FireButton", "press FireButton", "wait 0.5");
		Assert.Equal("30/30", e.game.bulletAmmo_Label.text);
		Run(e, "wait 2", "release FireButton", "press FireButton", "wait 1");
		Assert.False(Info.reloading);
		Assert.Equal("27/30", e.game.bulletAmmo_Label.text);
	}

	[Fact]
	public void SwitchToThePistolAndBack()
	{
		Example e = Playing(0, "click OnSwitchWeapon");
		Assert.Equal(GlobalInfo.WeaponType.White_Eage, Info.currentWeaponType);
		Assert.Equal("7/7", e.game.bulletAmmo_Label.text);
		Run(e, "wait 1.1", "click OnSwitchWeapon");
		Assert.Equal(GlobalInfo.WeaponType.M4, Info.currentWeaponType);
		Assert.Equal("30/30", e.game.bulletAmmo_Label.text);
	}

	[Fact]
	public void SittingDropsAimAndFireAndTheNextPressStands()
	{
		Example e = Playing(0, "look 0 0 5", "click OnAimPressed", "click OnSitPressed");
		Assert.True(Info.sitFlag);
		Assert.False(Info.aimFlag || e.game.aimSprite.activeSelf);
		Vector3 target = Info.targetPos;
		Run(e, "look 0 1.5 15", "press FireButton", "wait 1", "release FireButton");
		Assert.Equal("30/30", e.game.bulletAmmo_Label.text);
		Assert.Equal(target, Info.targetPos);
		Run(e, "click OnSitPressed");
		Assert.False(Info.sitFlag);
	}

	[Fact]
	public void ThrownGrenadeLowersTheCountAndHitsTheSoldierNoneAtZero()
	{
		Example e = Playing(0, "look 0 1.5 15", "click OnGrenadeThrow");
		Assert.Equal("1", e.game.grenadeAmmo_Label.text);
		Assert.NotNull(GameObject.Find("Grenade(Clone)"));
		Run(e, "wait 1.5");
		Assert.Equal(30, e.soldiers[0].health);
		// The second throw spends the last grenade; the third, at zero, leaves the count at 0 and
		// creates no grenade.
		Run(e, "click OnGrenadeThrow", "wait 1.5", "click OnGrenadeThrow");
		Assert.Equal("0", e.game.grenadeAmmo_Label.text);
		Assert.Null(GameObject.Find("Grenade(Clone)"));
	}

	[Fact]
	public void NoHealthOrNoTimeFailsTheMission()
	{
		Example e = Playing(0);
		Info.health = 0;
		string printed = Run(e, "wait 1.1");
		Assert.False(e.game.mainCharacter.gameObject.activeSelf);
		Assert.True(e.game.level_Fails_no_Health.gameObject.activeSelf && Info.levelFail);
		Assert.False(e.game.failPanel.activeSelf);
		printed += Run(e, "wait 3");
		Assert.True(e.game.failPanel.activeSelf);
		// Splitting on a string yields two parts only when it occurs exactly once, so the ad and
		// the failure sound each come once across both waits.
		Assert.Equal(2, printed.Split("ad: place 3").Length);
		Assert.Equal(2, printed.Split("sound: levelFailure").Length);

		e = Playing(0);
		Info.gameTime = 1.5f;
		Run(e, "wait 1.1");
		Assert.True(e.game.level_Fails_no_Time.gameObject.activeSelf);
		Run(e, "wait 3");
		Assert.True(e.game.failPanel.activeSelf);
	}
}
