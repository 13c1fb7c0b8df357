/*
 * Checks the mission flow end to end: start positions and loadout, the briefing and how a tap
 * skips it, pausing by button or Escape, stick input, the crosshair, and the firing cadence of
 * both weapons. It also covers melee, soldier alerting, winning, the result buttons and the HUD
 * labels. Each test builds a mission through Mission or Playing and feeds commands such as wait,
 * tap, press, click, key and axis. It then asserts on global state, panels, and the printed sound
 * and ad lines.
 */
using UnityEngine;
using Xunit;
using static Play;

public class MissionTests
{
	[Fact]
	public void MissionStartsOnItsPositionsWithLoadoutAndBriefing()
	{
		// Mission index 2 takes element 2 of both the player and camera start arrays.
		Example e = Mission(2, "wait 1");
		Assert.Equal(e.game.initPos[2].position, e.game.mainCharacter.position);
		Assert.Equal(e.game.cameraInitPos[2].position, e.game.mainCameraHandler.position);
		Assert.Equal(GlobalInfo.WeaponType.M4, Info.currentWeaponType);
		Assert.Equal(30, Info.currentBulletCount);
		Assert.Equal(3, Info.currentGrenadeCount);
		Assert.Equal(9999, Info.gameTime);
		Assert.True(e.game.missionBriefingsUI[2].activeSelf && e.game.missionBriefingsCam[2].activeSelf);
		Assert.False(e.game.mainUIPanel.activeSelf || e.touch.gameObject.activeSelf);
	}

	[Fact]
	public void BriefingHandsOverAfterTenAndAHalfSeconds()
	{
		Example e = Mission(1, "wait 10.4");
		Assert.True(Info.pauseFlag);
		Assert.False(e.game.mainCharacter.gameObject.activeSelf);
		// Between 10.4 and 10.6 seconds the briefing ends: pause clears, the player and mission
		// members appear, the controller and camera rig turn on, and the label shows the index
		// plus one.
		Run(e, "wait 0.2");
		Assert.False(Info.pauseFlag);
		Assert.True(e.game.mainCharacter.gameObject.activeSelf && e.game.levelMembers[1].activeSelf);
		Assert.True(e.game.mainCharacter.GetComponent<com.ootii.AI.Controllers.AdventureController>().enabled);
		Assert.True(e.game.cameraHandler.GetComponent<com.ootii.Cameras.AdventureRig>().enabled);
		Assert.True(e.game.mainUIPanel.activeSelf && e.touch.gameObject.activeSelf);
		Assert.Equal("Mission 2", e.game.missionNumber.text);
	}

	[Fact]
	public void TapSkipsTheBriefingWhichDoesNotRunAgain()
	{
		Example e = Mission(0, "wait 2", "tap");
		Assert.False(Info.pauseFlag);
		Assert.True(e.game.levelMembers[0].activeSelf && e.game.mainUIPanel.activeSelf);
		Assert.Equal("Mission 1", e.game.missionNumber.text);
		// Ten seconds after a manual pause the game is still paused, so the skipped briefing has
		// not restarted and unpaused it.
		Run(e, "click OnPauseButtonClicked", "wait 10");
		Assert.True(Info.pauseFlag);
		Assert.False(e.game.mainUIPanel.activeSelf);
	}

	[Fact]
	public void EscapePausesWithAnAdAndResumesHalfASecondLater()
	{
		Example e = Playing(0);
		Assert.Contains("ad: place 2", Run(e, "key Escape"));
		Assert.True(Info.pauseFlag && e.game.pausePanel.activeSelf && e.game.backgroundPanel.activeSelf);
		Assert.False(e.game.mainUIPanel.activeSelf);
		Run(e, "wait 1");
		Assert.Equal(1, e.game.pausePanel.GetComponent<TweenAlpha>().value);
		// A second Escape plays the button sound, but the game only unpauses about half a second
		// later.
		Assert.Contains("sound: buttonSound", Run(e, "key Escape"));
		Assert.True(Info.pauseFlag);
		Run(e, "wait 0.6");
		Assert.False(Info.pauseFlag || e.game.pausePanel.activeSelf);
		Assert.True(e.game.mainUIPanel.activeSelf);
	}

