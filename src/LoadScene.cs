/*
 * Loads Globe.nextSceneName asynchronously, holding activation back while a slider and a
 * percentage label step up to 100. Names starting with fight_map_ load additively; once activation
 * is allowed, InitFightMap.bLoadOk_0 is set and the loadfight scene unloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

    public Slider progressUI;
    public Text progressValue;
    // Use this for initialization
    AsyncOperation prog;
    void Start()
    {
        //开启异步线程加载游戏场景
        prog = SceneManager.LoadSceneAsync(Globe.nextSceneName, Globe.nextSceneName.StartsWith("fight_map_") ? LoadSceneMode.Additive : LoadSceneMode.Single);
        //启动加载场景协同程序
        StartCoroutine(LoadingScene());
    }

    void setProgressValue(int value)
    {
        progressUI.value = value;
        progressValue.text = value + "%";
    }

    IEnumerator LoadingScene()
    {
        prog.allowSceneActivation = false;

        int toProgress = 0;
        int showProgress = 0;
        // With activation held, progress stops at 0.9, which ends this loop; the display catches
        // up each frame, e.g. 0.45 steps it to 45.
        while (prog.progress < 0.9f)
        {
            toProgress = (int)(prog.progress * 100);
            while (showProgress < toProgress)
            {
                setProgressValue(++showProgress);
            }
            yield return new WaitForEndOfFrame();
        }

        toProgress = 100;
        while (showProgress < toProgress)
        {
            setProgressValue(++showProgress);
            yield return new WaitForEndOfFrame();
        }
        prog.allowSceneActivation = true;
        if (Globe.nextSceneName.StartsWith("fight_map_"))
        {
            InitFightMap.bLoadOk_0 = true;
            SceneManager.UnloadSceneAsync("loadfight");
        }
    }
}
