/*
 * On start, and only when logged in, requests account data and shows the kill and death counts
 * parsed from it once the callback arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour {

	public Text deathCount;
	public Text killCount;

	void Start () {
		if (UserAccountManager.IsLoggedIn) {
			UserAccountManager.instance.GetData (OnReceivedData);
		}
	}

	void OnReceivedData(string data) {
		killCount.text = DataTranslator.DataToKills (data).ToString () + " kills";
		deathCount.text = DataTranslator.DataToDeaths (data).ToString () + " deaths";
	}

}
