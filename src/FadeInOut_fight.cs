/*
 * Uses the same black overlay fade for the fight scene, but without any audio handling. Here the
 * clearing branch runs every frame while isBlack is false. When the overlay reaches full black and
 * MainData.sState is one of three values, it unloads "fightscenes", loads the next scene, renames
 * the state and starts fading out. Start overrides fadeSpeed to 2, so fades take about a second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeInOut_fight : MonoBehaviour
{

    [HideInInspector]
    public bool isBlack = false;
    [HideInInspector]
    private float fadeSpeed = 15.0f;


    public RawImage rawImage;
    public RectTransform rectTransform;

    public bool isBlackTemp;

    // Use this for initialization
    void Start()
    {
        // isBlack starts false and the colour is clear, so the first Update shrinks the overlay
        // back to zero size.
        rectTransform.sizeDelta = new Vector2(5000f, 5000f);
        rawImage.color = Color.clear;

        // At 60 fps the darkening factor is 2/60 ≈ 0.033, so alpha needs about 68 frames (about
        // 1.1 s) to climb from 0 past 0.9.
        fadeSpeed = 2f;
    }

    // Update is called once per frame
    void Update()
    {
        if (isBlack == false)
        {
            // Clearing runs at half the darkening rate and snaps to clear once alpha drops below
            // 0.3.
            rawImage.color = Color.Lerp(rawImage.color, Color.clear, Time.deltaTime * fadeSpeed * 0.5f);
            if (rawImage.color.a < 0.3f)
            {
                rectTransform.sizeDelta = new Vector2(0, 0);
                rawImage.color = Color.clear;
            }
        }

        if (isBlack)
        {
            rawImage.color = Color.Lerp(rawImage.color, Color.black, Time.deltaTime * fadeSpeed);
            if (rawImage.color.a > 0.9f)
            {
                rawImage.color = Color.black;

                // Each handled state is renamed before the load, so that branch cannot fire again
                // on later black frames.
                if (MainData.sState == "exitToMap_0")
                {
                    MainData.sState = "exitToMap";
                    SceneManager.UnloadSceneAsync("fightscenes");
                    Globe.nextSceneName = "gridmove";    
                    SceneManager.LoadScene("loading");
                    Screen.orientation = ScreenOrientation.Portrait;
                    isBlack = false;
                }

                if (MainData.sState == "ReFight_0")
                {
                    MainData.sState = "fight";
                    SceneManager.UnloadSceneAsync("fightscenes");
                    Globe.nextSceneName = "fightscenes";
                    SceneManager.LoadScene("loadfight");
                    Main.donotdes.SendMessage("ReadJson");
                    isBlack = false;
                }

                if (MainData.sState == "LuckWheel")
                {
                    MainData.sState = "LuckWheel_0";
                    SceneManager.UnloadSceneAsync("fightscenes");
                    SceneManager.LoadScene("GamePlay");
                    isBlack = false;
                }
            }
        }

    }

    /// <summary>
    /// With b true the overlay starts darkening; with b false, isBlack is cleared only when the
    /// overlay is already near black.
    /// </summary>
    public void BackGroundControl(bool b)
    {
        rectTransform.sizeDelta = new Vector2(5000, 5000);
        if (b)
        {
            isBlack = true;
        }
        else
        {
            if (rawImage.color.a > 0.9f)
            {
                isBlack = false;
            }
            else
            {
                isBlackTemp = true;
            }
        }
    }
}
