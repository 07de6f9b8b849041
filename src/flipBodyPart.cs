using UnityEngine;

// Sits on a collider of the flip hero's body: a hand, a foot, the body or the head.
public class flipBodyPart : MonoBehaviour {
	public flipController heroController;
	public bool isHead;

	void OnCollisionEnter (Collision other) {
		// The head hitting anything is a fall with blood. Any other part lands, or falls when the
		// flip is not upright.
		if(isHead)
		{
		heroController.setBloodRagdoll(other.contacts[0].point, other.transform, other.collider);
		}
		else
		{
		heroController.targetOnGandY = other.collider.bounds.max.y;
		heroController.onHandOn();
		}
	}
}
