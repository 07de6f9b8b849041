/*
 * Runs one jump-and-flip attempt of a rigidbody hero as a stage machine driven by touches, and
 * ends it in an animated landing or a ragdoll fall. Each accepted call to touchTheScreen moves
 * numberTouch one stage forward: set-up or bar swing, take-off, first trick, second trick,
 * opening. Each stage can lock touches for a few frames. Start adapts the hero to the ground, bar
 * or hand-stand setup; FixedUpdate swings the body round the bar or tips it forward, and Update
 * pins the foot or finger during animations, counts flips and half twists, and releases flight
 * after addForce. onHandOn either freezes the hero into the landing and reports flips and height,
 * or falls through to ragdollOn, which moves the pose onto a separate ragdoll and records a fall.
 */
using UnityEngine;

public class flipController : MonoBehaviour
{

    /// <summary>
    /// Set by Update when the landing settle ends, which is the first frame after
    /// finalAnimationEnded has been called while onFinal is set.
    /// </summary>
    public bool finalState;
    /// <summary>
    /// Raised as soon as a ragdoll fall begins, in ragdollOn or setBloodRagdoll.
    /// </summary>
    public bool finalFall;
    private int finalStateTimer;
    /// <summary>
    /// Raised by finalAnimationEnded; until then Update keeps easing the landed body toward
    /// basicQuartion.
    /// </summary>
    private bool finalAnimEnded;

    public Vector3 handBarDot;

    /// <summary>
    /// Settings for this attempt; Start and the stage code overwrite startAngle, rotateDirection
    /// and rotateFlipDirection on it, so later code sees the adjusted values.
    /// </summary>
    public pkflightdll.flipOptions currentFlipOptions;
    public Animator heroAnimator;
    public Transform tazHero;
    public Transform headHero;
    public Transform rightPalecHero;
    public Transform rightStopaHero;
    public Rigidbody rigidbodyTaz;
    /// <summary>
    /// Bones of the animated hero. ragdollOn copies each of the 23 onto transformPartRagdoll at the
    /// same index, so both arrays must list matching bones in the same order. Bone 0 is turned in
    /// Start, 14 and 17 carry colliders kept off for the hand stand until flight, and 20 holds the
    /// hair renderer as its child 1.
    /// </summary>
    public Transform[] transformPart = new Transform[23];

    /// <summary>
    /// Ground height for the landing: onHandOn pins the right foot at this Y plus 0.07.
    /// </summary>
    public float targetOnGandY;

    /// <summary>
    /// Anchor the right foot is held to; Update shifts tazHero by the opposite of the foot's
    /// movement away from it. Taken in Start and replaced on landing in onHandOn.
    /// </summary>
    private Vector3 rpevRightStopaVec;
    /// <summary>
    /// The same anchor for the right finger in the hand stand, taken at the first touch.
    /// </summary>
    private Vector3 rpevRightFingerVec;
    public Transform rightFingerTransform;

    /// <summary>
    /// Set-up phase after the first ground touch; Update pins the anchor for up to 0.65 seconds of
    /// frame time, counted in timerToRotate, then switches to rotatePos.
    /// </summary>
    private bool jumpPos;
    private float timerToRotate;
    /// <summary>
    /// Tipping phase run by FixedUpdate; if the take-off touch does not clear it in time, it ends
    /// in a fall.
    /// </summary>
    private bool rotatePos;
    /// <summary>
    /// Take-off phase; Update pins the anchor while changeTimer counts frames up to
    /// jumpTimerAnimation, then calls addForce.
    /// </summary>
    private bool jump;
    private int changeTimer;

    /// <summary>
    /// Set by the first outcome, a landing or a fall; every outcome path checks it, so only one
    /// runs per attempt.
    /// </summary>
    public bool inFall;
    /// <summary>
    /// Set when the letFly delay ends or tipping ends; landing, falling and flip counting only
    /// happen while it is set.
    /// </summary>
    public bool inFly;
    /// <summary>
    /// Stage reached by touches: 0 ready, 1 set-up or swing, 2 take-off, 3 first trick, 4 second
    /// trick, 5 opened out.
    /// </summary>
    public byte numberTouch;
    /// <summary>
    /// Set on opening out; onHandOn accepts a landing only after this.
    /// </summary>
    public bool inOut;
    /// <summary>
    /// Landing settle phase, started by onHandOn and ended once finalAnimEnded is raised.
    /// </summary>
    private bool onFinal;
    /// <summary>
    /// Rotation the landing eases toward; stored at the first touch, or in Start for the hand
    /// stand, and swapped at each half twist.
    /// </summary>
    public Quaternion basicQuartion;
    public Vector3 startPositionHero;
    /// <summary>
    /// Raised when the first trick starts at stage 2.
    /// </summary>
    public bool inFlip;
    /// <summary>
    /// While blockTouch is set, Update counts frames in blockTimer up to blockLimit, so a lock
    /// lasts blockLimit + 1 frames: a limit of 8 blocks touches for 9 frames.
    /// </summary>
    private bool blockTouch;
    private byte blockTimer;
    private byte blockLimit;
    public bool fail; //если упал

	// Use this for initialization

