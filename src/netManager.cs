/*
 * Keeps a Photon connection to the China region, retrying every frame while disconnected, then
 * joins the lobby once connected to master and hides the loading panel there. A static instance
 * lets other scripts reach that panel. When this client joins a room as master client, it loads
 * level 3. A failed random join creates a four-player room named newroom instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class netManager : Photon.PunBehaviour
{
    public static netManager instance;
    public InputField  inputField;
    public PhotonLogLevel Loglevel = PhotonLogLevel.Informational;
    public GameObject loadingUI;
    private string gameVersion = "1";
    private static string playerNamePrefKey = "PlayerName";
    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than one netManager in scene.");
        }
        else
        {
            instance = this;
        }


        PhotonNetwork.logLevel = Loglevel;
        PhotonNetwork.logLevel = PhotonLogLevel.Full;
        PhotonNetwork.autoJoinLobby = true;
        // With scene sync on, other clients in the room follow the master client's LoadLevel.
        PhotonNetwork.automaticallySyncScene = true;
        loadingUI.SetActive(true);
    }
   
     
    void Start()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectToRegion(CloudRegionCode.cn, gameVersion);
        }
        string defaultName = "";
        if (UserAccountManager.IsLoggedIn)
        {
            defaultName = UserAccountManager.AplayerUsername;
        }
        // A name saved in PlayerPrefs overrides the account username, but only when an input field
        // is assigned.
        if (inputField != null)
        {
            if (PlayerPrefs.HasKey(playerNamePrefKey))
            {
                defaultName = PlayerPrefs.GetString(playerNamePrefKey);
                inputField.text = defaultName;
            }
        }
        PhotonNetwork.playerName = defaultName;
       
    }
    private void Update()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectToRegion(CloudRegionCode.cn, gameVersion);
        }
    }
    public void SetPlayerName(string value)
    {
        value = inputField.text;
        // The trailing space goes only into the network name, while PlayerPrefs stores the text as
        // typed.
        PhotonNetwork.playerName = value+" ";
        PlayerPrefs.SetString(playerNamePrefKey, value);
    }
    public override void OnConnectedToPhoton()
    {
        base.OnConnectedToPhoton();
    }
    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
        
    }
    public override void OnJoinedLobby()
    {
        loadingUI.SetActive(false);

    }
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom("newroom", new RoomOptions() { MaxPlayers = 4}, null);
    }
    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.LoadLevel(3);
            loadingUI.SetActive(false);
        }
    }
    private void ConnectToChina()
    {
    }
}
