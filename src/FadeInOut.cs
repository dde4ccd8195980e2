/*
 * Drives a full-screen black overlay that fades in and out, and uses the moment it turns fully
 * black to advance MainData.sState and switch scenes or hide the map. BackGroundControl starts a
 * fade by enlarging the overlay and setting isBlack or isBlackTemp, and Update then lerps the
 * RawImage colour each frame. While darkening, it lowers the volume of the AudioSource on
 * "CubeManGroup"; while clearing, it raises it back toward 0.5. In the handled states isBlack is
 * cleared at full black, so the fade reverses. Start must run first because it looks up Maps and
 * that AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class FadeInOut : MonoBehaviour
{

    /// <summary>
    /// True while the overlay fades toward black; the state branches in Update clear it at full
    /// black, which starts the fade back out.
    /// </summary>
    [HideInInspector]
    public bool isBlack = false;
    [HideInInspector]
    public float fadeSpeed = 15.0f;


    public RawImage rawImage;
    public RectTransform rectTransform;

    /// <summary>
    /// Read only inside the darkening branch of Update, so it takes effect when the overlay next
    /// reaches full black.
    /// </summary>
    public bool isBlackTemp;
    private GameObject Maps;
    private AudioSource m_AudioSource1;

    // Use this for initialization
    void Start()
    {
        rawImage.color = Color.clear;
        Maps = GameObject.Find("Maps");
        m_AudioSource1 = GameObject.Find("CubeManGroup").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isBlack == false)
        {
            // The fade-out runs only above alpha 0.3, so an already clear overlay stays shrunk and
            // leaves the volume alone.
            if (rawImage.color.a > 0.3f)
            {
                // At 60 fps the factor is 1/60*15*0.5 = 0.125, so alpha goes 1 → 0.875 → 0.77 and
                // drops below 0.3 after about 10 frames.
                rawImage.color = Color.Lerp(rawImage.color, Color.clear, Time.deltaTime * fadeSpeed * 0.5f);
                if (rawImage.color.a < 0.3)
                {
                    // Shrinking to zero size stops the clear overlay from covering the screen once
                    // the fade has finished.
                    rectTransform.sizeDelta = new Vector2(0, 0);
                    rawImage.color = Color.clear;
                    m_AudioSource1.volume = 0.5f;
                }
                else
                {
                    if (m_AudioSource1.volume < 0.5f)
                    {
                        m_AudioSource1.volume += Time.deltaTime * 0.2f;
                    }
                }
            }
        }

        if (isBlack)
        {
            // Darkening uses the full fadeSpeed, which is twice the clearing rate.
            rawImage.color = Color.Lerp(rawImage.color, Color.black, Time.deltaTime * fadeSpeed);
            // Snapping to opaque black above 0.9 means the state checks below run on a fully black
            // screen.
            if (rawImage.color.a > 0.9f)
            {
                rawImage.color = Color.black;

                if (MainData.sState == "gridbackmainmap_0")
                {
                    MainData.sState = "gridbackmainmap_1";
                    isBlack = false;
                }

                if (MainData.sState == "regridmove")
                {
                    MainData.sState = "regridmove_0";
                    GameObject.Find("Defeat").transform.position = new Vector3(10000f, 0, 0);
                    isBlack = false;
                }

                if (MainData.sState == "fight_0")
                {
                    MainData.sState = "fight";
                    Globe.nextSceneName = "fightscenes";
                    SceneManager.LoadScene("loadfight");
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    isBlack = false;
                }

                if (isBlackTemp)
                {
                    if (Maps)
                    {
                        Maps.transform.position = new Vector3(10000, 0, 0);
                    }
                    isBlackTemp = false;
                    isBlack = false;
                }
            }
            else
            {
                // Until full black is reached, the volume drops by 0.5 per second.
                if (m_AudioSource1.volume > 0.0f)
                {
                    m_AudioSource1.volume -= Time.deltaTime * 0.5f;
                }
            }
        }

    }

    public void BackGroundControl(bool bBlack)
    {
        // Enlarged to 5000x5000 before any fade so that it covers the whole screen.
        rectTransform.sizeDelta = new Vector2(5000, 5000);
        if (bBlack)
        {
            rawImage.color = Color.clear;
            isBlack = true;
        }
        else
        {
            // If the overlay is already near black, clearing isBlack lets Update fade it out at
            // once; otherwise the request is deferred through isBlackTemp.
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
