/*
 * Starts matchmaking from a menu: CreateRoom creates a room named by the last SetRoomName call, or
 * joins a random room if no name was set. WaitforCreat checks each second for ten seconds and
 * loads the game scene once this client is master client in a room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class hostGame : MonoBehaviour
{
    private string roomName;
    public byte roomsize = 10;
    private void Start()
    {
        
    }
    public void SetRoomName(string name)
    {
        roomName = name;
    }
    public void CreateRoom()
    {

        // Whitespace-only names still count as set and create a room.
        if (roomName != "" && roomName != null)
        {
            PhotonNetwork.CreateRoom(roomName, new RoomOptions() { MaxPlayers = 8 }, null);
            netManager.instance.loadingUI.SetActive(true);
        }
        else
        {
            PhotonNetwork.JoinRandomRoom();

        }
        
    }
    IEnumerator WaitforCreat()
    {
        for (int countdown = 10; countdown > 0; countdown--)
        {
            yield return new WaitForSeconds(1);
            if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                SceneManager.LoadScene(UserAccountManager.GameSceneName);
            }
        }
 
    }
}
