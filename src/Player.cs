using System.Collections;
using UnityEngine;

/// <summary>
/// A player's health, score and life cycle: damage and pushes arrive as RPCs on every copy, death
/// switches the player off, and it respawns after the match's respawn time.
/// </summary>
public class Player : Photon.PunBehaviour
{
    [SerializeField]
    private int maxHealth = 100;
    private int currentHealth;

    public string username = "Loading...";
    public int kills;
    public int deaths;

    private bool isDead = false;

    //死亡时关闭的组件
    [SerializeField]
    private Behaviour[] disableOnDeath;
    private bool[] wasEnabled;

    void Awake()
    {
        currentHealth = maxHealth;
    }

    void Start()
    {
        // Other players' names come with their PhotonPlayer; the local one is set by playerSetup.
        if (!photonView.isMine && photonView.owner != null)
        {
            username = photonView.owner.NickName;
        }
    }

    public float GetHealthPct()
    {
        return (float)currentHealth / maxHealth;
    }

    /// <summary>
    /// Called by playerSetup on the local player: full health, the player's own view and HUD.
    /// </summary>
    public void playerSetup()
    {
        SetDefaults();
        gameManager.instance.SetSceneCameraActive(false);
        GetComponent<playerSetup>().setUIactive(true);
    }

    public void CmdTakeDamage(int amount, string sourceName)
    {
        photonView.RPC("RpcTakeDamage", PhotonTargets.All, new object[] { amount, sourceName });
    }

    public void CmdTakeForce(float force, Vector3 position, float range)
    {
        photonView.RPC("RpcTakeForce", PhotonTargets.All, new object[] { force, position, range });
    }

    [PunRPC]
    public void RpcTakeDamage(int amount, string sourceName)
    {
        // A dead player takes no more damage, so it dies only once.
        if (isDead)
        {
            return;
        }
        currentHealth -= amount;
        if (currentHealth <= 0)
        {
            Die(sourceName);
        }
    }

    [PunRPC]
    public void RpcTakeForce(float force, Vector3 position, float range)
    {
        GetComponent<Rigidbody>().AddExplosionForce(force, position, range);
    }

    private void Die(string sourceName)
    {
        isDead = true;
        currentHealth = 0;
        deaths++;

        // The source name is the killer's registered ID, e.g. "Player 1001".
        Player sourcePlayer = gameManager.GetPlayer(sourceName);
        sourcePlayer.kills++;
        if (gameManager.instance.onplayerKilledCallback != null)
        {
            gameManager.instance.onplayerKilledCallback(username, sourcePlayer.username);
        }

        wasEnabled = new bool[disableOnDeath.Length];
        for (int i = 0; i < disableOnDeath.Length; i++)
        {
            wasEnabled[i] = disableOnDeath[i].enabled;
            disableOnDeath[i].enabled = false;
        }

        if (photonView.isMine)
        {
            gameManager.instance.SetSceneCameraActive(true);
            GetComponent<playerSetup>().setUIactive(false);
        }

        StartCoroutine(Respawn());
    }

    private IEnumerator Respawn()
    {
        yield return new WaitForSeconds(gameManager.instance.matchSettings.respawnTime);

        transform.position = gameManager.instance.GetStartPosition();
        if (photonView.isMine)
        {
            playerSetup();
        }
        else
        {
            SetDefaults();
        }
    }

    /// <summary>
    /// Full health, and the parts switched off at death back as they were.
    /// </summary>
    private void SetDefaults()
    {
        currentHealth = maxHealth;
        if (isDead)
        {
            isDead = false;
            for (int i = 0; i < disableOnDeath.Length; i++)
            {
                disableOnDeath[i].enabled = wasEnabled[i];
            }
        }
    }
}
