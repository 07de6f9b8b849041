/*
 * Copies horizontalBarTransf's position into horizontalBarDot at Start for heroMoveController's
 * bar checks.
 */
using UnityEngine;

public class horizontalBar : MonoBehaviour {
	public Transform horizontalBarTransf;
	[HideInInspector] public Vector3 horizontalBarDot;
	public bool isZ;
	// Use this for initialization
	void Start () {
		horizontalBarDot = horizontalBarTransf.position;
	}
}
