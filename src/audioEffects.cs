using UnityEngine;

public class audioEffects : MonoBehaviour {
	public AudioClip[] effectClips;
	static audioEffects effects;

	void Awake () {
		effects = this;
	}

	// Plays effect clip number through this object's AudioSource.
	public static void effectOn(byte number, float volume)
	{
		effects.GetComponent<AudioSource>().PlayOneShot(effects.effectClips[number], volume);
	}
}
