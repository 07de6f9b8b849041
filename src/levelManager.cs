/*
 * Runs one level of play: it spawns the walking hero, swaps it for a ragdoll flip hero when a flip
 * starts, and swaps back when the flip lands or the hero falls. Update fades in the screen, counts
 * down the level timer, turns the camera from the on-screen joystick, locks and unlocks buttons,
 * advances the tutorial, and polls the flip controller's finalState and finalFall flags. The
 * public button handlers edit currentFlipOptions and also write each change into the live
 * flipController. Flip scores use a combo multiplier, and levelEnd pays coins and saves statistics
 * to PlayerPrefs. physhicPause freezes and restores the heroes' rigidbodies for the pause and end
 * pages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using pkflightdll;

public class levelManager : MonoBehaviour {
	/// <summary>
	/// Number of flips scored since the last fall. notificFallInfo resets it to 0, and
	/// calculateCombo turns it into a score multiplier.
	/// </summary>
	public int combo;
	public GameObject[] levelWaters;
	
	public tutorialManager tutorialManagerLocal;
	public GameObject moveHero;
	public GameObject flipHero;
	public GameObject letJumpPanel;
	public GameObject letFlipPanel;
	public joustick levelJoustick;
	public Vector3 startInstancePoint;
	
	/// <summary>
	/// Size of the bloodProjector2 ring of blood objects, which instanceBlood reuses slot by slot.
	/// </summary>
	public byte bloodProjectorsMax;
	public flipInfoNotificationPanel notificFlipPanel;
	public GameObject gamePage;
	public GameObject endPage;
	public Image slowTransitionImage;
	bool isSlowTransition;
	
	public Image bigButtonImage;
	/// <summary>
	/// Indices used below: 0 is the walking state, 1 and 2 are the forward and back flip sides, 3
	/// to 7 are the tricks in the order basicGroup, blansh, open, pike, twist, and 8 is shown for
	/// "none" and after the last trick.
	/// </summary>
	public Sprite[] bigButtonImages = new Sprite[9];
	
	bool gameEnded;
	string levelMode;
	flipOptions currentFlipOptions;
	cameraController cameraControllerScript;
	heroMoveController currentHeroMoveController;
	flipController currentHeroController;
	[HideInInspector]public GameObject currentRagdollObject;
	float floatTimer;
	
	public GameObject bloodProjectorBasic;
	public GameObject bloodProjector2Basic;
	GameObject[] bloodProjector2;
	byte bloodProjectorsCount;

	public GameObject scoreRewardPanel;
	public CanvasScaler levelCanvasScaler;
	
	public ParticleSystem bloodParticle;
	
	public Mesh[] bodyMeshes = new Mesh[4];
	public SkinnedMeshRenderer[] bodys = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] tops = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] bottoms = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] foots = new SkinnedMeshRenderer[3];
	
	/// <summary>
	/// Cycles 0 to 3 in swapSideFlip and decides when the hand-stand start is used. It starts at 1,
	/// set in Start.
	/// </summary>
	byte swapSideNumber;
	public gameButton gameButtonSmallJump;
	public gameButton gameButtonSetFlip;
	public gameButton gameButtonBig;
	/// <summary>
	/// Slots 0 and 1 hold the jump and flip buttons. Slots 2 to 5 hold the side, rotation,
	/// first-trick and second-trick option buttons shown while a flip is being set up.
	/// </summary>
	public Image[] gamebuttonObjects = new Image[6];
	public Sprite[] spriteSideJump = new Sprite[4];
	public Sprite[] spriteSideFlip = new Sprite[2];
	public Sprite[] spriteFlip = new Sprite[6];
	
	int localScore;
	public Text textScore;
	public Text timerText;
	/// <summary>
	/// Level length in milliseconds. gameTimer counts up toward it, and floatToTime shows the
	/// remaining time.
	/// </summary>
	public float maxTimer;
	float gameTimer;
	/// <summary>
	/// Seconds of frame time gathered since the timer last advanced by 1000 ms.
	/// </summary>
	float deltaTimer;
	
	/// <summary>
	/// Velocities saved by physhicPause(true) and written back on resume. The "Move" pair belongs
	/// to the walking hero's rigidbody.
	/// </summary>
	Vector3 forceMemory;
	Vector3 angularVelocityMemory;
	
	Vector3 forceMemoryMove;
	Vector3 angularVelocityMemoryMove;
	/// <summary>
	/// True only when pausing actually froze a non-kinematic walking hero, so resuming never
	/// un-freezes a body that was already kinematic.
	/// </summary>
	bool iskinematicMemory;
	
	public GameObject comboNotificationPanel;
	
	// Use this for initialization
	void Start () {
		
		// The camera controller is fetched and the blood ring is allocated before instanceBlood
		// and instanceHero, because both of those use it. The first flip options are basicGroup
		// with no second trick, a 180 degree start and a forward flip.
		levelMode = globalManager.selectedLevel.mode;
		
		Input.multiTouchEnabled = true;
		
		if(globalManager.settings.renderFog == "off")
		{
		RenderSettings.fog = false;
		}

		swapSideNumber = 1;
		
		currentFlipOptions.firstTrick = "basicGroup";
		currentFlipOptions.twoTrick = "none";
		currentFlipOptions.startAngle = 180.0f;
		currentFlipOptions.flipSide = "forward";
		currentFlipOptions.isHorizontalBar = false;
		
		cameraControllerScript = Camera.main.GetComponent<cameraController>();
		
		bloodProjector2 = new GameObject[bloodProjectorsMax];
		
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = false;
		endPage.SetActive(false);
		gamePage.SetActive(true);
		
		instanceBlood();
		setCloth();
		
		instanceHero(startInstancePoint);
		
		// gameTimer is still 0 here, so the label shows the full maxTimer; for example, 120000 ms
		// shows "2:00".
		timerText.text = floatToTime(maxTimer - gameTimer);
		
		// The overlay starts fully opaque, and Update fades it out.
		slowTransitionImage.color = new Color(slowTransitionImage.color.r,slowTransitionImage.color.g,slowTransitionImage.color.b,1);
		slowTransitionImage.gameObject.SetActive(true);
		
		// Free mode has no timer, score or reward panel. Update also skips the countdown in free
		// mode, so the level never ends on time.
		if(levelMode == "free")
		{
		timerText.transform.parent.gameObject.SetActive(false);
		textScore.transform.parent.gameObject.SetActive(false);
		scoreRewardPanel.SetActive(false);
		}
		
		if(deviceOptimizer.deviceType == 2)
		{
		levelCanvasScaler.referenceResolution = new Vector2(2200, levelCanvasScaler.referenceResolution.y);
		}
	}
	
	void setCloth()
	{
		// Nothing is changed when the top clothes list is empty. Otherwise the selected indices
		// must be valid for all three clothes arrays.
		if(globalManager.topClothes.Length != 0)
		{
		// The body mesh depends on the pair (top type, bottom type): basic+big uses mesh 0,
		// big+big uses 1, big+basic uses 2 and basic+basic uses 3. For any other pair the body
		// keeps its current mesh. All three body renderers always get the same mesh.
		if(globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.basic && 
		   globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.big)
		{
			bodys[0].sharedMesh = bodyMeshes[0];
			bodys[1].sharedMesh = bodyMeshes[0];
			bodys[2].sharedMesh = bodyMeshes[0];
		}
		
		if(globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.big && 
		   globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.big)
		{
			bodys[0].sharedMesh = bodyMeshes[1];
			bodys[1].sharedMesh = bodyMeshes[1];
			bodys[2].sharedMesh = bodyMeshes[1];
		}
		
		if(globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.big && 
		   globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.basic)
		{
			bodys[0].sharedMesh = bodyMeshes[2];
			bodys[1].sharedMesh = bodyMeshes[2];
			bodys[2].sharedMesh = bodyMeshes[2];
		}
		
		if(globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.basic && 
		   globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.basic)
		{
			bodys[0].sharedMesh = bodyMeshes[3];
			bodys[1].sharedMesh = bodyMeshes[3];
			bodys[2].sharedMesh = bodyMeshes[3];
		}
		
		// Each of the three top, bottom and foot renderers gets the selected piece's mesh and
		// material.
		tops[0].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
		tops[0].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;
		
		tops[1].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
		tops[1].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;
		
		tops[2].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
		tops[2].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;
		
		
		
		bottoms[0].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
		bottoms[0].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;
		
		bottoms[1].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
		bottoms[1].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;
		
		bottoms[2].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
		bottoms[2].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;
		
		
		
		foots[0].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
		foots[0].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;
		
		foots[1].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
		foots[1].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;
		
		foots[2].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
		foots[2].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;
		}
	}
	
	/// <summary>
	/// Spawns a new walking hero at the point and makes the camera follow it with an offset of 5.
	/// Start uses it for the first hero.
	/// </summary>
	void instanceHero(Vector3 instancePoint)
	{
	
    GameObject spawnPrefab = Instantiate(moveHero) as GameObject;
	spawnPrefab.transform.position = instancePoint;
	currentHeroMoveController = spawnPrefab.GetComponent<heroMoveController>();
	cameraControllerScript.maxOffset = 5;
	cameraControllerScript.targetObject = spawnPrefab.transform;
	spawnPrefab.name = "currentMoveHero";
	spawnPrefab.SetActive(true);
	}
	
	/// <summary>
	/// Called from Update when the flip controller reports finalState. It replaces the flip hero
	/// with a fresh walking hero standing where the ragdoll ended up.
	/// </summary>
	void finalTranslateHero()
	{
	bigButtonImage.sprite = bigButtonImages[0];
	cameraControllerScript.maxOffset = 5f;
	
	currentHeroController.gameObject.SetActive(false);
	
	Destroy(currentRagdollObject);

	
	GameObject spawnPrefab = Instantiate(moveHero) as GameObject;
	// The old walking hero was only deactivated in instanceFlipHero, so it is destroyed here, and
	// a fresh copy of the prefab takes its place.
	Destroy(currentHeroMoveController.gameObject);
	
	currentHeroMoveController = spawnPrefab.GetComponent<heroMoveController>();

	// x and z come from body part 1. y is body part 5's height plus 2.3.
	currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroController.transformPart[1].position.x,
	currentHeroController.transformPart[5].position.y + 2.3f,
	currentHeroController.transformPart[1].position.z);
	
	currentHeroMoveController.gameObject.transform.rotation = currentHeroController.transformPart[1].rotation;
	// Only the yaw of part 1 is kept, turned by 180 degrees. Pitch and roll are zeroed so the hero
	// stands upright.
	currentHeroMoveController.gameObject.transform.localEulerAngles = new Vector3(0,currentHeroMoveController.gameObject.transform.localEulerAngles.y-180,0);
	
	// Destroy is deferred to the end of the frame. After that, Unity's null check makes
	// currentHeroController compare equal to null, and the button-locking code in Update relies on
	// this.
	Destroy(currentHeroController.gameObject);
	cameraControllerScript.swapTarget(currentHeroMoveController.transform);
	
	Time.timeScale = 1;
	
	currentHeroMoveController.gameObject.SetActive(true);
	gameButtonBig.setState("unlocked");
	
	CapsuleCollider heroCollider = currentHeroMoveController.gameObject.GetComponent<CapsuleCollider>();
	Ray fixPosRay;
	RaycastHit fixPosHit;
	Vector3 fixRayPosition;
	
	// Ground check: if nothing lies within 2.5 units straight below, four more rays are cast
	// downward from just outside the collider, on the -z, +z, +x and -x sides in that order. The
	// first hit moves the hero 0.015 inside the near edge of the surface it found. A hit on layer
	// 14 stops the search without moving the hero. For example, if the collider's min.z is 9.7,
	// the probe is at z 9.67, and a platform with max.z 9.6 puts the hero at z 9.585.
	if(!Physics.Raycast(new Ray(currentHeroMoveController.gameObject.transform.position,new Vector3(0,-1,0)),out fixPosHit,2.5f))
	{
		fixRayPosition = new Vector3(currentHeroMoveController.gameObject.transform.position.x,currentHeroMoveController.gameObject.transform.position.y,heroCollider.bounds.min.z - 0.03f);
		fixPosRay = new Ray(fixRayPosition, new Vector3(0,-1,0));
		if(Physics.Raycast(fixPosRay,out fixPosHit,2.5f))
		{
			if(fixPosHit.collider.gameObject.layer != 14)
			{
			currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroMoveController.gameObject.transform.position.x,currentHeroMoveController.gameObject.transform.position.y,fixPosHit.collider.bounds.max.z - 0.015f);
			}
		}
	else
		{
		fixRayPosition = new Vector3(currentHeroMoveController.gameObject.transform.position.x,currentHeroMoveController.gameObject.transform.position.y,heroCollider.bounds.max.z + 0.03f);
		fixPosRay = new Ray(fixRayPosition, new Vector3(0,-1,0));
		if(Physics.Raycast(fixPosRay,out fixPosHit,2.5f))
			{
			if(fixPosHit.collider.gameObject.layer != 14)
			{
			currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroMoveController.gameObject.transform.position.x,currentHeroMoveController.gameObject.transform.position.y,fixPosHit.collider.bounds.min.z + 0.015f);
			}
			}
	else
			{
			fixRayPosition = new Vector3(heroCollider.bounds.max.x + 0.03f,currentHeroMoveController.gameObject.transform.position.y,currentHeroMoveController.gameObject.transform.position.z);
			fixPosRay = new Ray(fixRayPosition, new Vector3(0,-1,0));
			if(Physics.Raycast(fixPosRay,out fixPosHit,2.5f))
				{
				if(fixPosHit.collider.gameObject.layer != 14)
					{
				currentHeroMoveController.gameObject.transform.position = new Vector3(fixPosHit.collider.bounds.min.x + 0.015f,currentHeroMoveController.gameObject.transform.position.y,currentHeroMoveController.gameObject.transform.position.z);
					}
				}
			else
				{
				fixRayPosition = new Vector3(heroCollider.bounds.min.x - 0.03f,currentHeroMoveController.gameObject.transform.position.y,currentHeroMoveController.gameObject.transform.position.z);
				fixPosRay = new Ray(fixRayPosition, new Vector3(0,-1,0));
				if(Physics.Raycast(fixPosRay,out fixPosHit,2.5f))
					{
					if(fixPosHit.collider.gameObject.layer != 14)
					{
				currentHeroMoveController.gameObject.transform.position = new Vector3(fixPosHit.collider.bounds.max.x - 0.015f,currentHeroMoveController.gameObject.transform.position.y,currentHeroMoveController.gameObject.transform.position.z);
					}
					}
				}
			}
		}
		
	}
	
	}
	
	/// <summary>
	/// Called from Update after a fall has lasted two seconds. The new walking hero takes the saved
	/// position and rotation of the deactivated one, which is where the flip was started.
	/// </summary>
	void finalFallHeroTranslateReturn()
	{
	bigButtonImage.sprite = bigButtonImages[0];
	Destroy(currentHeroController.gameObject);
	
	Destroy(currentRagdollObject);

	cameraControllerScript.maxOffset = 5f;
	
	GameObject spawnPrefab = Instantiate(moveHero) as GameObject;
	spawnPrefab.transform.position = currentHeroMoveController.gameObject.transform.position;
	spawnPrefab.transform.rotation = currentHeroMoveController.gameObject.transform.rotation;
	
	Destroy(currentHeroMoveController.gameObject);
	
	currentHeroMoveController = spawnPrefab.GetComponent<heroMoveController>();
	
	Time.timeScale = 1;
	cameraControllerScript.targetObject = currentHeroMoveController.transform;
	currentHeroMoveController.gameObject.SetActive(true);
	
	
	// The ring index moves on before a new blood object is made, so the blood from this fall stays
	// in its slot until the ring wraps around.
	bloodProjectorsCount++;
	instanceBlood();
	gameButtonBig.setState("unlocked");
	}
	
	/// <summary>
	/// Builds the flip hero for a flip from instancePoint in the given direction. It also fills in
	/// the rotation vectors in currentFlipOptions and switches the button art to flip mode. Time
	/// runs at 1.3 until a return method sets it back to 1.
	/// </summary>
	void instanceFlipHero(Vector3 instancePoint , string direction , bool isHorizontalBar)
	{
	Physics.gravity = new Vector3(0, -9.81f, 0);
	Time.timeScale = 1.3f;
	currentHeroMoveController.gameObject.SetActive(false);
	
	currentFlipOptions.isHorizontalBar = isHorizontalBar;
	
	currentFlipOptions.horizontalBarRotateDot = instancePoint;
	
	GameObject spawnPrefab = Instantiate(flipHero) as GameObject;
	
	float nullX = 0.0f;
	
	float posX = 0.0f;
	float posY = 0.0f;
	float posZ = 0.0f;
	
	float rdPosY = 2.3546f;
	
	float handPosY = 0.0f;
	
	// A startAngle below 1 (the 0 degree side) and the 180 degree side use different offsets. The
	// hand-stand start lowers the hero by handPosY and brings the pivot closer.
	if(currentFlipOptions.startAngle < 1.0f)
	{
	posX = 0.95f;
	posZ = 0.053f;
		if(currentFlipOptions.isHandStay)
		{
		handPosY = 1.25527f;
		posX = 0.9f;
		posZ = 0.1f;
		rdPosY = 1.107f;
		}
	}
	else
	{
	posX = 1.1f;
	posZ = -0.097f;
		if(currentFlipOptions.isHandStay)
		{
		handPosY = 1.25527f;
		posX = 1.2064f;
		posZ = -0.203f;
		rdPosY = 1.107f;
		}
	}
	
	// For a normal flip, the hero is placed posX back from the point along the flip axis. The
	// pivot is posZ further along that axis and rdPosY below it. For example, startAngle 180, no
	// hand-stand, "forward" and point (0,5,0) place the hero at (0,5,-1.1) with a pivot at
	// (0,2.6454,-1.003). nullX is the yaw: right 0, left 180, back 90, forward -90. Any other
	// direction leaves the position unset and the yaw at 0.
	if(!currentFlipOptions.isHorizontalBar)
	{
	switch (direction)
			{
				case "right":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x - posX, instancePoint.y - handPosY, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0,0,-1);
				currentFlipOptions.rotateFlipDirection = new Vector3(0,0,-1);
				currentFlipOptions.rotateAroundVector = new Vector3(spawnPrefab.transform.position.x - posZ,spawnPrefab.transform.position.y - rdPosY,spawnPrefab.transform.position.z);
				nullX = 0.0f;
				break;
				
				
				case "left":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x + posX, instancePoint.y - handPosY, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0,0,1);
				currentFlipOptions.rotateFlipDirection = new Vector3(0,0,1);
				currentFlipOptions.rotateAroundVector = new Vector3(spawnPrefab.transform.position.x + posZ,spawnPrefab.transform.position.y - rdPosY,spawnPrefab.transform.position.z);
				nullX = 180.0f;
				break;
				
				
				case "back":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - handPosY, instancePoint.z + posX);
				currentFlipOptions.rotateDirection = new Vector3(-1,0,0);
				currentFlipOptions.rotateFlipDirection = new Vector3(-1,0,0);
				currentFlipOptions.rotateAroundVector = new Vector3(spawnPrefab.transform.position.x,spawnPrefab.transform.position.y - rdPosY,spawnPrefab.transform.position.z + posZ);
				nullX = 90.0f;
				break;
				
				
				case "forward":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - handPosY, instancePoint.z - posX);
				currentFlipOptions.rotateDirection = new Vector3(1,0,0);
				currentFlipOptions.rotateFlipDirection = new Vector3(1,0,0);
				currentFlipOptions.rotateAroundVector = new Vector3(spawnPrefab.transform.position.x,spawnPrefab.transform.position.y - rdPosY,spawnPrefab.transform.position.z - posZ);
				nullX = -90.0f;
				break;
			}
			
			if(currentFlipOptions.startAngle > 179.0f)
		{
		gamebuttonObjects[2].sprite = spriteSideJump[0];
		}
		else
		{
		gamebuttonObjects[2].sprite = spriteSideJump[1];
		}
	}
	else
	{
	// On the horizontal bar, every direction places the hero 1.183 below the bar point.
	// rotateFlipDirection is set opposite to rotateDirection, and the camera is allowed a wider
	// offset.
	cameraControllerScript.maxOffset = 6f;
	
	switch (direction)
			{
				case "right":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - 1.183f, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0,0,-1);
				currentFlipOptions.rotateFlipDirection = new Vector3(0,0,1);
				nullX = 0.0f;
				break;
				
				
				case "left":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - 1.183f, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0,0,1);
				currentFlipOptions.rotateFlipDirection = new Vector3(0,0,-1);
				nullX = 180.0f;
				break;
				
				
				case "back":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - 1.183f, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(-1,0,0);
				currentFlipOptions.rotateFlipDirection = new Vector3(1,0,0);
				nullX = 90.0f;
				break;
				
				
				case "forward":
				
				spawnPrefab.transform.position = new Vector3(instancePoint.x, instancePoint.y - 1.183f, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(1,0,0);
				currentFlipOptions.rotateFlipDirection = new Vector3(-1,0,0);
				nullX = -90.0f;
				break;
			}
			if(!currentFlipOptions.isMoon)
		{
		gamebuttonObjects[2].sprite = spriteSideJump[3];
		}
		else
		{
		gamebuttonObjects[2].sprite = spriteSideJump[2];
		}
	}
	
	spawnPrefab.transform.localEulerAngles = new Vector3(spawnPrefab.transform.localEulerAngles.x, nullX ,spawnPrefab.transform.localEulerAngles.z);
	
	
	currentHeroController = spawnPrefab.GetComponent<flipController>();
	currentRagdollObject = spawnPrefab.transform.GetChild(0).gameObject;
	
	// The bar transform is taken from the walking hero's flip position options, which it reaches
	// only after the walking hero was deactivated above.
	currentFlipOptions.horizontalbarTransform = currentHeroMoveController.flipPositionOptions.horizontalbarTransform;
	
	currentHeroController.currentFlipOptions = currentFlipOptions;
	
	// A hand-stand start is cleared only in the controller's options on the bar.
	// currentFlipOptions keeps it for the next normal flip.
	if(currentFlipOptions.isHandStay && currentFlipOptions.isHorizontalBar)
	{
	currentHeroController.currentFlipOptions.isHandStay = false;
	}
	
	// Each flip gets its own new bloodProjectorBasic, and it shares the current ring slot from
	// bloodProjector2.
	currentHeroController.bloodProjector = Instantiate(bloodProjectorBasic) as GameObject;
	currentHeroController.bloodProjector2 = bloodProjector2[bloodProjectorsCount];
	currentHeroController.levelManagerScript = this;
	
	if(currentFlipOptions.flipSide == "forward")
		{
		bigButtonImage.sprite = bigButtonImages[1];
		}
		else
		{
		bigButtonImage.sprite = bigButtonImages[2];
		}
	
	cameraControllerScript.swapTarget(currentHeroController.transformPart[1]);
	
	spawnPrefab.SetActive(true);
	}

	/// <summary>
	/// Ring buffer over bloodProjector2. The index wraps to 0 when it reaches bloodProjectorsMax,
	/// and any object already in the slot is destroyed before it is replaced. With a max of 3, the
	/// slots used are 0, 1, 2, 0, and so on.
	/// </summary>
	void instanceBlood()
	{
		if(bloodProjectorsCount >= bloodProjectorsMax)
		{
		bloodProjectorsCount = 0; 
		}
		if(bloodProjector2[bloodProjectorsCount] != null)
		{
		Destroy(bloodProjector2[bloodProjectorsCount]);
		}
	bloodProjector2[bloodProjectorsCount] = Instantiate(bloodProjector2Basic) as GameObject;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Fades the start overlay by 1 alpha per second, about one second from full.
		// isSlowTransition then stays true, so the fade never runs again.
		if(!isSlowTransition)
		{
		if(slowTransitionImage.color.a > 0.001f)
		{
		slowTransitionImage.color = new Color(slowTransitionImage.color.r,slowTransitionImage.color.g,slowTransitionImage.color.b,slowTransitionImage.color.a - 1 * Time.deltaTime);
		}
		else
		{
		slowTransitionImage.color = new Color(slowTransitionImage.color.r,slowTransitionImage.color.g,slowTransitionImage.color.b,0);
		slowTransitionImage.gameObject.SetActive(false);
		isSlowTransition = true;
		}
		}
		
		if(!gameEnded)
		{
		if(levelMode != "free")
		{
			// The timer moves in whole seconds. After deltaTimer reaches 1, it resets and 1000 ms
			// are added. A 120000 ms level therefore ends after about 120 such steps, minus 15
			// steps for each fall penalty. gameEnded, set by levelEnd or pauseOn, stops the
			// countdown.
			if(deltaTimer < 1)
			{
			deltaTimer += Time.deltaTime;
			}
		else
			{
				deltaTimer = 0;
				if(gameTimer < maxTimer)
				{
				gameTimer += 1000;
				timerText.text = floatToTime(maxTimer - gameTimer);
				}
				else
				{
				timerText.text = "0:00";
				levelEnd();
				}
			}
		}
		
		}
		
		// Horizontal joystick input turns the yaw at full rotateSpeed, and vertical input turns
		// the pitch at a third of it. The inverted setting flips both signs. The input is cleared
		// after it is used, so each drag value is applied once.
		if(levelJoustick.onDragJoustick)
		{
            
            if(! globalManager.settings.cameraInverted)
            {
            cameraControllerScript._rotY -= levelJoustick.inputVector.x * cameraControllerScript.rotateSpeed;
            cameraControllerScript._rotX += levelJoustick.inputVector.y * cameraControllerScript.rotateSpeed/3;
            }
            else
            {
            cameraControllerScript._rotY += levelJoustick.inputVector.x * cameraControllerScript.rotateSpeed;
            cameraControllerScript._rotX -= levelJoustick.inputVector.y * cameraControllerScript.rotateSpeed/3;
            }
            
			// Tutorial step 1 adds up how far the camera was turned, so the tutorial can check it.
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 1)
				{
				tutorialManagerLocal.cameraRotX += Mathf.Abs(levelJoustick.inputVector.x);
				tutorialManagerLocal.cameraRotY += Mathf.Abs(levelJoustick.inputVector.y);
				}
			}
			
		levelJoustick.inputVector = Vector2.zero;
		}
		
		
		
		// Shows the jump prompt and unlocks the jump button while the walking hero may jump. The
		// tutorial handles the button itself, so there the code only advances steps 3, 7, 11 and
		// 15 by one.
		if(currentHeroMoveController.stats.letJump && currentHeroMoveController.gameObject.activeSelf)
		{
		letJumpPanel.SetActive(true);
			if(gameButtonSmallJump.state == "locked" && tutorialManagerLocal == null)
			{
				gameButtonSmallJump.setState("unlocked");
			}
			
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 3)
				{
				tutorialManagerLocal.tutorialProgress = 4;
				}
				if(tutorialManagerLocal.tutorialProgress == 7)
				{
				tutorialManagerLocal.tutorialProgress = 8;
				}
				if(tutorialManagerLocal.tutorialProgress == 11)
				{
				tutorialManagerLocal.tutorialProgress = 12;
				}
				if(tutorialManagerLocal.tutorialProgress == 15)
				{
				tutorialManagerLocal.tutorialProgress = 16;
				}
				
				if(tutorialManagerLocal.tutorialProgress > 14) {letJumpPanel.SetActive(false);}
			}
		}
		else
		{
		letJumpPanel.SetActive(false);
			// The buttons are locked only when no flip hero exists. This keeps them usable during
			// a flip.
			if(gameButtonSmallJump.state == "unlocked" && currentHeroController == null && tutorialManagerLocal == null)
			{
			gameButtonSmallJump.setState("locked");
			}
			
		}
		
		if(currentHeroMoveController.stats.letFlip && currentHeroMoveController.gameObject.activeSelf)
		{
		letFlipPanel.SetActive(true);
			if(gameButtonSetFlip.state == "locked" && tutorialManagerLocal == null)
			{
				gameButtonSetFlip.setState("unlocked");
			}
			if(tutorialManagerLocal != null)
			{
				// The flip prompt stays hidden until the tutorial reaches step 14.
				if(tutorialManagerLocal.tutorialProgress < 14) {letFlipPanel.SetActive(false);}
			}
		}
		else
		{
		letFlipPanel.SetActive(false);
			if(gameButtonSetFlip.state == "unlocked" && currentHeroController == null && tutorialManagerLocal == null)
			{
				gameButtonSetFlip.setState("locked");
			}
		}
		
		
		if(currentHeroController != null && !gameEnded)
		{
			// finalState is cleared before finalTranslateHero runs, so the landing is handled
			// once.
			if(currentHeroController.finalState)
			{
			currentHeroController.finalState = false;
			
				if(tutorialManagerLocal == null)
				{
				gameButtonSmallJump.gameObject.SetActive(true);
				gameButtonSetFlip.gameObject.SetActive(true);
				}
			
			finalTranslateHero();
			}
			
			if(currentHeroController.finalFall)
			{
				// After a fall, the return waits 2 seconds of scaled frame time, gathered in
				// floatTimer.
				if(floatTimer < 2)
				{
					floatTimer += Time.deltaTime;
				}
				else
				{
				floatTimer = 0;
				
				currentHeroController.finalFall = false;
				gameButtonSmallJump.gameObject.SetActive(true);
				gameButtonSetFlip.gameObject.SetActive(true);
				
				finalFallHeroTranslateReturn();
				}
				
			}
		}
	}
	
	/// <summary>
	/// Big-button handler. With the walking hero active, it starts or stops running. When pressed
	/// with a flip hero active, it moves the flip through its stages by numberTouch. Checks before
	/// touchTheScreen see the count left by earlier presses, and checks after it see the value that
	/// call leaves.
	/// </summary>
	public void setRunState(bool state)
	{
		if(currentHeroMoveController != null && currentHeroMoveController.gameObject.activeSelf)
		{
		currentHeroMoveController.setStateRun(state);
		}
	
		else if(state == true && currentHeroController != null && currentHeroController.gameObject.activeSelf)
		{
        if(currentHeroController.numberTouch == 0)
        {
        // On the first press the four option buttons are hidden, so the side, rotation and tricks
        // cannot change once the flip starts.
        gamebuttonObjects[2].transform.parent.gameObject.SetActive(false);
        gamebuttonObjects[3].transform.parent.gameObject.SetActive(false);
        gamebuttonObjects[4].transform.parent.gameObject.SetActive(false);
        gamebuttonObjects[5].transform.parent.gameObject.SetActive(false);
        
            if(tutorialManagerLocal != null)
            {
                if(tutorialManagerLocal.tutorialProgress == 20)
                {
                gameButtonBig.blockUnlocked = true;
                tutorialManagerLocal.tutorialProgress = 21;
                }
            }
        }
         
        // In the tutorial, every press resumes physics through physhicPause(false), and that also
        // clears gameEnded.
        if(tutorialManagerLocal != null) {physhicPause(false);}
		
		
		if(currentHeroController.numberTouch == 1 && tutorialManagerLocal != null)
            {
                if(tutorialManagerLocal.tutorialProgress == 23)
                {
                gameButtonBig.blockUnlocked = true;
                tutorialManagerLocal.tutorialProgress = 24;
                }
            }
            
		currentHeroController.touchTheScreen();
		
        if(currentHeroController.numberTouch == 2)
        {
            // At the second touch the big button shows the first trick. At the third it shows the
            // second trick, or image 8 for "none". At the fourth it always shows image 8. The
            // fifth sets blockUnlocked on the big button.
            switch(currentFlipOptions.firstTrick)
            {
                case "basicGroup": 
                bigButtonImage.sprite = bigButtonImages[3];
                break; 
                
                case "blansh": 
                bigButtonImage.sprite = bigButtonImages[4];
                break;
                
                case "open": 
                bigButtonImage.sprite = bigButtonImages[5];
                break;
                
                case "pike": 
                bigButtonImage.sprite = bigButtonImages[6];
                break;
                
                case "twist": 
                bigButtonImage.sprite = bigButtonImages[7];
                break;
            }
        }
        
        if(currentHeroController.numberTouch == 3)
        {
            switch(currentFlipOptions.twoTrick)
            {
                case "basicGroup": 
                bigButtonImage.sprite = bigButtonImages[3];
                break; 
                
                case "blansh": 
                bigButtonImage.sprite = bigButtonImages[4];
                break;
                
                case "open": 
                bigButtonImage.sprite = bigButtonImages[5];
                break;
                
                case "pike": 
                bigButtonImage.sprite = bigButtonImages[6];
                break;
                
                case "twist": 
                bigButtonImage.sprite = bigButtonImages[7];
                break;
                
                case "none": 
                bigButtonImage.sprite = bigButtonImages[8];
                break;
            }
            if(tutorialManagerLocal != null)
            {
                if(tutorialManagerLocal.tutorialProgress == 26)
                {
                gameButtonBig.blockUnlocked = true;
                tutorialManagerLocal.tutorialProgress = 27;
                }
            }
        }
        
        if(currentHeroController.numberTouch == 4)
        {
        bigButtonImage.sprite = bigButtonImages[8];
        }
        
        if(currentHeroController.numberTouch == 5)
        {
        gameButtonBig.blockUnlocked = true;
        }
        
		}
	}
	
	/// <summary>
	/// Jump-button handler. It uses up letJump, so one prompt gives one jump, and it always leaves
	/// the button locked. Tutorial steps 5, 9 and 13 advance here.
	/// </summary>
	public void jumpOnCollider()
	{
		if(currentHeroMoveController.stats.letJump)
		{
            gameButtonSmallJump.setState("locked");
            
			letJumpPanel.SetActive(false);
			currentHeroMoveController.stats.letJump = false;
			currentHeroMoveController.jumpOnCollider();
			
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 5)
				{
				tutorialManagerLocal.tutorialProgress = 6;
				}
				if(tutorialManagerLocal.tutorialProgress == 9)
				{
				tutorialManagerLocal.tutorialProgress = 10;
				}
				if(tutorialManagerLocal.tutorialProgress == 13)
				{
				tutorialManagerLocal.tutorialProgress = 14;
				}
			}
		}
		else{gameButtonSmallJump.setState("locked");}
	}
	
	/// <summary>
	/// Flip-button handler. It uses up letFlip and builds the flip hero from the walking hero's
	/// flip position. Outside the tutorial, it swaps the jump and flip buttons for the four option
	/// buttons.
	/// </summary>
	public void setFlipButton()
	{	
		if(currentHeroMoveController.stats.letFlip)
		{
			letFlipPanel.SetActive(false);
			currentHeroMoveController.stats.letFlip = false;
			instanceFlipHero(currentHeroMoveController.flipPositionOptions.position, currentHeroMoveController.flipPositionOptions.direction ,currentHeroMoveController.flipPositionOptions.isHorizontalBar);
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 17)
				{
				tutorialManagerLocal.tutorialProgress = 18;
				}
			}
			else
			{
			gamebuttonObjects[0].transform.parent.gameObject.SetActive(false);
			gamebuttonObjects[1].transform.parent.gameObject.SetActive(false);

			gamebuttonObjects[2].transform.parent.gameObject.SetActive(true);
			gamebuttonObjects[3].transform.parent.gameObject.SetActive(true);
			gamebuttonObjects[4].transform.parent.gameObject.SetActive(true);
			gamebuttonObjects[5].transform.parent.gameObject.SetActive(true);
			}
		}
		else{gameButtonSetFlip.setState("locked");}
	}
	
	/// <summary>
	/// On a normal flip, each press flips startAngle between 0 and 180. The hand-stand start is
	/// used when swapSideNumber is above 1, and then swapSideNumber steps through 0 to 3. From the
	/// start state (180, counter 1), presses give 0 without hand-stand, 180 with it, 0 with it,
	/// then 180 without it, and the cycle repeats.
	/// </summary>
	public void swapSideFlip()
	{
	//for defalt heights flip
	if(!currentFlipOptions.isHorizontalBar)
	{
			if(currentFlipOptions.startAngle > 179.0f)
		{
		currentFlipOptions.startAngle = 0.0f;
		gamebuttonObjects[2].sprite = spriteSideJump[1];
		}
		else
		{
		currentFlipOptions.startAngle = 180.0f;
		gamebuttonObjects[2].sprite = spriteSideJump[0];
		}
		
		//HandStay
		if(swapSideNumber > 1)
		{
			currentFlipOptions.isHandStay = true;
			gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0,0,180);
		}
		else
		{
			currentFlipOptions.isHandStay = false;
			gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0,0,0);
		}
		
		if(swapSideNumber == 3)
		{
		swapSideNumber = 0;
		}
		else
		{
		swapSideNumber++;
		}
	// The flip hero is rebuilt because the start offsets depend on startAngle and isHandStay.
	Destroy(currentHeroController.gameObject);
	Destroy(currentRagdollObject);
	
	instanceFlipHero(currentHeroMoveController.flipPositionOptions.position,currentHeroMoveController.flipPositionOptions.direction,currentHeroMoveController.flipPositionOptions.isHorizontalBar);
		}
		//for horizontal bar
		else
		{
		// On the bar, the moon option is toggled and the live controller's rotateDirection is
		// reversed in place, without rebuilding the hero.
		gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0,0,0);
			if(currentFlipOptions.isMoon == false)
			{
			gamebuttonObjects[2].sprite = spriteSideJump[2];
			currentFlipOptions.isMoon = true;
			}
			else
			{
			gamebuttonObjects[2].sprite = spriteSideJump[3];
			currentFlipOptions.isMoon = false;
			}
			currentHeroController.currentFlipOptions.isMoon = currentFlipOptions.isMoon;
			
			currentHeroController.currentFlipOptions.rotateDirection = -currentHeroController.currentFlipOptions.rotateDirection;
		}
	}
	
	public void swapRotateFlip()
	{
		// Toggles the flip between forward and back and updates the rotation button and big-button
		// art.
		if(currentFlipOptions.flipSide == "forward")
		{
		currentFlipOptions.flipSide = "back";
		gamebuttonObjects[3].sprite = spriteSideFlip[1];
		bigButtonImage.sprite = bigButtonImages[2];
		}
		else
		{
		currentFlipOptions.flipSide = "forward";
		gamebuttonObjects[3].sprite = spriteSideFlip[0];
		bigButtonImage.sprite = bigButtonImages[1];
		}
		
		currentHeroController.currentFlipOptions.flipSide = currentFlipOptions.flipSide;
	}
	
	/// <summary>
	/// Moves the first trick to the next option in the cycle 0 to 4 that is unlocked and differs
	/// from the second trick. The loop takes at most five steps, so if nothing else qualifies it
	/// ends back on the starting trick. For example, with basicGroup first, blansh second and open
	/// locked, the steps go 1 (taken), 2 (locked), then 3, which selects pike. spriteFlip is offset
	/// by one because slot 0 is the "none" image.
	/// </summary>
	public void swapFirstTrick()
	{
		byte firstTrickNumber = 0;
		switch(currentFlipOptions.firstTrick)
		{
			case "basicGroup": firstTrickNumber = 0; break;
			case "blansh": firstTrickNumber = 1; break;
			case "open": firstTrickNumber = 2; break;
			case "pike": firstTrickNumber = 3; break;
			case "twist": firstTrickNumber = 4; break;
			case "none": firstTrickNumber = 5; break;
		}
		
		byte twoTrickNumber = 0;
		switch(currentFlipOptions.twoTrick)
		{
			case "basicGroup": twoTrickNumber = 0; break;
			case "blansh": twoTrickNumber = 1; break;
			case "open": twoTrickNumber = 2; break;
			case "pike": twoTrickNumber = 3; break;
			case "twist": twoTrickNumber = 4; break;
			case "none": twoTrickNumber = 5; break;
		}
		
		for(byte i = 0; i < 5; i++)
		{
			if(firstTrickNumber < 4)
			{
			firstTrickNumber++;
			}
			else
			{
			firstTrickNumber = 0;
			}
			if(firstTrickNumber != twoTrickNumber && globalManager.localPlayerStats.heroSkills.trick[firstTrickNumber].unlocked)
			{
				break;
			}
		}
		
		switch(firstTrickNumber)
		{
			case 0: currentFlipOptions.firstTrick = "basicGroup"; break;
			case 1: currentFlipOptions.firstTrick = "blansh"; break;
			case 2: currentFlipOptions.firstTrick = "open"; break;
			case 3: currentFlipOptions.firstTrick = "pike"; break;
			case 4: currentFlipOptions.firstTrick = "twist"; break;
		}
		
		currentHeroController.currentFlipOptions.firstTrick = currentFlipOptions.firstTrick;
		gamebuttonObjects[4].sprite = spriteFlip[firstTrickNumber + 1];
	}
	
	/// <summary>
	/// Moves the second trick through the order basicGroup, blansh, open, pike, none, and then back
	/// to basicGroup. Index 4 (twist) is jumped over, so this method never selects twist. The
	/// search stops at the first unlocked trick that differs from the first trick, or at "none",
	/// which always stops it. For example, from "none" with basicGroup first, it tries 0, which
	/// matches the first trick, then takes blansh if unlocked.
	/// </summary>
	public void swapTwoTrick()
	{
		byte firstTrickNumber = 0;
		switch(currentFlipOptions.firstTrick)
		{
			case "basicGroup": firstTrickNumber = 0; break;
			case "blansh": firstTrickNumber = 1; break;
			case "open": firstTrickNumber = 2; break;
			case "pike": firstTrickNumber = 3; break;
			case "twist": firstTrickNumber = 4; break;
			case "none": firstTrickNumber = 5; break;
		}
		
		byte twoTrickNumber = 0;
		switch(currentFlipOptions.twoTrick)
		{
			case "basicGroup": twoTrickNumber = 0; break;
			case "blansh": twoTrickNumber = 1; break;
			case "open": twoTrickNumber = 2; break;
			case "pike": twoTrickNumber = 3; break;
			case "twist": twoTrickNumber = 4; break;
			case "none": twoTrickNumber = 5; break;
		}
		
		for(byte i = 0; i < 6; i++)
		{
			if(twoTrickNumber < 5)
			{
			twoTrickNumber++;
			
			if(twoTrickNumber == 4)
			{
			twoTrickNumber++;
			}
			}
			else
			{
			twoTrickNumber = 0;
			}
			if(twoTrickNumber != 5)
			{
			if(firstTrickNumber != twoTrickNumber && globalManager.localPlayerStats.heroSkills.trick[twoTrickNumber].unlocked)
			{
				break;
			}
			}
			else
			{
			break;
			}
		}
		
		switch(twoTrickNumber)
		{
			case 0: currentFlipOptions.twoTrick = "basicGroup"; break;
			case 1: currentFlipOptions.twoTrick = "blansh"; break;
			case 2: currentFlipOptions.twoTrick = "open"; break;
			case 3: currentFlipOptions.twoTrick = "pike"; break;
			case 4: currentFlipOptions.twoTrick = "twist"; break;
			case 5: currentFlipOptions.twoTrick = "none"; break;
		}
		
		currentHeroController.currentFlipOptions.twoTrick = currentFlipOptions.twoTrick;
		
		if(twoTrickNumber < 5)
		{
		gamebuttonObjects[5].sprite = spriteFlip[twoTrickNumber + 1];
		}
		else
		{
		gamebuttonObjects[5].sprite = spriteFlip[0];
		}
	}
	
	/// <summary>
	/// Scores a finished flip and shows it. Deactivating and then reactivating the panel makes it
	/// enable again even when it is already visible.
	/// </summary>
	public void notificFlipInfo(int flipCount, float flipHeight)
	{
		if(!gameEnded)
		{
			if(tutorialManagerLocal != null && tutorialManagerLocal.tutorialProgress == 29){gameButtonBig.blockUnlocked = true; tutorialManagerLocal.tutorialProgress = 30;}
			
			if(notificFlipPanel.gameObject.activeSelf) {notificFlipPanel.gameObject.SetActive(false);}
			notificFlipPanel.gameObject.SetActive(true);
			
			string flipInfo = "FLIP";
			
			switch(flipCount)
			{
			
				// Double and triple flips are counted in the statistics and saved at once. Other
				// counts keep the label "FLIP".
				case (2):
					flipInfo = "DOUBLE FLIP";
					globalManager.gameStatistics.doubleFlips++;
					PlayerPrefs.SetInt("doubleFlips",globalManager.gameStatistics.doubleFlips);
					break;
					
				case (3):
					flipInfo = "TRIPLE FLIP";
					globalManager.gameStatistics.tripleFlips++;
					PlayerPrefs.SetInt("tripleFlips",globalManager.gameStatistics.tripleFlips);
					break;
			}
			
			// Trick values are 10, 13, 16, 20 and 25, and "none" adds 0. The sum is multiplied by
			// (flipCount + flipHeight) and floored. The combo is raised first, so even the first
			// flip after a fall earns +10%. For example, basicGroup plus pike is 30, times (2 +
			// 1.5) gives 105, and with combo 1 that becomes 105 × 1.1 = 115.5, floored to 115.
			float flipPoints = 0;
			
			
			switch(currentFlipOptions.firstTrick)
			{
				case "basicGroup": flipPoints += 10f; break;
				case "blansh": flipPoints += 13f; break;
				case "open": flipPoints += 16f; break;
				case "pike": flipPoints += 20f; break;
				case "twist": flipPoints += 25f; break;
			}
			
			switch(currentFlipOptions.twoTrick)
			{
				case "basicGroup": flipPoints += 10f; break;
				case "blansh": flipPoints += 13f; break;
				case "open": flipPoints += 16f; break;
				case "pike": flipPoints += 20f; break;
				case "twist": flipPoints += 25f; break;
			}
			
			flipPoints = flipPoints * ((float)flipCount + flipHeight);
			flipPoints = Mathf.Floor(flipPoints);
			
			combo ++;
			comboNotification();
			
			flipPoints = calculateCombo(flipPoints);
			
			if(flipHeight > globalManager.gameStatistics.maximumHeight)
			{
				globalManager.gameStatistics.maximumHeight = flipHeight;
				PlayerPrefs.SetFloat("maximumHeight",globalManager.gameStatistics.maximumHeight);
			}	
			
			notificFlipPanel.setInfo(flipInfo , "Height " + flipHeight , "+ " + ((int)flipPoints));
		
			localScore += ((int)flipPoints);
		
			textScore.text = localScore.ToString();
		}
	}
	
	/// <summary>
	/// A fall adds 15000 ms to gameTimer, which takes 15 seconds off the remaining time, and it
	/// resets the combo.
	/// </summary>
	public void notificFallInfo()
	{
		if(!gameEnded)
		{
		notificFlipPanel.gameObject.SetActive(true);
		
		gameTimer += 15000;
		
		notificFlipPanel.setFallInfo("- 0:15");
		
		combo = 0;
		comboNotification();
		}
	}
	
	/// <summary>
	/// Ends the level. It freezes the heroes, blurs the camera and shows the end page. Coins are 5%
	/// of the score, truncated, so 1234 points give 61 coins.
	/// </summary>
	void levelEnd()
	{
		audioEffects.effectOn(7,0.4f);
		gameEnded = true;
		physhicPause(true);
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = true;
		gamePage.SetActive(false);
		
		int coinsReceived = (int)((float)localScore * 0.05f);
		
		endPage.GetComponent<endPage>().localScore = localScore;
		endPage.GetComponent<endPage>().levelBestScore = globalManager.gameLevel[globalManager.selectedLevel.index].bestScore;
		endPage.GetComponent<endPage>().localCoinCount = coinsReceived;
		
		globalManager.localPlayerStats.coinCount += coinsReceived;
		PlayerPrefs.SetInt("coinCount",globalManager.localPlayerStats.coinCount);
		
		globalManager.gameStatistics.totalCoinsReceived += coinsReceived;
		PlayerPrefs.SetInt("totalCoinsReceived",globalManager.gameStatistics.totalCoinsReceived);
		
			// totalScore is recalculated as the sum of every level's best score, and only when
			// this level sets a new best.
			if(localScore > globalManager.gameLevel[globalManager.selectedLevel.index].bestScore)
			{
				globalManager.gameLevel[globalManager.selectedLevel.index].bestScore = localScore;
				PlayerPrefs.SetInt("gameLevelBestScores"+globalManager.selectedLevel.index,localScore);
				
				int newResult = 0;
				for(byte i = 0; i < globalManager.gameLevel.Length; i ++)
				{
				newResult += globalManager.gameLevel[i].bestScore;
				}
				globalManager.gameStatistics.totalScore = newResult;
				PlayerPrefs.SetInt("totalScore",globalManager.gameStatistics.totalScore);
			}
			
		globalManager.gameStatistics.completedMathes++;
		PlayerPrefs.SetInt("completedMathes",globalManager.gameStatistics.completedMathes);
		
		endPage.SetActive(true);
	}
	
	/// <summary>
	/// Pausing sets gameEnded, which stops the countdown and flip scoring until pauseOff resumes.
	/// </summary>
	public void pauseOn()
	{
		audioEffects.effectOn(0,1);
		gameEnded = true;
		physhicPause(true);
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = true;
		gamePage.SetActive(false);
		
		endPage.GetComponent<endPage>().onPause = true;
		endPage.SetActive(true);
	}
	
	public void pauseOff()
	{
		physhicPause(false);
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = false;
		endPage.SetActive(false);
		gamePage.SetActive(true);
		
		// If the fall message is still showing, it is set again after the pause.
		if(notificFlipPanel.gameObject.activeSelf && notificFlipPanel.gameObject.transform.GetChild(0).GetComponent<Text>().text == "Fall")
		{
		notificFlipPanel.setFallInfo("- 0:15");
		}
	}
	
	/// <summary>
	/// Turns milliseconds into m:ss, cutting off partial seconds. For example, 95000 and 95999 both
	/// show "1:35".
	/// </summary>
	string floatToTime(float floatNumber)
	{
	int minNumber = (int)(floatNumber / 60000f);
	floatNumber -= (minNumber * 60000);
	int secNumber = (int)(floatNumber / 1000f);
	
	return minNumber.ToString("0") + ":" + secNumber.ToString("00");
	}
	
	/// <summary>
	/// Pause freezes both heroes: the animators off, the rigidbodies kinematic with their
	/// velocities saved, and the scripts disabled. Resume restores the flip hero's velocity only
	/// while it is in flight, and restores the walking hero's only if pausing froze it. Resuming
	/// always clears gameEnded, so the timer runs again.
	/// </summary>
	public void physhicPause(bool isPause)
	{
		if(isPause)
		{
			
			if(currentHeroController != null)
			{
			currentHeroController.heroAnimator.enabled = false;
			
			forceMemory = currentHeroController.rigidbodyTaz.velocity;
			angularVelocityMemory = currentHeroController.rigidbodyTaz.angularVelocity;
			
			currentHeroController.rigidbodyTaz.isKinematic = true;
			
			currentHeroController.enabled = false;
			}
			
			if(currentHeroMoveController != null)
			{
			currentHeroMoveController.GetComponent<Animator>().enabled = false;
			
			if(currentHeroMoveController.GetComponent<Rigidbody>().isKinematic == false)
			{
			iskinematicMemory = true;
			
			forceMemoryMove = currentHeroMoveController.GetComponent<Rigidbody>().velocity;
			angularVelocityMemoryMove = currentHeroMoveController.GetComponent<Rigidbody>().angularVelocity;
			
			currentHeroMoveController.GetComponent<Rigidbody>().isKinematic = true;
			}
			
			currentHeroMoveController.enabled = false;
			}

		}
		else
		{
			if(currentHeroController != null)
			{
			currentHeroController.heroAnimator.enabled = true;
			
			if(currentHeroController.inFly)
			{
			currentHeroController.rigidbodyTaz.isKinematic = false;
			
			currentHeroController.rigidbodyTaz.velocity = forceMemory;
			currentHeroController.rigidbodyTaz.angularVelocity = angularVelocityMemory;
			}
			
			currentHeroController.enabled = true;
			}
			
			if(currentHeroMoveController != null)
			{
			currentHeroMoveController.GetComponent<Animator>().enabled = true;
			
			if(iskinematicMemory)
			{
				iskinematicMemory = false;
				
				currentHeroMoveController.GetComponent<Rigidbody>().isKinematic = false;
				
				currentHeroMoveController.GetComponent<Rigidbody>().angularVelocity = angularVelocityMemoryMove;
				currentHeroMoveController.GetComponent<Rigidbody>().velocity = forceMemoryMove;
			}
			
			currentHeroMoveController.enabled = true;
			}
			
			gameEnded = false;
		}
	}
	
	/// <summary>
	/// Multiplies by 1 + combo/10 and floors the result. A combo of 3 gives ×1.3, and a combo of 0
	/// only floors.
	/// </summary>
	public float calculateCombo(float points)
	{
		float pointsLocal = points;
		if(combo > 0)
		{
		pointsLocal = pointsLocal * (1 + ((float)combo / 10));
		}
		return Mathf.Floor(pointsLocal);
	}
	
	/// <summary>
	/// In free mode the combo panel always stays hidden. Otherwise it shows "Combo n" and "+ n×10%"
	/// while n is above 0 and hides at 0.
	/// </summary>
	void comboNotification()
	{
		if(globalManager.selectedLevel.mode == "free")
		{
			comboNotificationPanel.SetActive(false);
		}
		else
		{
			if(combo > 0)
			{
				comboNotificationPanel.GetComponent<RectTransform>().GetChild(0).GetComponent<Text>().text = "Combo " + combo;
				comboNotificationPanel.GetComponent<RectTransform>().GetChild(1).gameObject.SetActive(true);
				comboNotificationPanel.GetComponent<RectTransform>().GetChild(2).gameObject.SetActive(true);
				comboNotificationPanel.GetComponent<RectTransform>().GetChild(1).GetComponent<Text>().text = "+ " + (combo*10) + "%";
				comboNotificationPanel.SetActive(true);
			}
			else
			{
				comboNotificationPanel.SetActive(false);
			}
		}
	}
}
