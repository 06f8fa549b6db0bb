/*
 * Fills one kill feed entry with the killer, a joining phrase and the victim, and fades all three
 * texts to transparent over three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class killFeedItem : MonoBehaviour
{
    [SerializeField]
    private Text text_1;


    [SerializeField]
    private Text text_2;
    [SerializeField]
    private Text text_3;
     
    public void SetUp(string player, string sourceplayer)
    {
        text_1.text = sourceplayer;
        text_2.text = " 击杀了 ";
        text_3.text = player;
        text_1.DOFade(0, 3.0f);
        text_2.DOFade(0,3.0f);
        text_3.DOFade(0, 3.0f);

    }
}
