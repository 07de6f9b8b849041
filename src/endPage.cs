using UnityEngine;
using UnityEngine.UI;

public class endPage : MonoBehaviour {
	[HideInInspector] public bool onPause;
	[HideInInspector] public int localScore;
	[HideInInspector] public int levelBestScore;
	[HideInInspector] public int localCoinCount;
	public Text titleText;
	public Text scoreText;
	public Text bestScoreText;
	public Text coinText;
	// The game page's score, shown on the pause.
	public Text levelScoreText;

	void OnEnable () {
		if(onPause)
		{
		titleText.text = "Pause";
		scoreText.text = levelScoreText.text;
		bestScoreText.text = "";
		coinText.text = "";
		}
		else
		{
		titleText.text = "Level end";
		scoreText.text = localScore.ToString();
		bestScoreText.text = "Best " + levelBestScore;
		coinText.text = "+ " + localCoinCount;
		}
	}

	void OnDisable () {
		onPause = false;
	}
}
