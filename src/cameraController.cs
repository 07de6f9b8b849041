using UnityEngine;

public class cameraController : MonoBehaviour {
	public Transform targetObject;
	public float maxOffset;
	public float rotateSpeed;
	// Yaw and pitch in degrees, turned by levelManager from the joystick.
	public float _rotY;
	public float _rotX;

	void LateUpdate () {
		if(targetObject == null)
		{
		return;
		}
		// The yaw is 90 below _rotY, so the camera looks the way a move hero turned to _rotY runs
		// (along its -right). The camera stands maxOffset behind the target.
		transform.rotation = Quaternion.Euler(_rotX, _rotY - 90, 0);
		transform.position = targetObject.position - transform.forward * maxOffset;
	}

	public void swapTarget(Transform newTarget)
	{
		targetObject = newTarget;
	}
}
