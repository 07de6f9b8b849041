using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using pkflightdll;

// The level scene built in code with blank placeholder art, and the presses a player makes on it.
// The ground's top is at y = 1. The hero starts on it facing +z. Ahead stands the low block (2 high), which is also the
// raised platform whose far edge at z = 9 drops onto open ground; to the right (+x) the high block
// (3.5), to the left (-x) the very high block (4.6), and behind (-z) the horizontal bar.
public class levelScene {
	public levelManager level;
	public cameraController cameraScript;
	public joustick joystick;
	public gameButton bigButton;
	public gameButton jumpButton;
	public gameButton flipButton;
	public GameObject[] setupButtons = new GameObject[4];
	public GameObject pauseButton;
	public endPage endPageScript;
	public tutorialManager tutorial;
	public GameObject moveHeroPrefab;
	public GameObject flipHeroPrefab;

	public levelScene(bool free, bool inverted, bool wide, bool withTutorial)
	{
		setGlobals(free, inverted, wide);
		Engine.Reset();
		buildScene(withTutorial);
	}

	// As the menu sets it: one level, level 0, three tricks unlocked and one item in each catalogue.
	void setGlobals(bool free, bool inverted, bool wide)
	{
		globalManager.selectedLevel = new levelSelection { mode = free ? "free" : "time", index = 0 };
		globalManager.settings = new gameSettings { renderFog = "on", cameraInverted = inverted };
		globalManager.gameLevel = new levelRecord[] { new levelRecord() };
		globalManager.gameStatistics = new statistics();
		globalManager.localPlayerStats = new playerStats();
		globalManager.localPlayerStats.heroSkills.trick[0].unlocked = true;
		globalManager.localPlayerStats.heroSkills.trick[1].unlocked = true;
		globalManager.localPlayerStats.heroSkills.trick[3].unlocked = true;
		globalManager.localPlayerStats.heroSkills.flipSpeed = 1;
		globalManager.localPlayerStats.heroSkills.jumpPower = 1;
		globalManager.topClothes = new clothItem[] { new clothItem { type = clothType.basic, mesh = new Mesh { name = "top" }, material = new Material { name = "top" } } };
		globalManager.bottomClothes = new clothItem[] { new clothItem { type = clothType.big, mesh = new Mesh { name = "bottom" }, material = new Material { name = "bottom" } } };
		globalManager.footClothes = new clothItem[] { new clothItem { type = clothType.basic, mesh = new Mesh { name = "foot" }, material = new Material { name = "foot" } } };
		Screen.width = wide ? 2340 : 1920;
		Screen.height = 1080;
	}

