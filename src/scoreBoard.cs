/*
 * When enabled, builds one scoreboard item for each player from gameManager.GetAllPlayers, and
 * when disabled, destroys every item in the list, so each opening shows the current names, kills
 * and deaths.
 */
using UnityEngine;

public class scoreBoard : MonoBehaviour
{
    [SerializeField]
    GameObject playerScoreboardItem;
    [SerializeField]
    Transform playerScoreboardList;

    void OnEnable()
    {
        foreach(Player _player in gameManager.GetAllPlayers())
        {
            GameObject itemGO = Instantiate(playerScoreboardItem,playerScoreboardList);
            PlayerScoreboardItem item = itemGO.GetComponent<PlayerScoreboardItem>();
            // An item prefab without PlayerScoreboardItem stays in the list but is never filled
            // in.
            if(item != null)
            {
                item.Setup(_player.username, _player.kills, _player.deaths);
            }
        }
    }

    void OnDisable()
    {
        foreach(Transform child in playerScoreboardList)
        {
            Destroy(child.gameObject);
        }
    }
}
