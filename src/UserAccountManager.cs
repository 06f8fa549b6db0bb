using StandIn;
using UnityEngine;

/// <summary>
/// The logged-in account, kept across scenes. Its data string comes from the account service.
/// </summary>
public class UserAccountManager : MonoBehaviour
{
    public static UserAccountManager instance;

    public static bool IsLoggedIn = false;
    public static string AplayerUsername = "";

    //游戏场景名
    public static string GameSceneName = "Game";

    public delegate void OnDataReceivedCallback(string data);

    void Awake()
    {
        // The first manager stays across scene loads; the copy in a reloaded lobby goes away.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    public void LogOut()
    {
        IsLoggedIn = false;
        AplayerUsername = "";
    }

    /// <summary>
    /// Asks the account service for the logged-in user's data and hands it to the callback.
    /// </summary>
    public void GetData(OnDataReceivedCallback onDataReceived)
    {
        if (IsLoggedIn)
        {
            onDataReceived(AccountServer.GetData(AplayerUsername));
        }
    }
}
