using UnityEngine;
using UnityEngine.UI;

public class roomListItem : MonoBehaviour
{
    public delegate void JoinRoomDelegate(string name);

    public JoinRoomDelegate joinRoomCallBack;

    [SerializeField]
    Text roomNameText;
    RoomInfo roomInfo;
    /// <summary>
    /// Stores the room and the join callback and shows the name with the player count, such as
    /// "Arena(3/8)".
    /// </summary>
    public void Setup(RoomInfo _roomInfo,JoinRoomDelegate _joinRoomCallBack)
    {
        roomInfo = _roomInfo;
        joinRoomCallBack = _joinRoomCallBack;
        roomNameText.text = roomInfo.Name +
                            "("+roomInfo.PlayerCount+
                            "/"+roomInfo.MaxPlayers+")";
    }
    /// <summary>
    /// Passes the room name stored by Setup to the callback, so Setup must run first.
    /// </summary>
    public void joinRoom()
    {
        joinRoomCallBack(roomInfo.Name);
    }

}
