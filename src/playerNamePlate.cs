/*
 * Each frame copies the player's username into the label and scales the health bar's width by
 * GetHealthPct, so 0.5 halves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerNamePlate : MonoBehaviour {

	[SerializeField]
	private Text usernameText;
	[SerializeField]
	private RectTransform healthBarFill;
	[SerializeField]
	private Player player;

	//processing text and HPbar
	void Update () {
		usernameText.text = player.username;
		healthBarFill.localScale = new Vector3(player.GetHealthPct(), 1 ,1);
	}
}
