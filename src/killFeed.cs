/*
 * Adds a kill feed entry under this object for each kill reported through gameManager's callback,
 * and removes it after three seconds.
 */
using UnityEngine;

public class killFeed : MonoBehaviour
{
    [SerializeField]
    private GameObject killFeedItem;
    void Start()
    {
        gameManager.instance.onplayerKilledCallback += Onkill;
    }
    public void Onkill(string player, string sourceplayer)
    {
        GameObject go=  Instantiate(killFeedItem, transform );
        go.GetComponent<killFeedItem>().SetUp(player, sourceplayer);
        Destroy(go, 3.0f);
    }
}
