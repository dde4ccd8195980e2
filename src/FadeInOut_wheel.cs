/*
 * Fades a full-screen RawImage between clear and black: BackGroundControl sets isBlack, and Update
 * eases the color toward that target each frame. Fading out collapses the overlay to zero size
 * below 0.3 alpha. Passing 0.9 alpha while black during the exit_to_map_wheel_0 state unloads
 * Gameplay and loads the loading scene in portrait.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class FadeInOut_wheel : MonoBehaviour {	
	[HideInInspector]
	public bool isBlack;
	[HideInInspector]private float fadeSpeed = 15.0f;
	
	public RawImage rawImage;
	
	public RectTransform rectTransform;
	
	public bool isBlackTemp;
	
	// Use this for initialization
	void Start () {	
		rectTransform.sizeDelta = new Vector2 (5000f, 5000f);
		rawImage.color = Color.clear;
		
		fadeSpeed = 5;
	}
	
	// Update is called once per frame
	void Update () {

		if (isBlack == false) {
			rawImage.color = Color.Lerp (rawImage.color, Color.clear, Time.deltaTime * fadeSpeed * 0.5f);
			if (rawImage.color.a < 0.3f) {
				rectTransform.sizeDelta = new Vector2 (0f, 0f);
				rawImage.color = Color.clear;
					
			}
		}

		if (isBlack == true) {
			rawImage.color = Color.Lerp (rawImage.color, Color.black, Time.deltaTime * fadeSpeed);

			if (rawImage.color.a > 0.9f) {
				
				rawImage.color = Color.black;
				if (MainData.sState == "exitToMap_wheel_0") {
					MainData.sState = "exitToMap_wheel";
					SceneManager.UnloadSceneAsync ("Gameplay");
					Globe.nextSceneName = "gridmove";
					SceneManager.LoadScene ("loading");
					Screen.orientation = ScreenOrientation.Portrait;
					isBlack = false;
				}
					
			}
		}

	}


	/// <summary>
	/// Restores full size first; false clears isBlack only when the overlay is already above 0.9
	/// alpha.
	/// </summary>
	public void BackGroundControl (bool b) {
		rectTransform.sizeDelta = new Vector2 (5000f, 5000f);
		
		if (b == true) {
			isBlack = true;
		} else if (rawImage.color.a > 0.9f) {
				
			isBlack = false;
		} else {
			isBlackTemp = true;
		}
	}
	
}
