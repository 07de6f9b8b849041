using UnityEngine;
using UnityEngine.EventSystems;

public class joustick : MonoBehaviour, IDragHandler, IPointerUpHandler {
	[HideInInspector] public bool onDragJoustick;
	// The last drag's movement; levelManager reads it each frame and zeroes it.
	[HideInInspector] public Vector2 inputVector;

	public void OnDrag(PointerEventData eventData)
	{
		onDragJoustick = true;
		inputVector = eventData.delta;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		onDragJoustick = false;
	}
}
