/*
 * Loading screen that loads the scene at build index 2 in the background and each frame shows the
 * progress as a percentage and as a bar's horizontal scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class sceneLoad : MonoBehaviour
{
   public Text numtext;
    public RectTransform rect;

    AsyncOperation async =null;
    int progress=0;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(loadScene());
        rect.localScale = new Vector3(0, 1, 1);
    }

    IEnumerator loadScene()
    {
        async = SceneManager.LoadSceneAsync(2);

        yield return async;
    }

    void Update()
    {
        progress = (int)(async.progress * 100);
        // Unity's AsyncOperation progress stops at 0.9 until the scene is activated, so 90 and
        // above is shown as 100.
        if (progress >= 90)
        {
            progress = 100;
        }
        numtext.text = progress+"%";
        // Maps 0–100 to an X scale of 0–1; for example, 45 gives 0.45.
        rect.localScale = new Vector3(0.01f * progress, 1, 1);
    }
}