	static GameObject node(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	static GameObject box(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = node(name, parent, position, typeof(BoxCollider));
		go.GetComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject ui(string name, Transform parent, params Type[] components)
	{
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		components.CopyTo(all, 1);
		GameObject go = new GameObject(name, all);
		go.transform.parent = parent;
		return go;
	}

	static Sprite[] sprites(string name, int count)
	{
		Sprite[] list = new Sprite[count];
		for(int i = 0; i < count; i++)
		{
		list[i] = new Sprite { name = name + i };
		}
		return list;
	}

	// Body, foot, bottom and top meshes of a hero, as children of parent.
	static SkinnedMeshRenderer mesh(string name, Transform parent)
	{
		return node(name, parent, parent.position, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
	}

	void buildScene(bool withTutorial)
	{
		GameObject cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(cameraController), typeof(Blur));
		cameraObject.tag = "MainCamera";
		cameraScript = cameraObject.GetComponent<cameraController>();
		cameraScript.rotateSpeed = 0.5f;
		cameraScript._rotY = 90;
		cameraScript._rotX = 20;

		box("ground", null, new Vector3(0, 0.5f, 0), new Vector3(60, 1, 60));
		box("platform", null, new Vector3(0, 2, 6), new Vector3(4, 2, 6));
		box("highBlock", null, new Vector3(6, 2.75f, 0), new Vector3(4, 3.5f, 4));
		box("veryHighBlock", null, new Vector3(-6, 3.3f, 0), new Vector3(4, 4.6f, 4));
		GameObject barArea = box("horizontalBarArea", null, new Vector3(0, 3.1f, -4), new Vector3(3, 4.2f, 0.6f));
		barArea.tag = "horizontalBar";
		barArea.GetComponent<BoxCollider>().isTrigger = true;
		horizontalBar barScript = barArea.AddComponent<horizontalBar>();
		barScript.horizontalBarTransf = box("bar", barArea.transform, new Vector3(0, 5, -4), new Vector3(3, 0.1f, 0.1f)).transform;
		barScript.isZ = true;

		GameObject sounds = new GameObject("audioEffects", typeof(AudioSource), typeof(audioEffects));
		AudioClip[] clips = new AudioClip[8];
		string[] clipNames = { "click", "step", "jump", "land", "landing", "touch", "fall", "levelEnd" };
		for(int i = 0; i < clips.Length; i++)
		{
		clips[i] = new AudioClip { name = clipNames[i] };
		}
		sounds.GetComponent<audioEffects>().effectClips = clips;
		new GameObject("deviceOptimizer", typeof(deviceOptimizer));

		GameObject levelObject = new GameObject("levelManager", typeof(levelManager));
		level = levelObject.GetComponent<levelManager>();
		level.maxTimer = 120000;
		level.startInstancePoint = new Vector3(0, 3.39f, 0);
		level.bloodProjectorsMax = 3;
		level.levelWaters = new GameObject[0];
		level.bloodProjectorBasic = new GameObject("bloodProjector");
		level.bloodProjector2Basic = new GameObject("bloodProjector2");
		level.bloodParticle = new GameObject("bloodParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		level.bodyMeshes = new Mesh[] { new Mesh { name = "bodyBasicBig" }, new Mesh { name = "bodyBigBig" }, new Mesh { name = "bodyBigBasic" }, new Mesh { name = "bodyBasicBasic" } };
		level.bigButtonImages = sprites("bigButton", 9);
		level.spriteSideJump = sprites("sideJump", 4);
		level.spriteSideFlip = sprites("sideFlip", 2);
		level.spriteFlip = sprites("flip", 6);

		buildUi();
		moveHeroPrefab = buildMoveHero();
		level.moveHero = moveHeroPrefab;
		flipHeroPrefab = buildFlipHero();
		level.flipHero = flipHeroPrefab;

		if(withTutorial)
		{
		tutorial = new GameObject("tutorialManager", typeof(tutorialManager)).GetComponent<tutorialManager>();
		tutorial.tutorialProgress = 1;
		level.tutorialManagerLocal = tutorial;
		}
	}

	void buildUi()
	{
		GameObject canvas = ui("canvas", null, typeof(CanvasScaler));
		level.levelCanvasScaler = canvas.GetComponent<CanvasScaler>();
		level.levelCanvasScaler.referenceResolution = new Vector2(1920, 1080);

		level.gamePage = ui("gamePage", canvas.transform);
		Transform page = level.gamePage.transform;
		level.timerText = ui("timer", ui("timerPanel", page).transform, typeof(Text)).GetComponent<Text>();
		level.textScore = ui("score", ui("scorePanel", page).transform, typeof(Text)).GetComponent<Text>();
		level.textScore.text = "0";
		level.scoreRewardPanel = ui("scoreRewardPanel", page);
		level.letJumpPanel = ui("letJumpPanel", page);
		level.letJumpPanel.SetActive(false);
		level.letFlipPanel = ui("letFlipPanel", page);
		level.letFlipPanel.SetActive(false);
		joystick = ui("joystick", page, typeof(joustick)).GetComponent<joustick>();
		level.levelJoustick = joystick;
		pauseButton = ui("pauseButton", page, typeof(Image));

		bigButton = button("bigButton", page, "unlocked");
		level.gameButtonBig = bigButton;
		level.bigButtonImage = bigButton.buttonImage;
		jumpButton = button("jumpButton", page, "locked");
		level.gameButtonSmallJump = jumpButton;
		flipButton = button("flipButton", page, "locked");
		level.gameButtonSetFlip = flipButton;
		// Each icon sits inside its button: jump, flip, then side, rotate, first and second trick.
		level.gamebuttonObjects[0] = ui("icon", jumpButton.transform, typeof(Image)).GetComponent<Image>();
		level.gamebuttonObjects[1] = ui("icon", flipButton.transform, typeof(Image)).GetComponent<Image>();
		string[] setupNames = { "sideButton", "rotateButton", "trick1Button", "trick2Button" };
		for(int i = 0; i < 4; i++)
		{
		setupButtons[i] = ui(setupNames[i], page, typeof(Image));
		level.gamebuttonObjects[i + 2] = ui("icon", setupButtons[i].transform, typeof(Image)).GetComponent<Image>();
		setupButtons[i].SetActive(false);
		}

		level.comboNotificationPanel = ui("comboPanel", page);
		ui("comboText", level.comboNotificationPanel.transform, typeof(Text));
		ui("comboPercent", level.comboNotificationPanel.transform, typeof(Text));
		ui("comboIcon", level.comboNotificationPanel.transform, typeof(Image));
		level.comboNotificationPanel.SetActive(false);

		GameObject notice = ui("noticePanel", page, typeof(flipInfoNotificationPanel));
		for(int i = 0; i < 3; i++)
		{
		ui("noticeText" + i, notice.transform, typeof(Text));
		}
		level.notificFlipPanel = notice.GetComponent<flipInfoNotificationPanel>();
		notice.SetActive(false);

		level.endPage = ui("endPage", canvas.transform, typeof(endPage));
		endPageScript = level.endPage.GetComponent<endPage>();
		endPageScript.titleText = ui("title", level.endPage.transform, typeof(Text)).GetComponent<Text>();
		endPageScript.scoreText = ui("score", level.endPage.transform, typeof(Text)).GetComponent<Text>();
		endPageScript.bestScoreText = ui("best", level.endPage.transform, typeof(Text)).GetComponent<Text>();
		endPageScript.coinText = ui("coins", level.endPage.transform, typeof(Text)).GetComponent<Text>();
		endPageScript.levelScoreText = level.textScore;
		level.endPage.SetActive(false);

		level.slowTransitionImage = ui("slowTransition", canvas.transform, typeof(Image)).GetComponent<Image>();
		level.slowTransitionImage.color = new Color(0, 0, 0, 1);
	}

	static gameButton button(string name, Transform parent, string state)
	{
		gameButton script = ui(name, parent, typeof(Image), typeof(gameButton)).GetComponent<gameButton>();
		script.buttonImage = script.GetComponent<Image>();
		script.state = state;
		return script;
	}

	// The running hero: its pivot 2.39 above the feet, moving along -right.
	GameObject buildMoveHero()
	{
		GameObject hero = new GameObject("moveHero", typeof(heroMoveController), typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider));
		hero.SetActive(false);
		hero.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		CapsuleCollider capsule = hero.GetComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, -0.83f, 0);
		capsule.radius = 0.4f;
		capsule.height = 3.119289f;
		heroMoveController script = hero.GetComponent<heroMoveController>();
		script.speedRun = 5;
		for(int i = 0; i < 2; i++)
		{
		GameObject foot = box(i == 0 ? "leftFoot" : "rightFoot", hero.transform, new Vector3(0, -2.29f, i == 0 ? 0.15f : -0.15f), new Vector3(0.3f, 0.2f, 0.15f));
		foot.tag = "succes";
		foot.GetComponent<BoxCollider>().enabled = false;
		script.transformPart[i] = foot.transform;
		}
		script.transformPart[2] = node("hands", hero.transform, new Vector3(-0.3f, 0.27f, 0)).transform;
		Animator animator = hero.GetComponent<Animator>();
		animator.AddClipEvent("run", "audioOnMoveHero", 0.25f, 1);
		animator.AddClipEvent("lowJump", "audioOnMoveHero", 0.1f, 2);
		animator.AddClipEvent("jump", "audioOnMoveHero", 0.1f, 2);
		animator.AddClipEvent("veryHighJump", "audioOnMoveHero", 0.1f, 2);
		animator.AddClipEvent("landing", "audioOnMoveHero", 0, 3);
		clothes(hero.transform, 0, null);
		return hero;
	}

	// Slot 0 dresses the move hero, 1 the flip hero and 2 its ragdoll. The flip hero keeps its body,
	// foot and bottom as children 1 to 3 and its top as child 5.
	void clothes(Transform parent, int slot, Transform beforeTop)
	{
		level.bodys[slot] = mesh("body", parent);
		level.foots[slot] = mesh("foot", parent);
		level.bottoms[slot] = mesh("bottom", parent);
		if(beforeTop != null)
		{
		beforeTop.parent = parent;
		}
		level.tops[slot] = mesh("top", parent);
	}

	// Parts of the flip hero, from its root, standing and facing local -x: 1 the hip, 5 and 8 the
	// feet, 14 and 17 the hands, 18 the right finger, 20 the head.
	static readonly Vector3[] partPositions = {
		new Vector3(0, 0, 0), new Vector3(0, -0.9f, 0), new Vector3(0, -0.3f, 0), new Vector3(0, 0.1f, 0),
		new Vector3(0, 0.3f, 0), new Vector3(0, -2.3f, -0.15f), new Vector3(0, -1.6f, -0.15f), new Vector3(0, -1.1f, -0.15f),
		new Vector3(0, -2.3f, 0.15f), new Vector3(0, -1.6f, 0.15f), new Vector3(0, -1.1f, 0.15f), new Vector3(0, 0.2f, 0.3f),
		new Vector3(0, -0.1f, 0.4f), new Vector3(0, -0.3f, 0.45f), new Vector3(0, -0.5f, 0.45f), new Vector3(0, 0.2f, -0.3f),
		new Vector3(0, -0.2f, -0.42f), new Vector3(0, -0.5f, -0.45f), new Vector3(0, -0.6f, -0.45f), new Vector3(0, -0.6f, 0.45f),
		new Vector3(0, 0.45f, 0), new Vector3(0, -0.6f, 0), new Vector3(0, 0.35f, 0)
	};
	static readonly int[] ragdollBodies = { 1, 2, 3, 5, 6, 8, 9, 13, 14, 17, 20 };

	GameObject buildFlipHero()
	{
		GameObject hero = new GameObject("flipHero", typeof(flipController), typeof(Animator));
		hero.SetActive(false);
		flipController script = hero.GetComponent<flipController>();
		script.heroAnimator = hero.GetComponent<Animator>();
		// The landing clip ("onHand") stops the body and, when it ends, hands over to the move hero.
		script.heroAnimator.AddClipEvent("onHand", "sleepRigidbody", 0);
		script.heroAnimator.AddClipEvent("onHand", "finalAnimationEnded", 0.5f);

		GameObject ragdoll = node("ragdoll", hero.transform, Vector3.zero);
		script.transformPartRagdoll[0] = ragdoll.transform;
		for(int i = 1; i < 23; i++)
		{
		script.transformPartRagdoll[i] = node("ragdollPart" + i, ragdoll.transform, partPositions[i]).transform;
		}
		for(int i = 0; i < ragdollBodies.Length; i++)
		{
		Transform part = script.transformPartRagdoll[ragdollBodies[i]];
		part.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		script.rigidbodyPartRagdoll[i] = part.gameObject.AddComponent<Rigidbody>();
		script.rigidbodyPartRagdoll[i].isKinematic = true;
		}
		clothes(ragdoll.transform, 2, null);
		ragdoll.SetActive(false);

		GameObject armature = node("armature", null, Vector3.zero);
		clothes(hero.transform, 1, armature.transform);
		script.transformPart[0] = armature.transform;
		GameObject hip = node("hip", armature.transform, partPositions[1], typeof(Rigidbody));
		// The hip bone is turned over: standing upright reads as 180 on its z angle.
		hip.transform.localRotation = Quaternion.Euler(180, 0, 0);
		script.transformPart[1] = hip.transform;
		for(int i = 2; i < 23; i++)
		{
		script.transformPart[i] = node("part" + i, i == 18 ? script.transformPart[17] : hip.transform, partPositions[i]).transform;
		}
		script.tazHero = hip.transform;
		script.rigidbodyTaz = hip.GetComponent<Rigidbody>();
		script.rigidbodyTaz.mass = 10;
		script.rigidbodyTaz.inertiaTensor = new Vector3(10, 10, 10);
		script.rigidbodyTaz.isKinematic = true;
		script.rightStopaHero = script.transformPart[5];
		script.rightFingerTransform = script.transformPart[18];
		script.rightPalecHero = script.transformPart[18];
		script.headHero = script.transformPart[20];
		node("face", script.headHero, script.headHero.position);
		node("hair", script.headHero, script.headHero.position, typeof(MeshRenderer));

		// The body, the feet, the hands and the head touch what they meet.
		int[] touching = { 2, 5, 8, 14, 17, 20 };
		Vector3[] sizes = { new Vector3(0.5f, 1.4f, 0.4f), new Vector3(0.3f, 0.1f, 0.15f), new Vector3(0.3f, 0.1f, 0.15f), new Vector3(0.15f, 0.15f, 0.15f), new Vector3(0.15f, 0.15f, 0.15f), new Vector3(0.4f, 0.4f, 0.4f) };
		for(int i = 0; i < touching.Length; i++)
		{
		GameObject part = script.transformPart[touching[i]].gameObject;
		part.AddComponent<BoxCollider>().size = sizes[i];
		flipBodyPart contact = part.AddComponent<flipBodyPart>();
		contact.heroController = script;
		contact.isHead = touching[i] == 20;
		}
		return hero;
	}

	// Runs the frames of that many seconds, at 60 a second.
	public void wait(float seconds)
	{
		int frames = (int)Math.Round(seconds * 60);
		for(int i = 0; i < frames; i++)
		{
		Engine.RunFrame(1 / 60f);
		}
	}

	// One command, as the player's press; a press on a locked or hidden button is not delivered.
	// One frame runs after it, and the line of what the screen shows comes back.
	public string command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string note = "";
		switch(words[0])
		{
		case "wait":
			wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			return screen();
		case "run":
			if(pressable(bigButton)) { level.setRunState(true); } else { note = "(locked) "; }
			break;
		case "stop":
			level.setRunState(false);
			break;
		case "touch":
			if(pressable(bigButton))
			{
			level.setRunState(true);
			Engine.RunFrame(1 / 60f);
			level.setRunState(false);
			}
			else { note = "(locked) "; }
			break;
		case "jump":
			if(pressable(jumpButton)) { level.jumpOnCollider(); } else { note = "(locked) "; }
			break;
		case "flip":
			if(pressable(flipButton)) { level.setFlipButton(); } else { note = "(locked) "; }
			break;
		case "side":
		case "rotate":
		case "trick1":
		case "trick2":
			int index = Array.IndexOf(new[] { "side", "rotate", "trick1", "trick2" }, words[0]);
			if(!setupButtons[index].activeInHierarchy) { note = "(hidden) "; break; }
			if(index == 0) { level.swapSideFlip(); }
			if(index == 1) { level.swapRotateFlip(); }
			if(index == 2) { level.swapFirstTrick(); }
			if(index == 3) { level.swapTwoTrick(); }
			break;
		case "pause":
			if(pauseButton.activeInHierarchy) { level.pauseOn(); } else { note = "(hidden) "; }
			break;
		case "resume":
			if(level.endPage.activeSelf && endPageScript.onPause) { level.pauseOff(); } else { note = "(hidden) "; }
			break;
		case "drag":
			joystick.OnDrag(new PointerEventData { delta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) });
			Engine.RunFrame(1 / 60f);
			joystick.OnPointerUp(new PointerEventData());
			break;
		default:
			return "unknown command: " + words[0];
		}
		Engine.RunFrame(1 / 60f);
		return note + screen();
	}

	static bool pressable(gameButton target)
	{
		return target.gameObject.activeInHierarchy && target.state != "locked";
	}

	static string text(Transform parent, int child)
	{
		return parent.GetChild(child).GetComponent<Text>().text;
	}

	// What the screen shows, on one line.
	public string screen()
	{
		string hero = "";
		heroMoveController moving = UnityEngine.Object.FindObjectOfType<heroMoveController>();
		flipController flipping = UnityEngine.Object.FindObjectOfType<flipController>();
		if(moving != null)
		{
		hero = "move " + moving.transform.position + " " + moving.state;
		}
		else if(flipping != null)
		{
		hero = "flip " + flipping.tazHero.position + " touch " + flipping.numberTouch + (flipping.inFly ? " flying" : "") + (flipping.inFall && !flipping.fail ? " landed" : "");
		}
		else if(level.currentRagdollObject != null && level.currentRagdollObject.activeInHierarchy)
		{
		hero = "ragdoll " + level.currentRagdollObject.transform.GetChild(0).position;
		}
		Transform notice = level.notificFlipPanel.transform;
		Transform combo = level.comboNotificationPanel.transform;
		string line = string.Format(CultureInfo.InvariantCulture, "t={0:0.00} {1} | panels jump={2} flip={3} | buttons big={4} jump={5} flip={6}",
			Time.time, hero, onOff(level.letJumpPanel), onOff(level.letFlipPanel), shown(bigButton), shown(jumpButton), shown(flipButton));
		if(setupButtons[0].activeInHierarchy)
		{
		line += " | flip setup: " + flipSetup();
		}
		if(level.timerText.gameObject.activeInHierarchy)
		{
		line += " | timer " + level.timerText.text + " score " + level.textScore.text;
		}
		if(notice.gameObject.activeInHierarchy)
		{
		line += " | notice " + text(notice, 0) + " / " + text(notice, 1) + " / " + text(notice, 2);
		}
		if(combo.gameObject.activeInHierarchy)
		{
		line += " | " + text(combo, 0) + " " + text(combo, 1);
		}
		if(level.bloodParticle.isPlaying)
		{
		line += " | blood";
		}
		if(level.endPage.activeSelf)
		{
		line += " | end page: " + endPageScript.titleText.text + " score " + endPageScript.scoreText.text + " " + endPageScript.bestScoreText.text + " " + endPageScript.coinText.text;
		}
		if(tutorial != null)
		{
		line += " | tutorial " + tutorial.tutorialProgress;
		}
		return line;
	}

	string flipSetup()
	{
		flipController flipping = UnityEngine.Object.FindObjectOfType<flipController>();
		if(flipping == null)
		{
		return "";
		}
		flipOptions options = flipping.currentFlipOptions;
		return options.flipSide + " " + options.firstTrick + "+" + options.twoTrick + (options.isHorizontalBar ? " bar" + (options.isMoon ? " moon" : "") : " angle " + options.startAngle + (options.isHandStay ? " handstand" : ""));
	}

	static string onOff(GameObject panel)
	{
		return panel.activeInHierarchy ? "on" : "off";
	}

	static string shown(gameButton target)
	{
		return target.gameObject.activeInHierarchy ? target.state : "hidden";
	}
}
