using UnityEngine;

public class tutorialManager : MonoBehaviour {
	public int tutorialProgress;
	// The camera turns counted at the first step.
	[HideInInspector] public float cameraRotX;
	[HideInInspector] public float cameraRotY;
}
