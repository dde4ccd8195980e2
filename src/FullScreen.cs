/*
 * On Awake, switches to fullscreen at the last entry of Screen.resolutions, the largest mode,
 * since Unity lists them lowest first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FullScreen : MonoBehaviour
{

    void Awake()
    {
        Resolution[] tResolutions = Screen.resolutions;
        Screen.SetResolution(tResolutions[tResolutions.Length - 1].width, tResolutions[tResolutions.Length - 1].height, true);
        Screen.fullScreen = true;
    }
}
