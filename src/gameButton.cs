using UnityEngine;
using UnityEngine.UI;

public class gameButton : MonoBehaviour {
	// "locked" or "unlocked". A locked button takes no presses.
	public string state = "unlocked";
	// Locks the button at its next Update, until setState("unlocked") frees it.
	[HideInInspector] public bool blockUnlocked;
	public Image buttonImage;

	void Start () {
		setState(state);
	}

	void Update () {
		if(blockUnlocked && state != "locked")
		{
		setState("locked");
		}
	}

	public void setState(string stateName)
	{
		state = stateName;
		if(stateName == "unlocked")
		{
		blockUnlocked = false;
		}
		// A locked button looks dimmed.
		buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, stateName == "locked" ? 0.4f : 1f);
	}
}