	[Fact]
	public void StickAxesSetSpeedsAndTheRunningSound()
	{
		Example e = Playing(0);
		// Traced values: a horizontal axis of 1 gives a character speed of 0.5, Mouse X 20 gives
		// 1, and Mouse Y 5 gives 0.5.
		Assert.Contains("sound: human_running_Sound", Run(e, "axis Horizontal 1", "axis Mouse X 20", "axis Mouse Y 5"));
		Assert.Equal(0.5f, Info.chHor_Speed);
		Assert.Equal(1, Info.scrHor_Speed);
		Assert.Equal(0.5f, Info.scrVer_Speed, 3);
		Run(e, "axis Horizontal 0");
		Assert.False(e.mainCamera.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void CrosshairShowsRedOnASoldierWhiteElsewhere()
	{
		Example e = Playing(0, "click OnAimPressed", "look 0 1.5 15");
		Assert.True(e.game.aimSprite.activeSelf);
		// A green channel of 0.1 marks the red crosshair over a soldier, while white has 1.
		Assert.Equal(0.1f, e.game.aimSprite.GetComponent<UISprite>().color.g);
		Run(e, "look 0 0 5");
		Assert.Equal(1, e.game.aimSprite.GetComponent<UISprite>().color.g);
		Run(e, "click OnAimPressed");
		Assert.False(e.game.aimSprite.activeSelf);
	}

	[Fact]
	public void HeldFireSpendsARoundEveryPointThreeSecondsAndHits()
	{
		Example e = Playing(0, "look 0 1.5 15");
		// One second of held fire spends three rounds and takes the soldier from 100 to 40, at 20
		// per hit.
		Assert.Contains("sound: human_m16_singleShot", Run(e, "press FireButton", "wait 1"));
		Assert.Equal("27/30", e.game.bulletAmmo_Label.text);
		Assert.Equal(40, e.soldiers[0].health);
		// Each of the three other aim points is held for 0.4 seconds, longer than the 0.3 second
		// cadence, and leaves its own impact effect.
		Run(e, "look 6 1 10", "wait 0.4", "look -6 1 10", "wait 0.4", "look 0 0 5", "wait 0.4");
		Assert.NotNull(GameObject.Find("MetalImpact(Clone)"));
		Assert.NotNull(GameObject.Find("WoodImpact(Clone)"));
		Assert.NotNull(GameObject.Find("ConcreteImpact(Clone)"));
	}

	[Fact]
	public void PistolFiresOncePerReleaseAtMostOnceASecond()
	{
		Example e = Playing(0, "click OnSwitchWeapon", "wait 1.1", "look 0 1.5 15", "press FireButton", "wait 1", "release FireButton");
		Assert.Equal("6/7", e.game.bulletAmmo_Label.text);
		Assert.Equal(60, e.soldiers[0].health);
		// A second press within the same second fires nothing; after a one second wait the pistol
		// fires again.
		Run(e, "press FireButton", "release FireButton");
		Assert.Equal("6/7", e.game.bulletAmmo_Label.text);
		Run(e, "wait 1", "press FireButton", "release FireButton");
		Assert.Equal("5/7", e.game.bulletAmmo_Label.text);
	}

	[Fact]
	public void MeleeStrikesTheFirstSoldierInFront()
	{
		Example e = Playing(0);
		e.soldiers[0].transform.position = new Vector3(0, 0, 3);
		e.soldiers[2].transform.position = new Vector3(1, 0, 3);
		Assert.Contains("sound: human_meleeAttacking", Run(e, "click OnMeleeAttacking"));
		// Only the soldier straight ahead at (0, 0, 3) loses 70, and the one at (1, 0, 3) is
		// untouched.
		Assert.Equal(30, e.soldiers[0].health);
		Assert.Equal(100, e.soldiers[2].health);
	}

	[Fact]
	public void SoldiersWakeOnAShotTurnChaseFireAndStopWhilePaused()
	{
		Example e = Playing(0, "look 0 0 5", "press FireButton", "release FireButton", "wait 0.1");
		float before = e.soldiers[1].transform.position.magnitude;
		Run(e, "wait 1");
		foreach(AIBehaviour soldier in e.soldiers)
		{
			Vector3 toPlayer = Vector3.zero - soldier.transform.position;
			Assert.True(soldier.findEnemy);
			Assert.True(Vector3.Angle(soldier.transform.forward, new Vector3(toPlayer.x, 0, toPlayer.z)) < 1);
		}
		// After one second, soldier 1 has come more than two units closer to the player at the
		// origin.
		Assert.True(e.soldiers[1].transform.position.magnitude < before - 2);

		Run(e, "click OnPauseButtonClicked");
		Vector3 runner = e.soldiers[1].transform.position;
		float health = Info.health;
		Run(e, "wait 2");
		Assert.Equal(runner, e.soldiers[1].transform.position);
		Assert.Equal(health, Info.health);
		// Escape resumes from the button pause, and within four seconds the soldiers move again
		// and the player loses health.
		Run(e, "key Escape", "wait 4");
		Assert.True(e.game.healthBar.value < health / 100);
		Assert.True(e.soldiers[1].transform.position.magnitude < runner.magnitude - 2);
	}

	[Fact]
	public void ClearedMissionShowsTheClearPanelAndAdvancesAfterFourTheComingSoonPanel()
	{
		Example e = Playing(0);
		KillAll(e);
		string printed = Run(e, "wait 10");
		Assert.Contains("ad: place 3", printed);
		Assert.Contains("sound: levelSuccess", printed);
		Assert.True(e.game.clearPanel.activeSelf);
		Assert.False(e.game.mainUIPanel.activeSelf);
		Assert.Equal(1, Info.currentMission);

		// In mission index 4, the win first shows the final briefing and only after another ten
		// seconds the coming soon panel, with the mission index kept at 4.
		e = Playing(4);
		KillAll(e);
		Run(e, "wait 10");
		Assert.True(e.game.finalMissionBriefingObject.activeSelf);
		Assert.False(e.game.comingSoonPanel.activeSelf);
		Run(e, "wait 10");
		Assert.True(e.game.comingSoonPanel.activeSelf);
		Assert.Equal(4, Info.currentMission);
	}

	[Fact]
	public void ResultButtonsSaveMaxLevelsAndLoadTheirScenes()
	{
		PlayerPrefs.SetInt("MaxLevels", 0);
		Example e = Playing(0);
		KillAll(e);
		Run(e, "wait 10", "click OnReplayButtonPressed", "wait 1");
		// Replay after a win reloads scene 3 with the mission index left at 0, while MaxLevels
		// rises to 1.
		Assert.Equal(3, Application.levelToLoad);
		Assert.Equal(0, Info.currentMission);
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevels"));

		e = Playing(0);
		KillAll(e);
		Run(e, "wait 10", "click OnNextLevelPressed", "wait 1");
		Assert.Equal(3, Application.levelToLoad);
		Assert.Equal(1, Info.currentMission);

		// Leaving for the main menu from mission index 3 loads scene 1 and stores MaxLevels 3,
		// without a win.
		e = Playing(3, "click OnMainMenuButtonPressed", "wait 1");
		Assert.Equal(1, Application.levelToLoad);
		Assert.Equal(3, PlayerPrefs.GetInt("MaxLevels"));
	}

	[Fact]
	public void HudShowsAmmoGrenadesTimeHealthScoreAndMiniMap()
	{
		Example e = Playing(0);
		Info.killedNumber = 2;
		Info.health = 75;
		e.game.miniMap.SetActive(false);
		Run(e, "key B");
		Assert.Equal("30/30", e.game.bulletAmmo_Label.text);
		Assert.Equal("2", e.game.grenadeAmmo_Label.text);
		Assert.Equal("9998", e.game.time_Label.text);
		Assert.Equal(0.75f, e.game.healthBar.value);
		// Two kills give a score of 40, 20 per kill, and key B turns the disabled mini map back
		// on.
		Assert.Equal("40", e.game.scoreLabel.text);
		Assert.True(e.game.miniMap.activeSelf);
	}

	[Fact]
	public void TimerLabelNeverGoesBelowZero()
	{
		Example e = Playing(0);
		Info.gameTime = -5;
		Run(e, "wait 0.1");
		Assert.Equal("0", e.game.time_Label.text);
	}

	[Fact]
	public void EscapeIsIgnoredAfterAWin()
	{
		Example e = Playing(0);
		KillAll(e);
		Run(e, "wait 10", "key Escape");
		Assert.False(e.game.pausePanel.activeSelf);
	}

	[Fact]
	public void ReplayWithoutAWinKeepsTheMission()
	{
		Example e = Playing(2, "click OnReplayButtonPressed", "wait 1");
		Assert.Equal(3, Application.levelToLoad);
		Assert.Equal(2, Info.currentMission);
	}
}
