/*
 * Countdown widget for a grenade fuse. It fades its images in when enabled. After Setup it drains
 * bg2 and shows the seconds left, then hides itself at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class grenadeBoomDelay : MonoBehaviour {
    public Image bg1;
    public Image bg2;
    public Image bg3;
    public Text num;

    public Color bluecolor;

    private float delayTime;
    private float tTime;
    private bool startTime;

    void Start()
    {
        bg1.color = Color.clear;
        bg2.color = Color.clear;
        bg3.color = Color.clear;
        num.color = Color.clear;
    }

    void OnEnable()
    {
        bg1.DOColor(Color.white, 0.2f);
        bg2.DOColor(bluecolor, 0.2f);
        bg3.DOColor(Color.white, 0.2f);
        num.DOColor(Color.blue, 0.2f);
    }

    public void Setup(float delay) {
        delayTime = delay;
        tTime = delayTime;
        startTime = true;
    }

    void Update()
    {
        if (startTime) {
            tTime -= Time.deltaTime;
            // Fill is the fraction of time left: delay 6 with 1.5 s gone gives 4.5 / 6 = 0.75.
            bg2.fillAmount = tTime / delayTime;
            num.text = tTime.ToString("0.00");
            if(tTime <= 0)
            {
                startTime = false;
                this.gameObject.SetActive(false);
            }
        }
    }

}
