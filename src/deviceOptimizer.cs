using UnityEngine;

public class deviceOptimizer : MonoBehaviour {
	// 2 for a screen at least twice as wide as high, 0 otherwise.
	public static int deviceType;

	void Awake () {
		deviceType = Screen.width >= 2 * Screen.height ? 2 : 0;
	}
}
