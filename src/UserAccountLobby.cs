/*
 * Shows the logged-in username on start and logs out through UserAccountManager, doing nothing
 * when no user is logged in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAccountLobby : MonoBehaviour {

	public Text usernameText;
	// Use this for initialization
	void Start () {
		if (UserAccountManager.IsLoggedIn) {
			usernameText.text = UserAccountManager.AplayerUsername;
		}
	}
	
	public void LogOut() {
		if (UserAccountManager.IsLoggedIn) {
			UserAccountManager.instance.LogOut ();
		}
	}

}
