/*
 * Builds a fresh level scene for each test, drives it with text commands such as "run", "wait 1.2"
 * or "drag 100 30", and then checks the scene, the hero controllers it finds by type, the static
 * globalManager data and the saved PlayerPrefs.txt file. start deletes the saved file, so no coins
 * or best scores carry over between tests, and then advances one 1/60 s frame. The two shared
 * command lists bring the hero to a known point: the platform edge, then a flip just before its
 * last touch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the level scene that the player builds, with the player's commands.
public class levelTests {
	/// <summary>
	/// Runs into the low block, jumps onto it and runs on to the platform's edge, where the later
	/// tests start their jump or flip.
	/// </summary>
	static readonly string[] toPlatformEdge = { "run", "wait 1.2", "jump", "wait 2", "run", "wait 1.3", "stop" };
	/// <summary>
	/// Stops one touch short: another "touch" lands the flip (the landing and level-end tests), and
	/// without it the hero falls (the fall test).
	/// </summary>
	static readonly string[] flipUntilOpening = { "flip", "touch", "wait 1.75", "touch", "wait 0.15", "touch", "wait 0.25" };

	/// <summary>
	/// The first frame reads the settings: the wide-canvas test changes renderFog between
	/// construction and this wait, and fog still ends up off.
	/// </summary>
	static levelScene start(bool free = false, bool inverted = false, bool wide = false, bool tutorial = false)
	{
		File.Delete("PlayerPrefs.txt");
		levelScene scene = new levelScene(free, inverted, wide, tutorial);
		scene.wait(1 / 60f);
		return scene;
	}

	/// <summary>
	/// Runs the commands in order; "wait" commands advance the scene's time, so later commands act
	/// on the state the earlier ones left.
	/// </summary>
	static void play(levelScene scene, params string[] commands)
	{
		foreach(string command in commands)
		{
		scene.command(command);
		}
	}

	static heroMoveController moveHero()
	{
		return UnityEngine.Object.FindObjectOfType<heroMoveController>();
	}

	/// <summary>
	/// Gives null once the flip is over, which the landing test waits for.
	/// </summary>
	static flipController flipHero()
	{
		return UnityEngine.Object.FindObjectOfType<flipController>();
	}

	/// <summary>
	/// Reads a "m:ss" timer: "1:58" gives 1 × 60 + 58 = 118.
	/// </summary>
	static int seconds(string timer)
	{
		string[] parts = timer.Split(':');
		return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
	}

	/// <summary>
	/// Notice panels keep the title in child 0, a detail line in child 1 and the points in child 2.
	/// </summary>
	static string text(Transform parent, int child)
	{
		return parent.GetChild(child).GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void levelStartAppliesSettingsClothesSpawnTimerAndWideCanvas()
	{
		// Built by hand so that renderFog can be set before the first frame applies the settings.
		File.Delete("PlayerPrefs.txt");
		levelScene scene = new levelScene(false, false, true, false);
		globalManager.settings.renderFog = "off";
		scene.wait(1 / 60f);

		Assert.False(RenderSettings.fog);
		Assert.Same(globalManager.topClothes[0].mesh, scene.level.tops[1].sharedMesh);
		Assert.Same(globalManager.footClothes[0].material, scene.level.foots[2].material);
		// A basic top over a big bottom takes body mesh 0.
		Assert.Same(scene.level.bodyMeshes[0], scene.level.bodys[0].sharedMesh);
		Vector3 hero = moveHero().transform.position;
		Assert.Equal(0, hero.z, 3);
		// 3.39 is the hero's height on the ground, the height the drop and landing tests come back
		// to.
		Assert.Equal(3.39f, hero.y, 2);
		Assert.Equal("2:00", scene.level.timerText.text);
		Assert.True(scene.level.timerText.transform.parent.gameObject.activeSelf);
		// wide is true here, giving 2200; without it the width is 1920, as the free-mode test
		// shows.
		Assert.Equal(2200, scene.level.levelCanvasScaler.referenceResolution.x);
	}

	[Fact]
	public void freeModeHidesTimerAndScore()
	{
		levelScene scene = start(free: true);

		// With the settings left unchanged, fog stays on.
		Assert.True(RenderSettings.fog);
		Assert.False(scene.level.timerText.transform.parent.gameObject.activeSelf);
		Assert.False(scene.level.textScore.transform.parent.gameObject.activeSelf);
		Assert.False(scene.level.scoreRewardPanel.activeSelf);
		Assert.Equal(1920, scene.level.levelCanvasScaler.referenceResolution.x);
	}

	[Fact]
	public void levelEndPaysCoinsKeepsBestScoreAndSavesStatistics()
	{
		levelScene scene = start();
		scene.wait(2.1f);
		// 2.1 s into the two-minute timer, two whole seconds have gone: 120 − 2 = 118.
		Assert.Equal("1:58", scene.level.timerText.text);
		play(scene, toPlatformEdge);
		play(scene, flipUntilOpening);
		// The final touch lands the flip that flipUntilOpening started.
		play(scene, "touch", "wait 2");
		Assert.Equal("37", scene.level.textScore.text);

		// Waits well past what is left on the timer, so the level ends.
		scene.wait(125);

		Assert.True(scene.level.endPage.activeSelf);
		Assert.False(scene.level.gamePage.activeSelf);
		Assert.Equal("0:00", scene.level.timerText.text);
		Assert.Equal("Level end", scene.endPageScript.titleText.text);
		Assert.Equal("37", scene.endPageScript.scoreText.text);
		// The best score shown is the saved one from before this match, 0 because start deleted
		// the file; the new best of 37 is stored for next time.
		Assert.Equal("Best 0", scene.endPageScript.bestScoreText.text);
		// 5 % of 37, truncated.
		Assert.Equal("+ 1", scene.endPageScript.coinText.text);
		Assert.Equal(1, globalManager.localPlayerStats.coinCount);
		Assert.Equal(37, globalManager.gameLevel[0].bestScore);
		Assert.Equal(37, globalManager.gameStatistics.totalScore);
		// The file holds one key=value pair per line.
		string[] saved = File.ReadAllLines("PlayerPrefs.txt");
		Assert.Contains("coinCount=1", saved);
		Assert.Contains("totalCoinsReceived=1", saved);
		Assert.Contains("gameLevelBestScores0=37", saved);
		Assert.Contains("totalScore=37", saved);
		Assert.Contains("completedMathes=1", saved);
		Assert.Contains("jumps=1", saved);
	}

	[Fact]
	public void dragTurnsTheCameraTheWayTheSettingSaysAndTheCameraFollowsTheHero()
	{
		levelScene scene = start();
		scene.command("drag 100 30");
		// The normal and inverted settings end up symmetric: a 100-pixel horizontal drag gives yaw
		// 90 − 50 = 40 or 90 + 50 = 140, and the vertical part gives pitch 20 + 5 = 25 or 20 − 5 =
		// 15.
		Assert.Equal(40, scene.cameraScript._rotY, 3);
		Assert.Equal(25, scene.cameraScript._rotX, 3);
		Vector3 fromCamera = moveHero().transform.position - scene.cameraScript.transform.position;
		// Whatever the angle, the camera stays 5 units from the hero.
		Assert.Equal(5, Math.Sqrt(fromCamera.x * fromCamera.x + fromCamera.y * fromCamera.y + fromCamera.z * fromCamera.z), 2);

		levelScene inverted = start(inverted: true);
		inverted.command("drag 100 30");
		Assert.Equal(140, inverted.cameraScript._rotY, 3);
		Assert.Equal(15, inverted.cameraScript._rotX, 3);
	}

	[Fact]
	public void runGoesTheWayTheCameraLooksStopsOnReleaseAndAtAnObstacle()
	{
		levelScene scene = start();
		// Yaw 80: the hero runs along (-cos 80, 0, sin 80).
		play(scene, "drag 20 0", "run", "wait 0.3");
		Vector3 ran = moveHero().transform.position;
		// x / z = −cos 80 / sin 80 = −0.174 / 0.985 ≈ −0.176.
		Assert.Equal(-0.176f, ran.x / ran.z, 2);
		Assert.True(ran.z > 1);
		scene.command("stop");
		Vector3 stopped = moveHero().transform.position;
		// After stop the hero holds its z, so releasing the run does not leave it sliding.
		scene.wait(0.3f);
		Assert.Equal("stay", moveHero().state);
		Assert.Equal(stopped.z, moveHero().transform.position.z, 3);

		levelScene straight = start();
		play(straight, "run", "wait 1.5");
		Assert.Equal("stay", moveHero().state);
		// Stopped 0.7 before the block's face at z = 3.
		Assert.InRange(moveHero().transform.position.z, 2.2f, 2.4f);
	}

	[Fact]
	public void jumpClimbsTheLowBlock()
	{
		levelScene scene = start();
		play(scene, "run", "wait 1.2");
		// Beside the low block the jump panel appears and the button unlocks; during the jump it
		// locks again.
		Assert.True(scene.level.letJumpPanel.activeSelf);
		Assert.Equal("unlocked", scene.jumpButton.state);
		scene.command("jump");
		Assert.Equal("lowJump", moveHero().state);
		Assert.Equal("locked", scene.jumpButton.state);
		scene.wait(2);
		Vector3 hero = moveHero().transform.position;
		// 5.39 is 2 above the ground height of 3.39, the top of the low block.
		Assert.Equal(5.39f, hero.y, 2);
		Assert.InRange(hero.z, 2.5f, 3.5f);
		Assert.Equal("stay", moveHero().state);

		// Facing the very high block the jump is offered; turned to the platform's corner, where
		// the hero stands beside its span, it is taken back.
		levelScene corner = start();
		play(corner, "drag 108 0", "run", "wait 0.6", "stop", "drag 72 0", "wait 0.2");
		Assert.Equal("unlocked", corner.jumpButton.state);
		play(corner, "drag -237 0", "wait 0.2");
		Assert.Equal("locked", corner.jumpButton.state);
	}

	[Theory]
	[InlineData(-180, new[] { "highJump", "handUp", "standUp", "stay" }, 6.89f)]
	[InlineData(180, new[] { "veryHighJump", "handUp0", "handUp", "standUp", "stay" }, 7.99f)]
	public void higherBlocksClimbThroughHangingAndStandingUp(int turn, string[] stages, float top)
	{
		levelScene scene = start();
		play(scene, "drag " + turn + " 0", "run", "wait 1.5", "jump");
		// Records each new state once, sampling every frame for 240 frames (4 s), so the list
		// holds the climb's stages in order.
		List<string> seen = new List<string> { moveHero().state };
		for(int i = 0; i < 240; i++)
		{
		scene.wait(1 / 60f);
		if(seen[seen.Count - 1] != moveHero().state) { seen.Add(moveHero().state); }
		}
		Assert.Equal(stages, seen);
		// The final heights are 3.5 and 4.6 above the ground height of 3.39.
		Assert.Equal(top, moveHero().transform.position.y, 2);
	}

	[Fact]
	public void jumpAtTheEdgeDropsTheHeroOntoTheGroundBelow()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		Assert.Equal("unlocked", scene.jumpButton.state);
		scene.command("jump");
		Assert.Equal("bottomJump", moveHero().state);
		// The drop from the edge uses gravity −25, and the normal −9.81 is back once the hero
		// lands.
		Assert.Equal(-25, Physics.gravity.y);
		scene.wait(2);
		Vector3 hero = moveHero().transform.position;
		Assert.Equal(3.39f, hero.y, 2);
		Assert.True(hero.z > 9);
		Assert.Equal("stay", moveHero().state);
		Assert.Equal(-9.81f, Physics.gravity.y, 3);
	}

	[Fact]
	public void flipSetupAtTheEdgeAndAtTheBarChangesTheFlip()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		scene.command("flip");
		Assert.All(scene.setupButtons, button => Assert.True(button.activeSelf));
		Assert.False(scene.jumpButton.gameObject.activeInHierarchy);
		// During the flip setup the camera follows one of the flip hero's body parts instead of
		// the move hero.
		Assert.Same(flipHero().transformPart[1], scene.cameraScript.targetObject);
		pkflightdll.flipOptions options = flipHero().currentFlipOptions;
		Assert.Equal(("forward", 180f, false), (options.flipSide, options.startAngle, options.isHandStay));
		// The side button steps through 0, 180 with handstand, 0 with handstand, then back to 180.
		scene.command("side");
		Assert.Equal((0f, false), (flipHero().currentFlipOptions.startAngle, flipHero().currentFlipOptions.isHandStay));
		scene.command("side");
		Assert.Equal((180f, true), (flipHero().currentFlipOptions.startAngle, flipHero().currentFlipOptions.isHandStay));
		Assert.Same(scene.level.spriteSideJump[0], scene.level.gamebuttonObjects[2].sprite);
		// rotate switches the side to back; trick2 skips blansh because trick1 has just taken it,
		// so it lands on basicGroup.
		play(scene, "rotate", "trick1", "trick2");
		options = flipHero().currentFlipOptions;
		Assert.Equal(("back", "blansh", "basicGroup"), (options.flipSide, options.firstTrick, options.twoTrick));
		Assert.Same(scene.level.bigButtonImages[2], scene.level.bigButtonImage.sprite);

		levelScene bar = start();
		// A −360 drag turns the hero half a circle, toward the bar, instead of toward the block.
		play(bar, "drag -360 0", "run", "wait 0.4", "stop", "wait 0.1", "flip");
		Assert.True(flipHero().currentFlipOptions.isHorizontalBar);
		Vector3 turn = flipHero().currentFlipOptions.rotateDirection;
		bar.command("side");
		Assert.True(flipHero().currentFlipOptions.isMoon);
		// Choosing the moon flip reverses the x part of the turn axis.
		Assert.Equal(-turn.x, flipHero().currentFlipOptions.rotateDirection.x);
	}

	[Fact]
	public void trickCyclingSkipsLockedTricksTheOtherTrickAndTwistAsSecond()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		scene.command("flip");
		List<string> first = new List<string>();
		for(int i = 0; i < 3; i++)
		{
		scene.command("trick1");
		first.Add(flipHero().currentFlipOptions.firstTrick);
		}
		// Locked tricks are left out, so three presses go through the three unlocked choices.
		Assert.Equal(new[] { "blansh", "pike", "basicGroup" }, first);

		// With two more entries unlocked, the second trick's cycle gains open, skips basicGroup
		// because it is the first trick now, and ends at none.
		globalManager.localPlayerStats.heroSkills.trick[2].unlocked = true;
		globalManager.localPlayerStats.heroSkills.trick[4].unlocked = true;
		List<string> second = new List<string>();
		for(int i = 0; i < 4; i++)
		{
		scene.command("trick2");
		second.Add(flipHero().currentFlipOptions.twoTrick);
		}
		Assert.Equal(new[] { "blansh", "open", "pike", "none" }, second);
		Assert.Same(scene.level.spriteFlip[0], scene.level.gamebuttonObjects[5].sprite);
	}

	[Fact]
	public void landedFlipScoresShowsTheNoticeAndHandsBackToTheMoveHero()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		// A second touch within the wind-up's lock is ignored; the wait is two frames shorter, so the
		// jump touch comes at the same frame as in flipUntilOpening.
		play(scene, "flip", "touch", "touch");
		// Only the first touch counted.
		Assert.Equal(1, flipHero().numberTouch);
		play(scene, "wait 1.72", "touch", "wait 0.15", "touch", "wait 0.25", "touch");
		// The big button stays locked while the landing plays.
		Assert.Equal("locked", scene.bigButton.state);
		// While the landing plays, the foot is pulled onto the ground's top at y = 1.
		float foot = 0;
		while(flipHero() != null)
		{
		foot = flipHero().rightStopaHero.position.y;
		scene.wait(1 / 60f);
		}
		Assert.Equal(1.07f, foot, 1);
		scene.wait(0.5f);

		Assert.Null(flipHero());
		Vector3 hero = moveHero().transform.position;
		Assert.Equal(3.39f, hero.y, 2);
		Assert.True(hero.z > 10);
		// The camera follows the move hero again.
		Assert.Same(moveHero().transform, scene.cameraScript.targetObject);
		Assert.Equal("unlocked", scene.bigButton.state);
		// basicGroup 10 × (1 flip + height 2.4) = 34, and combo 1 adds 10 %.
		Assert.Equal("37", scene.level.textScore.text);
		Transform notice = scene.level.notificFlipPanel.transform;
		Assert.Equal(("FLIP", "Height 2.4", "+ 37"), (text(notice, 0), text(notice, 1), text(notice, 2)));
		Assert.Equal("Combo 1", text(scene.level.comboNotificationPanel.transform, 0));
		Assert.Equal(1, globalManager.gameStatistics.jumps);
	}

	[Fact]
	public void fallCostsFifteenSecondsLosesTheComboAndReturnsTheHeroToTheTakeOff()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		Vector3 takeOff = moveHero().transform.position;
		// A combo of 2 is set so that the fall can be seen to clear it.
		scene.level.combo = 2;
		play(scene, flipUntilOpening);
		// Read right after the last touch, so the difference covers the fall's penalty and the
		// time that passes.
		int before = seconds(scene.level.timerText.text);
		scene.wait(1);

		Assert.True(scene.level.currentRagdollObject.activeSelf);
		// The camera follows the ragdoll's first child while the fallen body lies there.
		Assert.Same(scene.level.currentRagdollObject.transform.GetChild(0), scene.cameraScript.targetObject);
		Assert.Equal(0, scene.level.combo);
		Assert.False(scene.level.comboNotificationPanel.activeSelf);
		Transform notice = scene.level.notificFlipPanel.transform;
		Assert.Equal(("Fall", "- 0:15"), (text(notice, 0), text(notice, 2)));
		Assert.Equal(1, globalManager.gameStatistics.falls);
		scene.wait(1.2f);
		// 15 s for the fall and two or three ticks of the timer, which runs faster during the flip.
		Assert.InRange(before - seconds(scene.level.timerText.text), 17, 18);

		scene.wait(1.5f);
		Assert.Null(flipHero());
		// After the fall the hero stands exactly where it took off.
		Assert.Equal(takeOff, moveHero().transform.position);
		Assert.Equal("unlocked", scene.bigButton.state);
	}

	[Fact]
	public void headFirstContactFallsWithBloodWhereTheHeadHit()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		// Touching at 0.3 s instead of 0.15 s makes the head hit the ground first.
		play(scene, "flip", "touch", "wait 1.75", "touch", "wait 0.3", "touch", "wait 2");

		Assert.True(scene.level.bloodParticle.isPlaying);
		// The blood appears near the ground's top at y = 1, where the head hit.
		Assert.InRange(scene.level.bloodParticle.transform.position.y, 0.9f, 1.5f);
		Assert.True(scene.level.currentRagdollObject.activeSelf);
		Assert.Equal(1, globalManager.gameStatistics.falls);
	}

	[Fact]
	public void flipPointsAreTricksTimesFlipsPlusHeightWithTheComboBonus()
	{
		levelScene scene = start();
		scene.level.combo = 3;
		// 105 × 1.3 = 136.5, truncated to 136; with combo 0 the points are only truncated, 105.7
		// to 105.
		Assert.Equal(136, scene.level.calculateCombo(105));
		scene.level.combo = 0;
		Assert.Equal(105, scene.level.calculateCombo(105.7f));

		// basicGroup alone: 10 × (2 + 1.5) = 35, and the first combo step makes it 38.
		scene.level.notificFlipInfo(2, 1.5f);
		Assert.Equal("38", scene.level.textScore.text);
		Assert.Equal("DOUBLE FLIP", text(scene.level.notificFlipPanel.transform, 0));
		// 10 × (3 + 0.5) = 35, with combo 2: 42.
		scene.level.notificFlipInfo(3, 0.5f);
		Assert.Equal("80", scene.level.textScore.text);
		Assert.Equal("TRIPLE FLIP", text(scene.level.notificFlipPanel.transform, 0));
		Assert.Equal("+ 20%", text(scene.level.comboNotificationPanel.transform, 1));
		// Maximum height keeps the larger of 1.5 and 0.5.
		Assert.Equal((1, 1, 1.5f), (globalManager.gameStatistics.doubleFlips, globalManager.gameStatistics.tripleFlips, globalManager.gameStatistics.maximumHeight));
	}

	[Fact]
	public void pauseHoldsTheFlightAndTheTimerAndResumeRestoresTheMotion()
	{
		levelScene scene = start();
		play(scene, toPlatformEdge);
		play(scene, flipUntilOpening);
		flipController flip = flipHero();
		// The velocity is saved before the pause, to compare with the velocity after resume.
		Vector3 motion = flip.rigidbodyTaz.velocity;
		scene.command("pause");
		Vector3 held = flip.tazHero.position;
		string timer = scene.level.timerText.text;
		// The pause page shares the end page's fields, and its score shows 0.
		Assert.Equal(("Pause", "0"), (scene.endPageScript.titleText.text, scene.endPageScript.scoreText.text));
		scene.wait(2);
		Assert.Equal(held, flip.tazHero.position);
		Assert.Equal(timer, scene.level.timerText.text);
		// The pause holds the flight by making the body kinematic.
		Assert.True(flip.rigidbodyTaz.isKinematic);

		scene.command("resume");
		Assert.False(scene.level.endPage.activeSelf);
		Assert.False(scene.endPageScript.onPause);
		Assert.Equal(motion.z, flip.rigidbodyTaz.velocity.z, 2);
		// Less one frame of gravity.
		Assert.Equal(motion.y, flip.rigidbodyTaz.velocity.y, 0.25);
		Assert.NotEqual(held, flip.tazHero.position);
	}

	[Fact]
	public void tutorialCountsCameraTurnsAndMovesOnAtItsSteps()
	{
		levelScene scene = start(tutorial: true);
		scene.command("drag 40 -10");
		// The tutorial stores the horizontal drag of 40 as cameraRotX and the size of the vertical
		// drag, 10 from −10, as cameraRotY.
		Assert.Equal((40f, 10f), (scene.tutorial.cameraRotX, scene.tutorial.cameraRotY));

		// Starting at step 3, reaching the low block moves the tutorial on to step 4.
		scene.tutorial.tutorialProgress = 3;
		play(scene, "run", "wait 1.2");
		Assert.Equal(4, scene.tutorial.tutorialProgress);
		Assert.True(scene.level.letJumpPanel.activeSelf);
		// The buttons are the tutorial's to unlock.
		Assert.Equal("locked", scene.jumpButton.state);
	}

	[Fact]
	public void soundsPlayThroughAudioEffects()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Sound calls write lines like "sound name volume" to the console, so the output is
		// captured here.
		Console.SetOut(output);
		try
		{
		levelScene scene = start();
		play(scene, "run", "wait 0.5", "pause");
		}
		finally
		{
		// Restored in finally, so a failing run cannot leave later tests writing into this buffer.
		Console.SetOut(console);
		}
		// Running plays steps at volume 0.005, and the pause plays a click at 1.
		Assert.Contains("sound step 0.005", output.ToString());
		Assert.Contains("sound click 1", output.ToString());
	}
}
