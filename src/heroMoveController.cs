/*
 * Drives a character through running, ledge detection and scripted climbs and drops. Each frame
 * Update runs free movement through letMove and findCollider, which cast rays and write
 * targetJump, jumpUnlocked and the flags in stats and flipPositionOptions. jumpOnCollider then
 * starts the jump; it is public and Update retries it when it was deferred. A jump moves the body
 * toward targetJump and pins one body part in place for a set number of frames while the animation
 * plays, chaining phases through stopPositionAround. Drops off an edge hand over to physics and
 * finish in OnCollisionEnter, and setState mirrors state names into Animator bools.
 */
using UnityEngine;
using pkflightdll;
using UnityEngine.SceneManagement;

public class heroMoveController : MonoBehaviour {
	/// <summary>
	/// Last name passed to setState, even a name setState has no case for; Update tests it against
	/// "stay" and "run".
	/// </summary>
	[HideInInspector] public string state = "stay";
	/// <summary>
	/// letJump and letFlip are rewritten here every frame and tell other code whether a jump or a
	/// flip is currently available.
	/// </summary>
	[HideInInspector] public moveHeroStats stats;
	[HideInInspector] public flipPositionOptions flipPositionOptions;
	/// <summary>
	/// World point the body moves to during a jump; after a hanging stand-up it is shifted up and
	/// over the edge for a second move.
	/// </summary>
	[HideInInspector] public Vector3 targetJump;
	/// <summary>
	/// Index 0 is pinned during the "footLeft" phase, 1 during "footRight" and landing, and 2
	/// during "hands", so all three must be assigned.
	/// </summary>
	public Transform[] transformPart = new Transform[3];
	public float speedRun;
	private cameraController cameraControllerScript;
	private Transform cameraTransform;
	private Animator currentAnimator;
	/// <summary>
	/// One of "", "low", "high", "very high" or "bottomJump"; it picks the animation, the phase
	/// lengths and what happens when the target is reached.
	/// </summary>
	private string jumpUnlocked;
	private float speedJump;
	private bool jump;
	private Rigidbody currentRigidbody;
	/// <summary>
	/// Name of the current pin phase; empty means nothing is pinned, and only then does the jump
	/// move toward targetJump.
	/// </summary>
	private string stopPositionAround;
	/// <summary>
	/// World point the pinned part is held at for the current phase.
	/// </summary>
	private Vector3 prevStopPositionAround;
	/// <summary>
	/// Frame counter for the active pin phase, reset to 0 whenever a phase ends.
	/// </summary>
	private int timerToRotate;
	private GameObject lookDot;
	/// <summary>
	/// Marks the second, stand-up part of a hang, which lasts 45 frames instead of 15 and ends by
	/// raising targetJump.
	/// </summary>
	private bool standUp;
	/// <summary>
	/// Side of the obstacle the hero approaches from, as set in findCollider; it selects the axes
	/// corrected while hanging and the sign of the final edge offset.
	/// </summary>
	private string xyStandUp;
	/// <summary>
	/// Set for "very high" targets so the stand-up rise is 2.75 rather than 1.85; cleared once
	/// used.
	/// </summary>
	private bool vh;
	/// <summary>
	/// Set when a jump is requested while the animator is transitioning or running; Update calls
	/// jumpOnCollider again after the transition ends.
	/// </summary>
	private bool waitForAction;
	/// <summary>
	/// Point 1 unit past the nearest edge, used as the facing target for a bottom jump.
	/// </summary>
	private Vector3 vergeTarget;
	private RaycastHit hit;
	private Ray raycast;
	/// <summary>
	/// Counts frames of a bottom-jump fall up to bottomTimerMax; OnCollisionEnter ignores contacts
	/// until it reaches 20, so the body has time to clear the ledge it just left.
	/// </summary>
	private byte timeBottomJump;
	private byte bottomTimerMax = 20;
	/// <summary>
	/// landing covers the physics fall after a bottom jump; landingAnimate covers the 40-frame
	/// foot-pinned recovery after touchdown.
	/// </summary>
	private bool landing;
	private bool landingAnimate;
	// Use this for initialization
	void Start () {
		cameraTransform = Camera.main.transform;
		currentAnimator = GetComponent<Animator> ();
		currentRigidbody = GetComponent<Rigidbody> ();
		cameraControllerScript = Camera.main.GetComponent<cameraController> ();
		// Child helper object used only as a LookAt target when facing a jump.
		lookDot = new GameObject ();
		lookDot.transform.parent = transform;
	}
	/// <summary>
	/// "stay" clears most bools, but "jump", "veryHighJump" and "handUp" are only cleared by the
	/// later handUp, handUp0 and standUp steps, so the climb states must run in that order.
	/// </summary>
	public void setState(string stateName){
		switch (stateName) {
		case "stay":
			currentAnimator.SetBool ("landing", false);
			currentAnimator.SetBool ("bottomJump", false);
			currentAnimator.SetBool ("standUp", false);
			currentAnimator.SetBool ("lowJump", false);
			currentAnimator.SetBool ("handUp0", false);
			currentAnimator.SetBool ("run", false);
			break;
		case "run":
			currentAnimator.SetBool ("run", true);
			break;
		case "lowJump":
			currentAnimator.SetBool ("lowJump", true);
			break;
		case "highJump":
			currentAnimator.SetBool ("jump", true);
			break;
		case "veryHighJump":
			currentAnimator.SetBool ("veryHighJump", true);
			break;
		case "handUp":
			currentAnimator.SetBool ("jump", false);
			currentAnimator.SetBool ("handUp", true);
			break;
		case "handUp0":
			currentAnimator.SetBool ("veryHighJump", false);
			currentAnimator.SetBool ("handUp0", true);
			break;
		case "standUp":
			currentAnimator.SetBool ("handUp", false);
			currentAnimator.SetBool ("standUp", true);
			break;
		case "bottomJump":
			currentAnimator.SetBool ("bottomJump", true);
			break;
		case "landing":
				currentAnimator.SetBool ("landing", true);
			break;
		}
		state = stateName;
	}
	/// <summary>
	/// Both branches are ignored during any jump, deferred jump or landing, so input cannot break
	/// off a scripted sequence.
	/// </summary>
	public void setStateRun(bool state){
		if (state) {
			if (!jump && !waitForAction && !landing && !landingAnimate) {
				setState ("run");
			}
		} else {
			if (!jump && !waitForAction && !landing && !landingAnimate) {
				setState ("stay");
			}
		}
	}
	// Update is called once per frame
	void Update () {
		// letJump survives only while standing still outside an animator transition; every other
		// frame clears both letJump and letFlip.
		if (stats.letJump && state == "stay" && !currentAnimator.IsInTransition(0)) {
			stats.letJump = true;
		} else {
            stats.letFlip = false;
            stats.letJump = false;
        }
		if (timeBottomJump < bottomTimerMax && landing) {
			timeBottomJump++;
		}
		// Retries a deferred jump once the animator settles.
		if (waitForAction && !currentAnimator.IsInTransition (0)) {
			waitForAction = false;
			jumpOnCollider ();
		}
		// Free movement runs only when no jump, deferred jump or landing is in progress.
		if (!jump && !waitForAction && !landing && !landingAnimate) {
			bool move = letMove ();
			if (state == "run") {
				stats.letJump = false;
				// Facing follows the camera yaw, and motion goes along -transform.right, which is
				// the model's facing direction throughout this class.
				transform.localEulerAngles = new Vector3 (0, cameraControllerScript._rotY, 0);
				if (move) {
					transform.position += -transform.right * speedRun * Time.deltaTime;
				}
			} else if(jumpUnlocked != "bottomJump") {
				findCollider ();
			}
		}
		// Movement at speedJump toward targetJump waits until the opening footLeft pin phase has
		// cleared stopPositionAround.
		if (jump && stopPositionAround == string.Empty) {
			if (transform.position != targetJump) {
				transform.position = Vector3.MoveTowards (transform.position, targetJump, speedJump * Time.deltaTime);
			} else {
				switch (jumpUnlocked) {
				case "low":
					// A low jump ends with a 15-frame right-foot pin, after which jump is cleared.
					prevStopPositionAround = transformPart [1].position;
					stopPositionAround = "footRight";
					setState ("stay");
					break;
				case "high":
					// The first arrival of a high jump starts a hang with the hands held 0.27
					// above the target height; the second arrival, after the stand-up moved
					// targetJump, ends on the right foot.
					if (!standUp) {
						prevStopPositionAround = new Vector3 (transformPart [2].position.x, targetJump.y + 0.27f, transformPart [2].position.z);
						stopPositionAround = "hands";
						setState ("handUp");
					} else {
						standUp = false;
						prevStopPositionAround = transformPart [1].position;
						stopPositionAround = "footRight";
						setState ("stay");
					}
					break;
				case "very high":
					// A very high jump hangs first; the hands phase then relabels it "high", so it
					// runs a second 15-frame hang followed by the stand-up and the rise of 2.75.
					if (!standUp) {
						prevStopPositionAround = new Vector3 (transformPart [2].position.x, (transformPart [2].position.y + 0.1f), transformPart [2].position.z);
						stopPositionAround = "hands";
						setState ("handUp0");
					}
					break;
				default:
					break;
				}
				// Snaps exactly onto the target so the next frame does not keep moving.
				transform.position = targetJump;
			}
		}
		// After a bottom-jump touchdown the right foot is held at the contact point for 40 frames,
		// then normal control and physics return.
		if (landingAnimate) {
			if (timerToRotate < 40) {
				// Subtracting the part's drift from its anchor cancels the animation's motion: if
				// the foot moved 0.1 forward, the body moves 0.1 back.
				transform.position = new Vector3 (transform.position.x - (transformPart [1].position.x - prevStopPositionAround.x), 
					transform.position.y - (transformPart [1].position.y - prevStopPositionAround.y), 
					transform.position.z - (transformPart [1].position.z - prevStopPositionAround.z));
				timerToRotate++;
			} else {
				timerToRotate = 0;
				setState ("stay");
				landingAnimate = false;
				currentRigidbody.isKinematic = false;
			}
		}
		switch (stopPositionAround) {
		case "footLeft":
			// Left-foot pin length per jump kind; an unmatched kind leaves 0, which ends the phase
			// on its first frame.
			int timerToRotateMax = 0;
			switch (jumpUnlocked) {
				case "low":
				timerToRotateMax = 20;
				break;
			case "high":
				timerToRotateMax = 25;
				break;
			case "very high":
				timerToRotateMax = 25;
				break;
			case "bottomJump":
				timerToRotateMax = 15;
				break;
			}
			if (timerToRotate < timerToRotateMax) {
				transform.position = new Vector3 (transform.position.x - (transformPart [0].position.x - prevStopPositionAround.x), 
					transform.position.y - (transformPart [0].position.y - prevStopPositionAround.y), 
					transform.position.z - (transformPart [0].position.z - prevStopPositionAround.z));
				timerToRotate++;
			} else {
				timerToRotate = 0;
				stopPositionAround = string.Empty;
				// A bottom jump leaves the pin under physics with a 3-unit impulse along the
				// facing, and swaps the capsule for the foot box colliders for the fall.
				if (jumpUnlocked == "bottomJump") {
					currentRigidbody.isKinematic = false;
					currentRigidbody.AddForce (-transform.right * 3f, ForceMode.Impulse);
					GetComponent<CapsuleCollider> ().enabled = false;
					GetComponent<CapsuleCollider> ().height = 2f;
					transformPart [1].GetComponent<BoxCollider> ().enabled = true;
					transformPart [0].GetComponent<BoxCollider>().enabled = true;
				}
			}
			break;
		case "footRight":
			// 15 frames on the right foot, then the jump ends and the rigidbody becomes dynamic
			// again.
			if (timerToRotate < 15) {
				transform.position = new Vector3 (transform.position.x - (transformPart [1].position.x - prevStopPositionAround.x), 
					transform.position.y - (transformPart [1].position.y - prevStopPositionAround.y), 
					transform.position.z - (transformPart [1].position.z - prevStopPositionAround.z));
				timerToRotate++;
			} else {
				timerToRotate = 0;
				stopPositionAround = string.Empty;
				jump = false;
				currentRigidbody.isKinematic = false;
			}
			break;
		case "hands":
			// Only height and the axis crossing the edge are corrected, so the hands stay on the
			// edge while sliding along it is left alone.
			if (!standUp) {
				if (timerToRotate < 15) {
					switch (xyStandUp) {
					case "x+":
					case "x-":
						transform.position = new Vector3 (transform.position.x - (transformPart [2].position.x - prevStopPositionAround.x), 
							transform.position.y - (transformPart [2].position.y - prevStopPositionAround.y), 
							transform.position.z);
						break;
					case "z-":
					case "z+":
						transform.position = new Vector3 (transform.position.x, 
							transform.position.y - (transformPart [2].position.y - prevStopPositionAround.y), 
							transform.position.z - (transformPart [2].position.z - prevStopPositionAround.z));
						break;
					}
					timerToRotate++;
				} else {
					// End of the first hang: a high jump moves on to standing up, while a very
					// high one repeats the hang as "high".
					if (jumpUnlocked != "very high") {
						standUp = true;
						setState ("standUp");
					} else {
						setState ("handUp");
						jumpUnlocked = "high";
					}
					timerToRotate = 0;
				}
			} else {
				// The stand-up pin lasts 45 frames, then targetJump moves 0.45 onto the obstacle
				// and up by dy; for "x+", where the obstacle lies at smaller x, x drops by 0.45.
				if (timerToRotate < 45) {
					switch (xyStandUp) {
					case "x+":
					case "x-":
						transform.position = new Vector3 (transform.position.x - (transformPart [2].position.x - prevStopPositionAround.x), 
							transform.position.y - (transformPart [2].position.y - prevStopPositionAround.y), 
							transform.position.z);
						break;
					case "z-":
					case "z+":
						transform.position = new Vector3 (transform.position.x, 
							transform.position.y - (transformPart [2].position.y - prevStopPositionAround.y), 
							transform.position.z - (transformPart [2].position.z - prevStopPositionAround.z));
						break;
					}
					timerToRotate++;
				} else {
					timerToRotate = 0;
					float dxz = 0.45f;
					float dy;
					if (vh) {
						dy = 2.75f;
						vh = false;
					} else {
						dy = 1.85f;
					}
					switch (xyStandUp) {
					case "x+":
						targetJump = new Vector3 (targetJump.x - dxz, targetJump.y + dy, targetJump.z);
						break;
					case "x-":
						targetJump = new Vector3 (targetJump.x + dxz, targetJump.y + dy, targetJump.z);
						break;
					case "z-":
						targetJump = new Vector3 (targetJump.x, targetJump.y + dy, targetJump.z + dxz);
						break;
					case "z+":
						targetJump = new Vector3 (targetJump.x, targetJump.y + dy, targetJump.z - dxz);
						break;
					}
					// Clearing the phase while jump is still true makes Update resume moving
					// toward the new target.
					stopPositionAround = string.Empty;
				}
			}
			break;
		}
	}
	/// <summary>
	/// Returns whether the hero may step forward this frame. A 0.7 ray from 2.1 below the pivot
	/// along the flat camera forward stops the run on any non-bar obstacle. With nothing ahead it
	/// looks 2.5 down from 0.5 ahead, and if there is no ground there but ground below, it finds
	/// the collider face nearest in x or z. Within 0.5 of that face it arms a bottom jump. Example:
	/// x 4.7 with max.x 5 and the other faces farther gives "right" and a target at x 6.
	/// </summary>
	private bool letMove(){
		bool run = false;
		Vector3 cameraFwd = cameraTransform.forward;
		raycast = new Ray (new Vector3 (transform.position.x, transform.position.y - 2.1f, transform.position.z), new Vector3 (cameraFwd.x, 0, cameraFwd.z));
		if (Physics.Raycast(raycast, out hit, 0.7f)) {
			if (hit.collider.gameObject.tag != "horizontalBar") {
				setState ("stay");
				run = false;
			} else {
				run = true;
			}
		} else {
			stats.letFlip = false;
			flipPositionOptions.isHorizontalBar = false;
			run = true;
			Vector3 start = transform.position + Vector3.Normalize (transform.position - cameraTransform.position) * 0.5f;
			start = new Vector3 (start.x, transform.position.y, start.z);
			raycast = new Ray (start, new Vector3 (0, -1f, 0));
			// Any clear step forward drops a previously armed jump kind.
			jumpUnlocked = string.Empty;
			if (!Physics.Raycast (raycast, out hit, 2.5f)) {
				if (Physics.Raycast (new Ray (transform.position, new Vector3 (0, -1f, 0)), out hit, 2.5f)) {
					float distanceToEnd = Mathf.Abs(transform.position.x - hit.collider.bounds.max.x);
					string vergeSide = "right";
					// Strict comparisons mean that on equal distances the face tested earlier
					// keeps its place.
					if (Mathf.Abs(transform.position.x - hit.collider.bounds.min.x) < distanceToEnd) {
						distanceToEnd = Mathf.Abs(transform.position.x - hit.collider.bounds.min.x);
						vergeSide = "left";
					}
					if (Mathf.Abs(transform.position.z - hit.collider.bounds.min.z) < distanceToEnd) {
						distanceToEnd = Mathf.Abs(transform.position.z - hit.collider.bounds.min.z);
						vergeSide = "back";
					}
					if (Mathf.Abs(transform.position.z - hit.collider.bounds.max.z) < distanceToEnd) {
						distanceToEnd = Mathf.Abs(transform.position.z - hit.collider.bounds.max.z);
						vergeSide = "forward";
					}
					if (distanceToEnd < 0.5f) {
						switch (vergeSide) {
						case "right":
							start = new Vector3 (hit.collider.bounds.max.x + 1, transform.position.y, transform.position.z);
							break;
						case "left":
							start = new Vector3 (hit.collider.bounds.min.x - 1, transform.position.y, transform.position.z);
							break;
						case "back":
							start = new Vector3 (transform.position.x, transform.position.y, hit.collider.bounds.min.z - 1);
							break;
						case "forward":
							start = new Vector3 (transform.position.x, transform.position.y, hit.collider.bounds.max.z + 1);
							break;
						}
						vergeTarget = start;
						setState ("stay");
						run = false;
						jumpUnlocked = "bottomJump";
						stats.letJump = true;
						stats.letFlip = true;
						flipPositionOptions.position = start;
						flipPositionOptions.direction = vergeSide;
					}
				}
			}
		}
		return run;
	}
	/// <summary>
	/// Casts 1.8 units from 2.1 below the pivot, flat along the camera-to-hero direction. For an
	/// obstacle, h is its top minus pivot y less 2.39: up to 2.6 is low, up to 4 high, below 5.2
	/// very high, and anything taller gives no jump. Example: pivot y 2.39 with a top at 3 gives h
	/// 3, which is "high", and a target y of 3 + 2.39 - 2.565 = 2.825.
	/// </summary>
	private void findCollider(){
		Vector3 lookPointTo = Vector3.Normalize (transform.position - cameraTransform.position);
		lookPointTo = new Vector3 (lookPointTo.x, 0, lookPointTo.z);
		raycast = new Ray (new Vector3 (transform.position.x, transform.position.y - 2.1f, transform.position.z), lookPointTo);
		if (Physics.Raycast(raycast, out hit, 1.8f)) {
			stats.letJump = false;
			if (hit.collider.gameObject.tag != "horizontalBar") {
				jumpUnlocked = string.Empty;
				vh = false;
				float dxz = 0;
				if ((hit.collider.bounds.max.y - (transform.position.y - 2.39f)) <= 2.6f) {
					targetJump = new Vector3(hit.point.x, hit.collider.bounds.max.y + 2.39f - 0.7f, hit.point.z);
					dxz = 0.3f;
					jumpUnlocked = "low";
				}
				if ((hit.collider.bounds.max.y - (transform.position.y - 2.39f)) > 2.6f) {
					if ((hit.collider.bounds.max.y - (transform.position.y - 2.39f)) <= 4) {
						targetJump = new Vector3(hit.point.x, hit.collider.bounds.max.y + 2.39f - 2.565f, hit.point.z);
						dxz = 0.55f;
						jumpUnlocked = "high";
					}
				}
				if ((hit.collider.bounds.max.y - (transform.position.y - 2.39f)) > 4) {
					if ((hit.collider.bounds.max.y - (transform.position.y - 2.39f)) < 5.2f) {
						targetJump = new Vector3(hit.point.x, hit.collider.bounds.max.y + 2.39f - 3.485f, hit.point.z);
						dxz = 0.35f;
						vh = true;
						jumpUnlocked = "very high";
					}
				}
				// The hero must lie inside the obstacle's span on the other axis. The target is
				// pulled back toward the hero by dxz and aligned with the hero on that axis. Near
				// a corner no test matches and letJump stays false; when several match, the last
				// one wins.
				if (jumpUnlocked != string.Empty) {
					bool letJump = false;
					if (hit.collider.bounds.min.x > transform.position.x) {
						if (transform.position.z > hit.collider.bounds.min.z) {
							if (transform.position.z < hit.collider.bounds.max.z) {
								targetJump = new Vector3 (targetJump.x - dxz, targetJump.y, transform.position.z);
								xyStandUp = "x-";
								letJump = true;
							}
						}
					}
					if (hit.collider.bounds.max.x < transform.position.x) {
						if (transform.position.z > hit.collider.bounds.min.z) {
							if (transform.position.z < hit.collider.bounds.max.z) {
								targetJump = new Vector3 (targetJump.x + dxz, targetJump.y, transform.position.z);
								xyStandUp = "x+";
								letJump = true;
							}
						}
					}
					if (hit.collider.bounds.max.z < transform.position.z) {
						if (transform.position.x > hit.collider.bounds.min.x) {
							if (transform.position.x < hit.collider.bounds.max.x) {
								targetJump = new Vector3 (transform.position.x, targetJump.y, targetJump.z + dxz);
								xyStandUp = "z+";
								letJump = true;
							}
						}
					}
					if (hit.collider.bounds.min.z > transform.position.z) {
						if (transform.position.x > hit.collider.bounds.min.x) {
							if (transform.position.x < hit.collider.bounds.max.x) {
								targetJump = new Vector3 (transform.position.x, targetJump.y, targetJump.z - dxz);
								xyStandUp = "z-";
								letJump = true;
							}
						}
					}
					if (letJump == true) {
						stats.letJump = true;
					}
				}
			} else {
				// A bar needs horizontalBar and BoxCollider components. The flip point slides
				// along the bar to the hero's coordinate, is clamped 0.3 inside the collider ends,
				// and the direction depends on which side the bar point lies.
				horizontalBar currentHorizontalBar = hit.collider.gameObject.GetComponent<horizontalBar> ();
				BoxCollider currentCollider = hit.collider.gameObject.GetComponent<BoxCollider> ();
				stats.letFlip = true;
				flipPositionOptions.position = currentHorizontalBar.horizontalBarDot;
				flipPositionOptions.horizontalbarTransform = currentHorizontalBar.horizontalBarTransf;
				if (currentHorizontalBar.isZ) {
					if (currentHorizontalBar.horizontalBarDot.z > transform.position.z) {
						flipPositionOptions.direction = "back";
					} else {
						flipPositionOptions.direction = "forward";
					}
					flipPositionOptions.position = new Vector3 (transform.position.x, flipPositionOptions.position.y, flipPositionOptions.position.z);
					if (transform.position.x > currentCollider.bounds.max.x) {
						flipPositionOptions.position = new Vector3 (currentCollider.bounds.max.x - 0.3f, flipPositionOptions.position.y, flipPositionOptions.position.z);
					}
					if (transform.position.x < currentCollider.bounds.min.x) {
						flipPositionOptions.position = new Vector3 (currentCollider.bounds.min.x + 0.3f, flipPositionOptions.position.y, flipPositionOptions.position.z);
					}
				} else {
					if (currentHorizontalBar.horizontalBarDot.x > transform.position.x) {
						flipPositionOptions.direction = "left";
					} else {
						flipPositionOptions.direction = "right";
					}
					flipPositionOptions.position = new Vector3 (flipPositionOptions.position.x, flipPositionOptions.position.y, transform.position.z);
					if (transform.position.z > currentCollider.bounds.max.z) {
						flipPositionOptions.position = new Vector3 (flipPositionOptions.position.x, flipPositionOptions.position.y, currentCollider.bounds.max.z - 0.3f);
					}
					if (transform.position.z < currentCollider.bounds.min.z) {
						flipPositionOptions.position = new Vector3 (flipPositionOptions.position.x, flipPositionOptions.position.y, currentCollider.bounds.min.z + 0.3f);
					}
				}
				flipPositionOptions.isHorizontalBar = true;
			}
		} else {
			// Nothing within 1.8 units clears only letJump; letFlip keeps its last value.
			stats.letJump = false;
		}
	}
	/// <summary>
	/// Starts the jump that letMove or findCollider prepared. While transitioning or running it
	/// only stops the hero and defers to Update. Otherwise it makes the body kinematic, places and
	/// faces the hero and opens with a left-foot pin phase.
	/// </summary>
	public void jumpOnCollider(){
		stats.letJump = false;
		if (currentAnimator.IsInTransition (0) || currentAnimator.GetBool ("run")) {
			setState ("stay");
			waitForAction = true;
		} else {
			currentRigidbody.isKinematic = true;
			stats.letJump = false;
			if (jumpUnlocked != "bottomJump") {
				// If the hero already stands past the take-off point on the approach axis, it is
				// put back 0.01 short of it on its own side.
				switch (xyStandUp) {
				case "x-":
					if (transform.position.x > targetJump.x) {
                        transform.position = new Vector3 (targetJump.x - 0.01f, transform.position.y, transform.position.z);
					}
					break;
				case "x+":
					if (transform.position.x < targetJump.x) {
                        transform.position = new Vector3 (targetJump.x + 0.01f, transform.position.y, transform.position.z);
					}
					break;
				case "z-":
					if (transform.position.z > targetJump.z) {
						transform.position = new Vector3 (transform.position.x, transform.position.y, targetJump.z - 0.01f);
					}
					break;
				case "z+":
					if (transform.position.z < targetJump.z) {
						transform.position = new Vector3 (transform.position.x, transform.position.y, targetJump.z + 0.01f);
					}
					break;
				}

				// Sets the body 2.37 above any ground within 3 units below.
				raycast = new Ray (transform.position, new Vector3 (0, -1f, 0));
				if (Physics.Raycast (raycast, out hit, 3f)) {
					transform.position = new Vector3 (transform.position.x, hit.point.y + 2.37f, transform.position.z);
				}

				lookDot.transform.position = new Vector3 (targetJump.x, transform.position.y, targetJump.z);
				transform.LookAt (lookDot.transform);
				// LookAt aims +Z at the target; the extra 90 degrees of yaw turn -transform.right
				// toward it instead.
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + 90, transform.localEulerAngles.z);

				prevStopPositionAround = transformPart [0].position;
				stopPositionAround = "footLeft";

				speedJump = 9f;
				switch (jumpUnlocked) {
				case "low":
					setState ("lowJump");
					break;
				case "high":
					setState ("highJump");
					break;
				case "very high":
					setState ("veryHighJump");
					break;
				}
				// Movement only begins after the footLeft phase ends in Update.
				jump = true;
			} else {
				lookDot.transform.position = vergeTarget;
				transform.LookAt (lookDot.transform);
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + 90, transform.localEulerAngles.z);
				landing = true;
				prevStopPositionAround = transformPart [0].position;
				stopPositionAround = "footLeft";
				setState ("bottomJump");
				speedJump = 9f;
				// The stronger gravity lasts for the fall; OnCollisionEnter restores -9.81.
				Physics.gravity = new Vector3 (0, -25f, 0);
			}
		}
	}
	/// <summary>
	/// Accepts only a bottom-jump fall whose timer has reached 20 frames, and only a contact on
	/// this object's own collider tagged "succes". The right foot is anchored up to 0.4 below plus
	/// 0.05, and the colliders, capsule height and gravity are put back for the landing pin.
	/// </summary>
	void OnCollisionEnter (Collision other){
        if (jumpUnlocked == "bottomJump" && landing && timeBottomJump == bottomTimerMax) {
			if (other.contacts [0].thisCollider.tag == "succes") {
                audioEffects.effectOn(4, 0.0125f);
                raycast = new Ray(transformPart[1].position, new Vector3(0, -1f, 0));
				if (Physics.Raycast (raycast, out hit, 0.4f)) {
					prevStopPositionAround = new Vector3 (transformPart [1].position.x, hit.point.y + 0.05f, transformPart [1].position.z);
				} else {
					prevStopPositionAround = transformPart [1].position;
				}
				timeBottomJump = 0;
				currentRigidbody.isKinematic = true;
				landing = false;
				landingAnimate = true;
				jumpUnlocked = string.Empty;
				setState ("landing");
				Physics.gravity = new Vector3 (0, -9.81f, 0);
				transformPart [1].GetComponent<BoxCollider> ().enabled = false;
				transformPart [0].GetComponent<BoxCollider> ().enabled = false;
				GetComponent<CapsuleCollider> ().height = 3.119289f;
				GetComponent<CapsuleCollider> ().enabled = true;
			}
		}
	}
    public void audioOnMoveHero(int numberAudioClip)
    {
        // The explicit cast to byte wraps values above 255.
        audioEffects.effectOn((byte)numberAudioClip, 0.005f);
    }
}
