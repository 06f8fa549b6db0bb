/*
 * Switches a pause menu between three panels, highlighting the matching tab button and clearing
 * the other two. It also hands leaving the room to Photon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public static bool IsOn = false;
    [SerializeField] private Image btn1;
    [SerializeField] private Image btn2;
    [SerializeField] private Image btn3;
    [SerializeField] private GameObject pan1;
    [SerializeField] private GameObject pan2;
    [SerializeField] private GameObject pan3;

    /// <summary>
    /// Both OnEnable and Start reset the menu to the first panel, so reopening the menu always
    /// starts there.
    /// </summary>
    private void OnEnable()
    {
        pan1.SetActive(true);
        pan2.SetActive(false);
        pan3.SetActive(false);
        // The Vector4 converts implicitly to a translucent Color; only the active tab's button
        // gets it, and the rest become fully clear.
        btn1.color = new Vector4(0.5f, 0.25f, 0f, 0.4f);
        btn2.color = Color.clear;
        btn3.color = Color.clear;
    }

    void Start()
    {
        pan1.SetActive(true);
        pan2.SetActive(false);
        pan3.SetActive(false);
        btn1.color = new Vector4(0.5f, 0.25f, 0f, 0.4f);
        btn2.color = Color.clear;
        btn3.color = Color.clear;
    }

    public void SetP1()
    {
        pan1.SetActive(true);
        pan2.SetActive(false);
        pan3.SetActive(false);
        btn1.color = new Vector4(0.5f, 0.25f, 0f, 0.4f);
        btn2.color = Color.clear;
        btn3.color = Color.clear;
    }

    public void SetP2()
    {
        pan1.SetActive(false);
        pan2.SetActive(true);
        pan3.SetActive(false);
        btn2.color = new Vector4(0.5f, 0.25f, 0f, 0.4f);
        btn1.color = Color.clear;
        btn3.color = Color.clear;
    }

    public void SetP3()
    {
        pan1.SetActive(false);
        pan2.SetActive(false);
        pan3.SetActive(true);
        btn3.color = new Vector4(0.5f, 0.25f, 0f, 0.4f);
        btn2.color = Color.clear;
        btn1.color = Color.clear;
    }

    public void OnLeftRoom()
    {
        // Loads build scene index 1 first, then asks Photon to join the lobby.
        SceneManager.LoadScene(1);
        PhotonNetwork.JoinLobby();
    }

    public void LeaveRoom()
    {
        // Only asks Photon to leave the room and loads no scene itself.
        PhotonNetwork.LeaveRoom(true);
    }
}
