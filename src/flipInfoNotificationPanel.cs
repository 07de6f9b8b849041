using UnityEngine;
using UnityEngine.UI;

public class flipInfoNotificationPanel : MonoBehaviour {
	// Child 0 is the title, child 1 the height and child 2 the points.
	public void setInfo(string title, string height, string points)
	{
		transform.GetChild(0).GetComponent<Text>().text = title;
		transform.GetChild(1).GetComponent<Text>().text = height;
		transform.GetChild(2).GetComponent<Text>().text = points;
	}

	public void setFallInfo(string fallText)
	{
		setInfo("Fall", "", fallText);
	}
}
