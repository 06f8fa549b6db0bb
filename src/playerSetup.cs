/*
 * Sets up a networked player on spawn, depending on whether this client owns its Photon view.
 * Remote copies have the listed components disabled and their parts moved to the remote layer. The
 * local copy hides its own graphics, spawns its UI and links that UI to the playerController.
 * Every copy registers with gameManager. OnDisable destroys the UI, unregisters the player and
 * frees the cursor.
 */
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;

public class playerSetup : PunBehaviour
{
    //在Unity那里添加
    [SerializeField]
    private Behaviour[] componentToDisable;

    [SerializeField] private GameObject[] playerGraphicsToDontlook;
    [SerializeField]
    private string remoteLayerName = "RemotePlayer";
    [SerializeField]
    private string dontdrawLayerName = "DontDraw";

    [SerializeField]
    private GameObject playerUIprefab;

    [HideInInspector]
    public GameObject playerUIinstance;

    void Start()
    {
        //check photonview is local photonView???
        if (!photonView.isMine)
        {
            DisableComponents();
            AssignRemoteLayer();
        }
        else
        {
            // Puts each listed object and all its descendants on the DontDraw layer so the local
            // player's own model can be kept out of its view.
            for (int j = 0; j < playerGraphicsToDontlook.Length; j++)
            {
                SetLayerRecursively(playerGraphicsToDontlook[j], LayerMask.NameToLayer(dontdrawLayerName));
            }


            playerUIinstance = Instantiate(playerUIprefab);
            playerUIinstance.name = playerUIprefab.name;
            //Configure PlayerUIInstance

            PlayerUI ui = playerUIinstance.GetComponent<PlayerUI>();
            // Places the minimap camera above the spawn point at the same 22-unit height that
            // playerMoter keeps each step.
            gameManager.instance.GetMiniMapCamera().gameObject.transform.parent.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 22, gameObject.transform.position.z);
            if (ui == null)
            {
                Debug.LogError("No PlayerUI component on PlayerUI prefab.");

            }
            else
            {
                ui.SetController(GetComponent<playerController>());
            }




        }


        // Registration uses the view ID, while CmdSetUserName and UnRegisterPlayer look players up
        // by transform.name.
        gameManager.RegisterPlayer(photonView.viewID, GetComponent<Player>());

        if (photonView.isMine)
        {
            string _username = "Loading...";
            if (UserAccountManager.IsLoggedIn)
            {
                _username = PhotonNetwork.playerName;
            }
            else
            {
                _username = PhotonNetwork.playerName;
            }

            CmdSetUserName(transform.name, _username);
            GetComponent<Player>().playerSetup();
        }

    }

    void CmdSetUserName(string playerID, string username)
    {
        // Does nothing when no player is registered under that ID.
        Player _player = gameManager.GetPlayer(playerID);
        if (_player != null)
        {
            _player.username = username;
        }
    }

    public void setUIactive(bool bo)
    {
        playerUIinstance.SetActive(bo);
    }

    void DisableComponents()
    {
        for (int n = 0; n < componentToDisable.Length; n++)
        {
            componentToDisable[n].enabled = false;
        }
    }

    //change other player's layer
    void AssignRemoteLayer()
    {
        // Only direct children of the model root are checked, and only those on LocalPlayer change
        // layer.
        foreach (Transform _child in transform.GetChild(0).GetChild(0).transform)
        {
            if (_child.gameObject.layer == LayerMask.NameToLayer("LocalPlayer"))
            {
                _child.gameObject.layer = LayerMask.NameToLayer(remoteLayerName);
            }
        }
    }
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        // Sets the object, then recurses into each child, so the whole subtree ends on the new
        // layer.
        obj.layer = newLayer;
        foreach (Transform _child in obj.transform)
        {
            _child.gameObject.layer = newLayer;
            SetLayerRecursively(_child.gameObject, newLayer);
        }
    }

    void OnDisable()
    {
        //destroy UI when player gameObject be destroyed
        Destroy(playerUIinstance);

        // Only the owner's copy reactivates the scene camera, so a remote player leaving does not
        // affect the local view.
        if (photonView.isMine)
        {
            //set SceneCamera back to active when player was destroyed
            gameManager.instance.SetSceneCameraActive(true);
        }
        gameManager.UnRegisterPlayer(transform.name);

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }
}
