/*
 * Fills one scoreboard row, writing the username and the kill and death counts as text into the
 * three assigned labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScoreboardItem : MonoBehaviour {

	[SerializeField]
	private Text usernameText;
	[SerializeField]
	private Text killText;
	[SerializeField]
	private Text deathText;

	public void Setup (string username, int kills, int deaths) {
		usernameText.text = username;
		killText.text = kills.ToString ();
		deathText.text = deaths.ToString ();
	}

}