	void Start ()
    {
        // Frames between the take-off touch and addForce; the hand stand lowers it to 1 below.
        jumpTimerAnimation = 5;

        // From here the blood projector moves with the hero.
        bloodProjector.transform.parent = transform;
        cameraControllerScript = Camera.main.GetComponent<cameraController>();

        // On the bar every body renderer is hidden and Update shows them again after 0.010 seconds
        // of frame time; with any frame longer than that, they reappear on the second Update.
        if (currentFlipOptions.isHorizontalBar)
        {
            bodyMeshRenderer = transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
            topMeshRenderer = transform.GetChild(5).GetComponent<SkinnedMeshRenderer>();
            bottomMeshRenderer = transform.GetChild(3).GetComponent<SkinnedMeshRenderer>();
            footMeshRenderer = transform.GetChild(2).GetComponent<SkinnedMeshRenderer>();
            hairMeshRenderer = transformPart[20].GetChild(1).GetComponent<MeshRenderer>();
            bodyMeshRenderer.enabled = false;
            topMeshRenderer.enabled = false;
            bottomMeshRenderer.enabled = false;
            footMeshRenderer.enabled = false;
            hairMeshRenderer.enabled = false;
            timerToRenderMeshLimit = 0.010f;
            renderMesh = true;

            heroAnimator.SetBool("barStay", true);
            rotationDotBar = currentFlipOptions.horizontalBarRotateDot;
            // The start angle is zeroed before it is applied below, so on the bar the root turn
            // adds nothing and the check against 179 further down always reverses
            // rotateFlipDirection.
            currentFlipOptions.startAngle = 0f;
            // The bar's collider stays off until Update turns it back on 16 frames after addForce.
            currentFlipOptions.horizontalbarTransform.GetComponent<BoxCollider>().enabled = false;

            // The moon variant swings round the bar in the opposite direction, since FixedUpdate
            // rotates about rotateDirection.
            if (currentFlipOptions.isMoon)
            {
                currentFlipOptions.rotateDirection = -currentFlipOptions.rotateDirection;
            }

        }

        // Turns root bone 0 about its Y axis by the configured start angle.
        transformPart[0].eulerAngles = new Vector3(transformPart[0].eulerAngles.x, transformPart[0].eulerAngles.y + currentFlipOptions.startAngle, transformPart[0].eulerAngles.z);

        // The hand stand hides the renderers the same way as the bar. Its root is turned 180
        // degrees about Z, and limb colliders 14 and 17 stay off until flight.
        if (currentFlipOptions.isHandStay)
        {
            bodyMeshRenderer = transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
            topMeshRenderer = transform.GetChild(5).GetComponent<SkinnedMeshRenderer>();
            bottomMeshRenderer = transform.GetChild(3).GetComponent<SkinnedMeshRenderer>();
            footMeshRenderer = transform.GetChild(2).GetComponent<SkinnedMeshRenderer>();
            hairMeshRenderer = transformPart[20].GetChild(1).GetComponent<MeshRenderer>();
            bodyMeshRenderer.enabled = false;
            topMeshRenderer.enabled = false;
            bottomMeshRenderer.enabled = false;
            footMeshRenderer.enabled = false;
            hairMeshRenderer.enabled = false;
            timerToRenderMeshLimit = 0.010f;
            renderMesh = true;

            // The hand stand's first touch does not store a landing rotation, so it is taken here.
            basicQuartion = tazHero.rotation;
            transformPart[0].eulerAngles = new Vector3(transformPart[0].eulerAngles.x, transformPart[0].eulerAngles.y, transformPart[0].eulerAngles.z + 180f);
            heroAnimator.SetBool("onHandStay", true);
            transformPart[14].GetComponent<BoxCollider>().enabled = false;
            transformPart[17].GetComponent<BoxCollider>().enabled = false;
            // Take-off then reaches addForce on the second Update instead of the sixth.
            jumpTimerAnimation = 1;
        }
        
        // The ragdoll root is detached so it no longer follows the hero; ragdollOn later copies
        // the pose onto it and activates it.
        transformPartRagdoll[0].parent = null;

        // A start angle below 179 reverses the spin direction that addTorque and addForce use.
        if (currentFlipOptions.startAngle < 179f)
        {
            currentFlipOptions.rotateFlipDirection = -currentFlipOptions.rotateFlipDirection;
        }
        // If the swing axis has a Z part beyond ±0.1, movement is kept in the X–Y plane with Z
        // frozen and xzDir set; otherwise X is frozen and movement stays in Y–Z. Y rotation is
        // frozen in both cases, and Update reads xzDir to choose which two axes to correct while
        // pinning.
        if (currentFlipOptions.rotateDirection.z < -0.1f || currentFlipOptions.rotateDirection.z > 0.1f)
        {
            rigidbodyTaz.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
            xzDir = true;
        }
        else
        {
            rigidbodyTaz.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
            xzDir = false;
        }

        // Initial foot anchor for set-up and take-off, and the start of the running maximum height
        // that onHandOn turns into the reported jump height.
        rpevRightStopaVec = rightStopaHero.position;
        startHeightPosition = tazHero.position.y;

    }
    /// <summary>
    /// True when the hero moves in X and Y with Z frozen, false when it moves in Y and Z with X
    /// frozen.
    /// </summary>
    private bool xzDir;

