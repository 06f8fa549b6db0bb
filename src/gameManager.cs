/*
 * Scene-wide singleton for a networked match. It spawns the local player through Photon, lets the
 * master client place the shared pickups, and keeps a static registry of players keyed by network
 * ID. Other scripts look players up by collider name; this works because RegisterPlayer renames
 * each player's transform to its registry key. It also owns the pause menu and cursor state, the
 * scene and minimap cameras, and short-lived event messages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class gameManager : Photon.PunBehaviour {
    public static gameManager instance;

    private const string PLAYER_ID_PREFIX = "Player ";

    public MatchSettings matchSettings;

    /// <summary>
    /// Static, so every gameManager instance shares one registry and it outlives any one of them.
    /// </summary>
    private static Dictionary<string, Player> players = new Dictionary<string, Player>();
    public delegate void onPlayerKilledCallback(string player, string sourseplayer);
    public onPlayerKilledCallback onplayerKilledCallback;

    [SerializeField]
    private GameObject sceneCamera;
    [SerializeField]
    private GameObject miniMapCamera;
    [SerializeField]
    private GameObject playerPrefab;
    public Transform[] startTransforms;
    public Transform[] weaponPickupTransform;
    public GameObject ground;

    public GameObject pauseMenu;

    //播放事件
    public GameObject over_match;
    public Transform over_match_trans;

    [SerializeField]
    private GameObject eventCanva;
    public Transform eventOption;

    void Awake()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // A second gameManager only logs an error; instance keeps pointing at the first one.
        if (instance != null)
        {
            Debug.LogError("More than one gameManager in scene.");
        }
        else
        {
            instance = this;
        }
        //播放事件
        Instantiate(over_match,over_match_trans);

    }

    void Start()
    {
        pauseMenu.SetActive(false);

        // Nothing is spawned unless this client is connected and inside a room.
        if (PhotonNetwork.inRoom && PhotonNetwork.connected)
        {
            creatPlayer();

            // Only the master client places pickups, as scene objects owned by the room rather
            // than by a player. This uses entries 0 to 3 of weaponPickupTransform.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.InstantiateSceneObject("hdragon_pickup", weaponPickupTransform[0].position, weaponPickupTransform[0].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("qiang_pickup", weaponPickupTransform[0].position, weaponPickupTransform[0].rotation, 0, null);

                PhotonNetwork.InstantiateSceneObject("bulletBox_base45", weaponPickupTransform[1].position, weaponPickupTransform[1].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("bulletBox_base45", weaponPickupTransform[1].position, weaponPickupTransform[1].rotation, 0, null);

                PhotonNetwork.InstantiateSceneObject("chuizhiwoba", weaponPickupTransform[2].position, weaponPickupTransform[2].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("bulletBox_base9", weaponPickupTransform[2].position, weaponPickupTransform[2].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("bulletBox_base9", weaponPickupTransform[2].position, weaponPickupTransform[2].rotation, 0, null);

                PhotonNetwork.InstantiateSceneObject("shoulei", weaponPickupTransform[3].position, weaponPickupTransform[3].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("shoulei", weaponPickupTransform[3].position, weaponPickupTransform[3].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("shoulei", weaponPickupTransform[3].position, weaponPickupTransform[3].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("shoulei", weaponPickupTransform[0].position, weaponPickupTransform[0].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("smoke", weaponPickupTransform[0].position, weaponPickupTransform[0].rotation, 0, null);
                PhotonNetwork.InstantiateSceneObject("smoke", weaponPickupTransform[1].position, weaponPickupTransform[1].rotation, 0, null);
            }

        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            TogglePauseMenu();
        }
    }

    void creatPlayer() {
        PhotonNetwork.Instantiate(playerPrefab.name, GetStartPosition(), Quaternion.identity, 0);
    }

    public Vector3 GetStartPosition() {
        // The float Random.Range includes both ends, so range lies in [0, 3]. A value of 0.7 picks
        // spawn 0, 1.5 picks spawn 1, and 2.4 or 3.0 picks spawn 2. startTransforms needs at least
        // three entries.
        float range = Random.Range(0f, 3f);
        if (range >= 0 && range <= 1f)
        {
            return startTransforms[0].position;
        }
        else if (range > 1f && range <= 2f)
        {
            return startTransforms[1].position;
        }
        else
        {
            return startTransforms[2].position;
        }
    }

    public void InsObj(string name, Vector3 position, Quaternion rot, byte group, int num) {
        // Non-master clients do nothing here. For prefabs not tagged Pickupweapon, the spawned
        // object's SceneObjectPlay.num is set to num, so those prefabs must carry that component.
        if (PhotonNetwork.isMasterClient) {
            GameObject g = PhotonNetwork.InstantiateSceneObject(name, position, rot, group, null);
            if (((GameObject)Resources.Load(name)).tag != "Pickupweapon")
            {
                g.GetComponent<SceneObjectPlay>().num = num;
            }
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    public void SetSceneCameraActive(bool isActive) {
        if (sceneCamera == null)
            return;
        sceneCamera.SetActive(isActive);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public GameObject GetMiniMapCamera() {
        return miniMapCamera;
    }

    public static void RegisterPlayer(int _netID, Player _player) {
        // Net ID 5 becomes Player 5; Dictionary.Add throws if that ID is already registered.
        string _playerID = PLAYER_ID_PREFIX + _netID;
        players.Add(_playerID, _player);
        // Renaming the transform is what lets collision code map a collider name back to its
        // Player.
        _player.transform.name = _playerID;
    }

    public static void UnRegisterPlayer(string _playerID) {
        players.Remove(_playerID);
    }

    public static Player GetPlayer(string _playerID) {
        // Throws KeyNotFoundException for an ID that was never registered or has been removed.
        return players[_playerID];
    }

    public static Player[] GetAllPlayers() {
        return players.Values.ToArray();
    }

    private void TogglePauseMenu()
    {
        pauseMenu.SetActive(!pauseMenu.activeSelf);
        // PauseMenu.IsOn mirrors the menu's visibility. The cursor is shown and freed while the
        // menu is open, and hidden and locked while it is closed.
        PauseMenu.IsOn = pauseMenu.activeSelf;

        if (PauseMenu.IsOn)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    public void SetEventPlay(string t) {
        GameObject g = Instantiate(eventCanva, eventOption);
        // The 2 s lifetime matches the text fade started by eventSet.setup.
        Destroy(g,2f);
        g.GetComponent<eventSet>().setup(t);
    }
}
