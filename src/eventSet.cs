/*
 * Shows an event message and fades its text out over two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class eventSet : MonoBehaviour {
    [SerializeField]
    private Text text;

    public void setup(string t) {
        text.text = t;
        text.DOFade(0, 2f);
    }
}