    /// <summary>
    /// Gives the spin impulse for stage 1 (firstTrick) or stage 2 (twoTrick).
    /// </summary>
    private void addTorque(byte numberTrick)
    {
        string trickName = string.Empty;
        // Existing spin is cleared first, so each trick sets the spin instead of adding to it; a
        // trick name with no case below gets no impulse and leaves the body with no spin.
        rigidbodyTaz.angularVelocity = Vector3.zero;
        float sd = 0f;
        // Sign factor sd: -1 on the bar and +1 otherwise, inverted for back flips; a back moon on
        // the bar also scales it to 0.7.
        if (currentFlipOptions.isHorizontalBar)
        {
            sd = -1f;
        }
        else
        {
            sd = 1f;
        }

        if (currentFlipOptions.flipSide == "back")
        {
            sd = -sd;
            if (currentFlipOptions.isHorizontalBar && currentFlipOptions.isMoon)
            {
                sd = sd * 0.7f;
            }
        }

		// Torque multiplier: fixed at 1.4833333 in the tutorial, otherwise 1.4 + flipSpeed / 12,
		// so flipSpeed 1 matches the tutorial value and flipSpeed 6 gives 1.9.
		float coeffMoreTorque = 1.4833333f;
		if (levelManagerScript.tutorialManagerLocal == null)
		{
			coeffMoreTorque = 1.4f + globalManager.localPlayerStats.heroSkills.flipSpeed / 12f;
		}

        // Impulse = rotateFlipDirection × sd × base × coeffMoreTorque, with the base picked by
        // trick, side and setup. Example: a front basicGroup on the ground in the tutorial gives 1
        // × 55 × 1.4833 ≈ 81.6 along rotateFlipDirection.
        switch (numberTrick)
        {
            case 1:
                trickName = currentFlipOptions.firstTrick;
                switch (trickName)
                {
                    case "basicGroup":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 55 * coeffMoreTorque, ForceMode.Impulse);
                        break;
                    case "blansh":
                        if (currentFlipOptions.isHandStay)
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 15 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
                            if (currentFlipOptions.flipSide == "back")
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 25 * coeffMoreTorque, ForceMode.Impulse);
                            }
                            else
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 20 * coeffMoreTorque, ForceMode.Impulse);
                            }
                            
                        }
                        break;
                    case "open":
                        if (currentFlipOptions.flipSide == "back")
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 15 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
                            if (currentFlipOptions.isHorizontalBar)
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 10 * coeffMoreTorque, ForceMode.Impulse);
                            }
                            else
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 15 * coeffMoreTorque, ForceMode.Impulse);
                            }
                        }
                            
                        break;
                    case "pike":
                        if (currentFlipOptions.flipSide == "back")
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 30 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 18 * coeffMoreTorque, ForceMode.Impulse);
                        }
                            
                        break;
                    case "twist":
                        if (currentFlipOptions.flipSide == "back")
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 18 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
                                if (currentFlipOptions.isHorizontalBar)
                                {
									rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 10 * coeffMoreTorque, ForceMode.Impulse);
                                }
                                else
                                {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 18 * coeffMoreTorque, ForceMode.Impulse);
                                }
                        }
                            
                        break;
                }
                    break;
            // Second-trick bases are smaller; for a front blansh or pike they also depend on
            // whether the first trick was basicGroup.
            case 2:
                trickName = currentFlipOptions.twoTrick;
                switch (trickName)
                {
                    case "basicGroup":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 45 * coeffMoreTorque, ForceMode.Impulse);
                        break;
                    case "blansh":
                        if (currentFlipOptions.flipSide == "back")
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 9 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
                            if (currentFlipOptions.firstTrick == "basicGroup")
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 7 * coeffMoreTorque, ForceMode.Impulse);
                            }
                            else
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 9 * coeffMoreTorque, ForceMode.Impulse);
                            }
                        }
                            
                        break;
                    case "open":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 5 * coeffMoreTorque, ForceMode.Impulse);
                        break;
                    case "pike":
                        if (currentFlipOptions.flipSide == "back")
                        {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 25 * coeffMoreTorque, ForceMode.Impulse);
                        }
                        else
                        {
                            if (currentFlipOptions.firstTrick == "basicGroup")
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 9 * coeffMoreTorque, ForceMode.Impulse);
                            }
                            else
                            {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * sd * 19 * coeffMoreTorque, ForceMode.Impulse);
                            }
                        }
                            
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Puts the main rigidbody to sleep, so physics stops moving it until it wakes.
    /// </summary>
    public void sleepRigidbody()
    {
        rigidbodyTaz.Sleep();
    }
    /// <summary>
    /// After this call, the next Update with onFinal set stops the landing settle and raises
    /// finalState.
    /// </summary>
    public void finalAnimationEnded()
    {
        finalAnimEnded = true;
    }
    private float startHeightPosition;
    private int jumpTimerAnimation;
    private SkinnedMeshRenderer bodyMeshRenderer;
    private SkinnedMeshRenderer topMeshRenderer;
    private SkinnedMeshRenderer bottomMeshRenderer;
    private SkinnedMeshRenderer footMeshRenderer;
    private MeshRenderer hairMeshRenderer;
    private bool renderMesh;
    private float timerToRenderMeshLimit;
    private float timerMeshToRenderMesh;
    private float twistAngle;
    private bool inTwist;
    private bool letFly;
    private byte timerToFly;
    private bool addForceFront;
    private byte timerToAddForce;
    /// <summary>
    /// Level manager used for the tutorial check, the outcome notifications and the blood particle;
    /// it is hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public levelManager levelManagerScript;
    /// <summary>
    /// Velocity saved every FixedUpdate, which the ragdoll bodies inherit when a fall starts.
    /// </summary>
    private Vector3 forceVector;
    /// <summary>
    /// Advances the stage machine by one step per accepted touch. Stages are tested from 4 down to
    /// 0, so the stage a block moves to has already been passed in this call and one touch never
    /// runs two stages.
    /// </summary>
    public void touchTheScreen()
    {
        // A touch within the frames that the last stage locked (blockLimit) is ignored.
        if (blockTouch)
        {
            return;
        }
        // Stage 4 to 5: open out. Spin drops to 35% and inOut makes a landing possible.
        if (numberTouch == 4 && !inTwist)
        {
            audioEffects.effectOn(5, 1f);
            numberTouch = 5;
            rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;
            heroAnimator.SetBool("out", true);
            inOut = true;
        }
        // Stage 3: the second trick starts, or the hero opens out at once when twoTrick is "none".
        // During a twist the touch is only stored in inTwist, further stage-3 touches are ignored,
        // and Update makes the same switch at the next half turn.
        if (numberTouch == 3 && !inTwist)
        {
            audioEffects.effectOn(5, 1f);
            if (currentFlipOptions.firstTrick != "twist")
            {
                if (currentFlipOptions.twoTrick != "none")
                {
                    addTorque(2);
                    heroAnimator.SetBool(currentFlipOptions.firstTrick, false);
                    heroAnimator.SetBool(currentFlipOptions.twoTrick, true);
                    numberTouch = 4;
                    blockTouch = true;
                    blockLimit = 3;
                }
                else
                {
                    rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;
                    heroAnimator.SetBool("out", true);
                    inOut = true;
                    numberTouch = 5;
                }
            }
            else
            {
                inTwist = true;
            }
        }
        // Stage 2 to 3: the first trick's impulse and animation start, and touches lock for 3
        // frames.
        if (numberTouch == 2)
        {
            audioEffects.effectOn(5, 1f);
            blockTouch = true;
            blockLimit = 2;
            numberTouch = 3;
            addTorque(1);
            heroAnimator.SetBool(currentFlipOptions.firstTrick, true);
            inFlip = true;
        }
        // Stage 1 to 2: take-off, with touches locked for 9 frames. On the bar the swing stops and
        // the impulse comes at once. On the ground or hand stand, clearing rotatePos stops the
        // tipping, and Update pins the anchor through the jump animation before calling addForce.
        if (numberTouch == 1)
        {
            audioEffects.effectOn(5, 1f);
            numberTouch = 2;
            blockTouch = true;
            blockLimit = 8;
            if (currentFlipOptions.isHorizontalBar)
            {
                isRotateBar = false;
                heroAnimator.SetBool("barJump", true);
                addForce();
            }
            else
            {
                rotatePos = false;
                jump = true;
                jumpPos = false;
                if (!currentFlipOptions.isHandStay)
                {
                    heroAnimator.SetBool("jumpBack", true);
                }
                else
                {
                    heroAnimator.SetBool("barJump", true);
                }
            }
        }
        // Stage 0 to 1: the bar swing starts, or the ground set-up crouch, which locks touches for
        // 26 frames, or the hand-stand preparation. The bar and the ground store the current
        // rotation as the landing target, and the finger position is recorded for hand-stand
        // pinning.
        if (numberTouch == 0)
        {

            if (currentFlipOptions.isHorizontalBar)
            {
                numberTouch = 1;
                basicQuartion = tazHero.rotation;
                heroAnimator.SetBool("rotateBar", true);
                isRotateBar = true;
            }
            else
            {
                numberTouch = 1;
                if (!currentFlipOptions.isHandStay)
                {
                    blockTouch = true;
                    blockLimit = 25;
                    basicQuartion = tazHero.rotation;
                    if (currentFlipOptions.flipSide == "back")
                    {
                        heroAnimator.SetBool("jumpPosBack", true);
                    }
                    else
                    {
                        heroAnimator.SetBool("jumpPosForward", true);
                    }
                }
                else
                {
                    heroAnimator.SetBool("prepareJumpWithHands", true);
                }
                rpevRightFingerVec = rightFingerTransform.position;
                jumpPos = true;
            }
        }
    }

    /// <summary>
    /// Tipping factor; it grows by 6% every fixed step from 1.1.
    /// </summary>
    float speedRotate = 1.1f;
    /// <summary>
    /// Degrees turned round the bar in each fixed step.
    /// </summary>
    float speedRotateBar = 3.9f;
    /// <summary>
    /// Flips counted in flight and reported on landing.
    /// </summary>
    private byte angleFlip;
    /// <summary>
    /// Arms the flip counter, so each upright pass counts only once.
    /// </summary>
    private bool flipCalc;

    /// <summary>
    /// Pivot point of the bar swing, taken from the options in Start.
    /// </summary>
    private Vector3 rotationDotBar;
    private bool isRotateBar;
    /// <summary>
    /// While set, both the bar swing and the tipping pause.
    /// </summary>
    public bool blockRotate;
    void FixedUpdate()
    {
        // Saved here, so a fall that starts during any later call uses the latest physics
        // velocity.
        forceVector = rigidbodyTaz.velocity;

            if (isRotateBar && !blockRotate)
            {
                // The rotateBar animation flag switches inside narrow windows of Z angle: 45–50
                // and 280–285 degrees, or 130–140 and 270–280 for the moon. The GetBool check lets
                // each window switch it once per pass instead of on every step inside it.
                if (!currentFlipOptions.isMoon)
                {
                    if (heroAnimator.transform.localEulerAngles.z > 45f)
                    {
                        if (heroAnimator.transform.localEulerAngles.z < 50f && heroAnimator.GetBool("rotateBar") == false)
                        {
                            heroAnimator.SetBool("rotateBar", true);
                        }
                    }
                    if (heroAnimator.transform.localEulerAngles.z > 280f)
                    {
                        if (heroAnimator.transform.localEulerAngles.z < 285f && heroAnimator.GetBool("rotateBar") == true)
                        {
                            heroAnimator.SetBool("rotateBar", false);
                        }
                    }
                }
                else
                {
                    if (heroAnimator.transform.localEulerAngles.z > 130f)
                    {
                        if (heroAnimator.transform.localEulerAngles.z < 140f && heroAnimator.GetBool("rotateBar") == false)
                        {
                            heroAnimator.SetBool("rotateBar", true);
                        }
                    }
                    if (heroAnimator.transform.localEulerAngles.z > 270f)
                    {
                        if (heroAnimator.transform.localEulerAngles.z < 280f && heroAnimator.GetBool("rotateBar") == true)
                        {
                            heroAnimator.SetBool("rotateBar", false);
                        }
                    }
                }
                // A start angle beyond ±1 degree reverses the swing axis.
                if (currentFlipOptions.startAngle > 1f || currentFlipOptions.startAngle < -1f)
                {
                    heroAnimator.transform.RotateAround(rotationDotBar, -currentFlipOptions.rotateDirection, speedRotateBar);
                }
                else
                {
                    heroAnimator.transform.RotateAround(rotationDotBar, currentFlipOptions.rotateDirection, speedRotateBar);
                }
            }

            // Tipping: each step speedRotate grows by 6% and the body turns 0.01 × speedRotate
            // degrees. From 1.1 it passes 500 after about 106 steps, at roughly 5 degrees per
            // step, and a fall follows.
            if (rotatePos && !blockRotate)
            {
                speedRotate += speedRotate * 0.06f;
                transform.RotateAround(currentFlipOptions.rotateAroundVector, currentFlipOptions.rotateDirection, 0.01f * speedRotate);
                if (speedRotate >= 500)
                {
                    // inFly is set before ragdollOn because ragdollOn only acts in flight.
                    rotatePos = false;
                    inFly = true;
                    ragdollOn();
                }
            }
        
    }
    /// <summary>
    /// Per-frame phases, each under its own flag: showing the renderers, tracking the peak height,
    /// pinning the anchor, the landing settle, flip and twist counting, the touch lock and the
    /// flight delay.
    /// </summary>
    void Update()
    {
        
        if (renderMesh)
        {
            if (timerMeshToRenderMesh < timerToRenderMeshLimit)
            {
                timerMeshToRenderMesh += Time.deltaTime;
            }
            else
            {
                renderMesh = false;
                bodyMeshRenderer.enabled = true;
                topMeshRenderer.enabled = true;
                bottomMeshRenderer.enabled = true;
                footMeshRenderer.enabled = true;
                hairMeshRenderer.enabled = true;
            }
        }

        // Running maximum of the body height, used by onHandOn for the jump height.
        if (tazHero.position.y > startHeightPosition)
        {
            startHeightPosition = tazHero.position.y;
        }

        // Set-up: for up to 0.65 seconds the body is shifted by the opposite of the foot's
        // movement (the finger's for the hand stand) since its anchor, so that point stays still
        // while the animation plays. Only the two axes of the motion plane change: Y and Z when
        // xzDir is false, X and Y when it is true.
        if (jumpPos)
        {
            if (timerToRotate < 0.65f)
            {
                if (!xzDir)
                {
                    if (!currentFlipOptions.isHandStay)
                    {
                        tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - rpevRightStopaVec.z));
                    }
                    else
                    {
                        tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightFingerTransform.position.y - rpevRightFingerVec.y), tazHero.position.z - (rightFingerTransform.position.z - rpevRightFingerVec.z));
                    }
                }
                else
                {
                    if (!currentFlipOptions.isHandStay)
                    {
                        tazHero.position = new Vector3(tazHero.position.x - (rightStopaHero.position.x - rpevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z);
                    }
                    else
                    {
                        tazHero.position = new Vector3(tazHero.position.x - (rightFingerTransform.position.x - rpevRightFingerVec.x), tazHero.position.y - (rightFingerTransform.position.y - rpevRightFingerVec.y), tazHero.position.z);   
                    }
                }
                
                
                timerToRotate += Time.deltaTime;
                // The hand stand corrects for a single frame and goes straight to tipping.
                if (currentFlipOptions.isHandStay)
                {
                    rotatePos = true;
                    jumpPos = false;
                }
            }
            else
            {
                rotatePos = true;
                jumpPos = false;
            }
        }
        // Take-off uses the same pinning for jumpTimerAnimation + 1 frames, 6 on the ground or 2
        // for the hand stand, and then calls addForce.
        if (jump)
        {
            if (!xzDir)
            {
                if (!currentFlipOptions.isHandStay)
                {
                    tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - rpevRightStopaVec.z));
                }
                else
                {
                    tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightFingerTransform.position.y - rpevRightFingerVec.y), tazHero.position.z - (rightFingerTransform.position.z - rpevRightFingerVec.z));
                }
            }
            else
            {
                if (!currentFlipOptions.isHandStay)
                {
                    tazHero.position = new Vector3(tazHero.position.x - (rightStopaHero.position.x - rpevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z);
                }
                else
                {
                    tazHero.position = new Vector3(tazHero.position.x - (rightFingerTransform.position.x - rpevRightFingerVec.x), tazHero.position.y - (rightFingerTransform.position.y - rpevRightFingerVec.y), tazHero.position.z);
                }
                
            }
            if (changeTimer < jumpTimerAnimation)
            {
                changeTimer++;
            }
            else
            {
                changeTimer = 0;
                jump = false;
                addForce();
            }
        }
        // Landing settle: each frame the rotation moves 5% of the remaining way to basicQuartion
        // while the right foot is held at the anchor set in onHandOn.
        if (onFinal)
        {
            if (!finalAnimEnded)
            {
                tazHero.rotation = Quaternion.Lerp(tazHero.rotation, basicQuartion, 0.05f);
                if (!xzDir)
                {
                    tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - rpevRightStopaVec.z));
                }
                else
                {
                    tazHero.position = new Vector3(tazHero.position.x - (rightStopaHero.position.x - rpevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - rpevRightStopaVec.y), tazHero.position.z);
                }
            }
            else
            {
                onFinal = false;
                finalState = true;
            }
        }
        // Flip counting: a flip counts when the Z angle enters 0–25 degrees while armed. It
        // re-arms only beyond 25 degrees with the body above the right foot, so staying near
        // upright counts once.
        if (inFly)
        {
            if (tazHero.eulerAngles.z > 0)
            {
                if (tazHero.eulerAngles.z < 25)
                {
                    if (flipCalc == false)
                    {
                        angleFlip++;
                        flipCalc = true;
                    }
                }
            }
            if (tazHero.eulerAngles.z > 25)
            {
                if (tazHero.position.y > rightStopaHero.position.y)
                {
                    if (flipCalc == true)
                    {
                        flipCalc = false;
                    }
                }
            }
        }

        // Twist: while stage 3 holds a twist, the body turns 10 degrees a frame about its own Y
        // axis, so each half turn takes 18 frames.
        if (numberTouch == 3 && currentFlipOptions.firstTrick == "twist")
        {
            tazHero.transform.Rotate(new Vector3(0f, 1f, 0f), 10f);
            twistAngle += 10f;
            // At every 180 degrees the landing target is swapped between paired fixed
            // orientations, such as (0,0,-1,0) and (-1,0,0,0), which are 180-degree turns about Z
            // and X. yj stops a second swap in the same half turn, and a target that matches no
            // entry stays as it was.
            if (twistAngle / 180f >= 1f)
            {
                twistAngle -= 180f;
                bool yj = false;
                if (currentFlipOptions.rotateDirection.z > 0f)
                {
                    if (basicQuartion.x < -0.99f && yj == false)
                    {
                        basicQuartion = new Quaternion(0f, 0f, -1f, 0f);
                        yj = true;
                    }
                    if (basicQuartion.z < -0.99f && yj == false)
                    {
                        basicQuartion = new Quaternion(-1f, 0f, 0f, 0f);
                        yj = true;
                    }
                }
                else
                {
                    if (basicQuartion.x < 0.01f && basicQuartion.x > -0.01f && basicQuartion.z < -0.99f && basicQuartion.z > -1.01f && yj == false)
                    {
                        basicQuartion = new Quaternion(1f, 0f, 0f, 0f);
                        yj = true;
                    }
                    if (basicQuartion.x > 0.99f && basicQuartion.x < 1.01f && basicQuartion.z < 0.01f && basicQuartion.z > -0.01f && yj == false)
                    {
                        basicQuartion = new Quaternion(0f, 0f, -1f, 0f);
                        yj = true;
                    }
                }
                if (currentFlipOptions.rotateDirection.x < 0f)
                {
                    if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && yj == false)
                    {
                        basicQuartion = new Quaternion(0.7f, 0f, -0.7f, 0f);
                        yj = true;
                    }
                    if (basicQuartion.x > 0.69f && basicQuartion.x < 0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && yj == false)
                    {
                        basicQuartion = new Quaternion(-0.7f, 0f, -0.7f, 0f);
                        yj = true;
                    }
                }
                else
                {
                    if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z > 0.69f && basicQuartion.z < 0.71f && yj == false)
                    {
                        basicQuartion = new Quaternion(-0.7f, 0f, -0.7f, 0f);
                        yj = true;
                    }
                    if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && yj == false)
                    {
                        basicQuartion = new Quaternion(-0.7f, 0f, 0.7f, 0f);
                        yj = true;
                    }
                }
                // A stage-3 touch stored during the twist takes effect here at the half-turn
                // boundary, with the same result as in touchTheScreen.
                if (inTwist)
                {
                    if (currentFlipOptions.twoTrick != "none")
                    {
                        addTorque(2);
                        heroAnimator.SetBool(currentFlipOptions.firstTrick, false);
                        heroAnimator.SetBool(currentFlipOptions.twoTrick, true);
                        numberTouch = 4;
                        blockTouch = true;
                        blockLimit = 3;
                    }
                    else
                    {
                        rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;
                        heroAnimator.SetBool("out", true);
                        inOut = true;
                        numberTouch = 5;
                    }
                    inTwist = false;
                }
            }
        }

        // Counts the touch lock down in frames; see blockTimer.
        if (blockTouch)
        {
            if (blockTimer < blockLimit)
            {
                blockTimer++;
            }
            else
            {
                blockTimer = 0;
                blockTouch = false;
            }
        }

        // Flight starts 16 frames after addForce. The limb and bar colliders come back on and
        // inFly is set, so no landing or fall can trigger before then.
        if (letFly)
        {
            if (timerToFly < 15)
            {
                timerToFly++;
            }
            else
            {
                transformPart[14].GetComponent<BoxCollider>().enabled = true;
                transformPart[17].GetComponent<BoxCollider>().enabled = true;
                if (currentFlipOptions.isHorizontalBar)
                {
                    currentFlipOptions.horizontalbarTransform.GetComponent<BoxCollider>().enabled = true;
                }
                letFly = false;
                inFly = true;
            }
        }
    }
    /// <summary>
    /// Ragdoll bones that receive the hero's pose at the same indices; element 0 is the root
    /// detached in Start.
    /// </summary>
    public Transform[] transformPartRagdoll = new Transform[23];
    public GameObject bloodProjector;
    public GameObject bloodProjector2;
    private cameraController cameraControllerScript;
    /// <summary>
    /// The 11 ragdoll bodies released when a fall starts; body 0 becomes the camera target.
    /// </summary>
    public Rigidbody[] rigidbodyPartRagdoll = new Rigidbody[11];
    /// <summary>
    /// Jump impulse: the body becomes dynamic, gets a push and a spin, and the letFly delay starts.
    /// Example on the ground outside the tutorial with jumpPower 3: 55 × (1 + 3/15) = 66 along -up.
    /// The tutorial uses 55 × 1.0667, the value jumpPower 1 would give.
    /// </summary>
    public void addForce()
    {
        rigidbodyTaz.isKinematic = false;
        // On the bar the push runs along the body's right axis, 70 backward or 75 forward for the
        // moon. The spin is 15 or 6 along rotateFlipDirection, reversed for a front flip, and its
        // size depends on side and moon.
        if (currentFlipOptions.isHorizontalBar)
        {
            if (!currentFlipOptions.isMoon)
            {
                rigidbodyTaz.AddForce(-tazHero.right * 70f, ForceMode.Impulse);
            }
            else
            {
                rigidbodyTaz.AddForce(tazHero.right * 75f, ForceMode.Impulse);
            }
            if (currentFlipOptions.flipSide == "back")
            {
				if (!currentFlipOptions.isMoon)
					rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 15f, ForceMode.Impulse);
				else
                rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 6f, ForceMode.Impulse);
            }
            else
            {
                if (!currentFlipOptions.isMoon)
                rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 6f, ForceMode.Impulse);
                else
                rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 15f, ForceMode.Impulse);
            }
        }
        else
        {
            if (!currentFlipOptions.isHandStay)
            {
                if (levelManagerScript.tutorialManagerLocal == null)
                {
                    rigidbodyTaz.AddForce(-tazHero.up * 55f * (1f + globalManager.localPlayerStats.heroSkills.jumpPower / 15f), ForceMode.Impulse);
                }
                else
                {
                    rigidbodyTaz.AddForce(-tazHero.up * 55f * 1.0666666666666666666666666666667f, ForceMode.Impulse);
                }
            }
            else
            {
                // The hand stand pushes along +up with 35 × 1.0667 ≈ 37.3, whatever the hero's
                // skills.
                rigidbodyTaz.AddForce(tazHero.up * 35 * 1.0666666666666666666666666666667f, ForceMode.Impulse);
            }
            // Spin of 7 along rotateFlipDirection, reversed for back flips.
            if (currentFlipOptions.flipSide == "back")
            {
                rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 7f, ForceMode.Impulse);
            }
            else
            {
                rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 7f, ForceMode.Impulse);
            }
        }
        letFly = true;
    }
    /// <summary>
    /// Handles contact. It counts as a landing only if no outcome has happened yet, the hero is in
    /// flight and has opened out, and the Z angle is strictly between 130 and 205 degrees. Anything
    /// else goes to ragdollOn, which itself does nothing before flight or after an outcome.
    /// </summary>
    public void onHandOn()
    {
        if (!inFall)
        {
            if (inFly)
            {
                if (inOut)
                {
                    if (tazHero.eulerAngles.z > 130)
                    {
                        if (tazHero.eulerAngles.z < 205)
                        {
                            audioEffects.effectOn(4, 0.0125f);
                            inFall = true;
                            changeTimer = 0;
                            // Infinite drag and kinematic mode take the body out of physics, so
                            // the animation and Update's foot pinning set the pose.
                            rigidbodyTaz.drag = Mathf.Infinity;
                            rigidbodyTaz.angularDrag = Mathf.Infinity;
                            rigidbodyTaz.isKinematic = true;
                            heroAnimator.SetBool("onHand", true);
                            rpevRightStopaVec = new Vector3(rightStopaHero.position.x, targetOnGandY + 0.07f, rightStopaHero.position.z);

                            onFinal = true;
                            // Reported height is half the gap between the highest body height
                            // reached and the foot, rounded to one decimal by formatting and
                            // parsing in the same culture. Example: a peak of 5.3 and a foot at
                            // 0.5 give 2.4.
                            float pioi = float.Parse((Mathf.Abs(startHeightPosition - rightStopaHero.position.y) / 2).ToString("0.0"));
                            levelManagerScript.notificFlipInfo(angleFlip, pioi);
                            // The jump counter is saved to PlayerPrefs at once.
                            globalManager.gameStatistics.jumps++;
                            PlayerPrefs.SetInt("jumps", globalManager.gameStatistics.jumps);
                            return;
                        }
                    }
                }
            }
        }
        ragdollOn();
    }
    /// <summary>
    /// Starts the fall once, and only in flight. The 23 bone poses are copied, the 11 bodies are
    /// released with the velocity from the last FixedUpdate, the camera follows body 0, the
    /// animated hero is hidden, the level is notified, and the jumps and falls counters are saved.
    /// </summary>
    public void ragdollOn()
    {
        if (!inFall)
        {
            if (inFly)
            {
                audioEffects.effectOn(6, 0.05f);
                finalFall = true;
                transformPartRagdoll[0].gameObject.SetActive(true);
                inFall = true;
                for (byte i = 0; i < 23; i++)
                {
                    transformPartRagdoll[i].position = transformPart[i].position;
                    transformPartRagdoll[i].rotation = transformPart[i].rotation;
                }
                for (byte i = 0; i < 11; i++)
                {
                    rigidbodyPartRagdoll[i].isKinematic = false;
                    rigidbodyPartRagdoll[i].velocity = forceVector;
                }
                fail = true;
                cameraControllerScript.targetObject = rigidbodyPartRagdoll[0].transform;
                heroAnimator.gameObject.SetActive(false);
                levelManagerScript.notificFallInfo();
                globalManager.gameStatistics.jumps++;
                PlayerPrefs.SetInt("jumps", globalManager.gameStatistics.jumps);
                globalManager.gameStatistics.falls++;
                PlayerPrefs.SetInt("falls", globalManager.gameStatistics.falls);
            }
        }
    }
    /// <summary>
    /// Same fall as ragdollOn, plus the level's blood particle moved to bloodPosition and played.
    /// </summary>
    public void setBloodRagdoll(Vector3 bloodPosition, Transform parentObject, Collider targetObjectCollider)
    {
        if (!inFall)
        {
            if (inFly)
            {
                audioEffects.effectOn(6, 0.05f);
                finalFall = true;
                transformPartRagdoll[0].gameObject.SetActive(true);
                inFall = true;
                for (byte i = 0; i < 23; i++)
                {
                    transformPartRagdoll[i].position = transformPart[i].position;
                    transformPartRagdoll[i].rotation = transformPart[i].rotation;
                }
                for (byte i = 0; i < 11; i++)
                {
                    rigidbodyPartRagdoll[i].isKinematic = false;
                    rigidbodyPartRagdoll[i].velocity = forceVector;
                }
                fail = true;
                cameraControllerScript.targetObject = rigidbodyPartRagdoll[0].transform;
                heroAnimator.gameObject.SetActive(false);
                levelManagerScript.bloodParticle.transform.position = bloodPosition;
                levelManagerScript.bloodParticle.Play();
                levelManagerScript.notificFallInfo();
                globalManager.gameStatistics.jumps++;
                PlayerPrefs.SetInt("jumps", globalManager.gameStatistics.jumps);
                globalManager.gameStatistics.falls++;
                PlayerPrefs.SetInt("falls", globalManager.gameStatistics.falls);
            }
        }
    }
}
