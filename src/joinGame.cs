using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's room list: one roomListItem row per room, refilled on every room list update.
/// </summary>
public class joinGame : MonoBehaviour
{
    [SerializeField]
    private GameObject roomListItemPrefab;
    [SerializeField]
    private Transform roomListParent;

    private List<GameObject> roomList = new List<GameObject>();

    // Photon calls this by name while in the lobby.
    void OnReceivedRoomListUpdate()
    {
        ClearRoomList();
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            GameObject _roomListItemGO = Instantiate(roomListItemPrefab, roomListParent);
            _roomListItemGO.GetComponent<roomListItem>().Setup(room, JoinRoom);
            roomList.Add(_roomListItemGO);
        }
    }

    void ClearRoomList()
    {
        for (int i = 0; i < roomList.Count; i++)
        {
            Destroy(roomList[i]);
        }
        roomList.Clear();
    }

    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }
}
