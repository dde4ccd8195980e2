/*
 * Handles the fight screen's close, resume, replay and return-to-map buttons. close_fight_button
 * toggles: if either city menu is open it closes both, otherwise it opens the menu chosen by
 * MainData.iCityOldState, moves mask_black to the origin, sets the pause flag and pauses
 * canvas_0's audio. close_plane reverses that pause, while ReFight and back_Main_Map reset
 * selection count and enemy cap and set MainData.sState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(RectTransform))]
public class FightClose : MonoBehaviour {

	AudioSource m_AudioSource;
	GameObject mask_black;

	void Start () {
		mask_black = GameObject.Find("mask_black");
		m_AudioSource = GetComponent<AudioSource>();
	}

	public void close_fight_button()
	{
		if (InitFightMap.city_sel_menu_red.activeInHierarchy || InitFightMap.city_sel_menu_blue.activeInHierarchy) {
			// A click sound is skipped rather than restarted while a clip is still playing.
			if (!m_AudioSource.isPlaying)
			{
			m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861",typeof(AudioClip));
			m_AudioSource.Play();
			}

			InitFightMap.city_sel_menu_red.SetActive(false);
			InitFightMap.city_sel_menu_blue.SetActive(false);	
		}else{

			if (!m_AudioSource.isPlaying)
			{
				m_AudioSource.clip = (AudioClip)Resources.Load("audio/1-1",typeof(AudioClip));
				m_AudioSource.Play();
			}

			// A value of 1 opens the blue menu; any other value opens the red one.
			if(MainData.iCityOldState == 1)
			{
			InitFightMap.city_sel_menu_blue.SetActive(true);
			}
			else
			{
			InitFightMap.city_sel_menu_red.SetActive(true);
			}
			
			mask_black.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
			MainData.bGamePause = true;
			op_soldier.canvas_0.GetComponent<AudioSource>().Pause();
		}
	}

	public void close_plane()
	{
		InitFightMap.city_sel_menu_red.SetActive(false);
		InitFightMap.city_sel_menu_blue.SetActive(false);

		if (!m_AudioSource.isPlaying)
		{
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861",typeof(AudioClip));
		m_AudioSource.Play();
		}
		// x -10000 moves the mask off to the left, whereas ReFight and back_Main_Map push it to
		// +10000.
		mask_black.GetComponent<RectTransform>().localPosition = new Vector3(-10000, 0, 0);
		MainData.bGamePause = false;
		op_soldier.canvas_0.GetComponent<AudioSource>().UnPause();
	}

	public void ReFight()
	{
		MainData.sState = "ReFight_0";


		GameObject.Find("Directional Light").SendMessage("BackGroundControl", true);
		mask_black.GetComponent<RectTransform>().localPosition = new Vector3(10000, 0, 0);

		MainData.iSf_Sel_count = 0;
		MainData.m_iMaxenmSd = MainData.m_iMaxenmSdOld;
		InitFightMap.city_sel_menu_red.SetActive(false);
		InitFightMap.city_sel_menu_blue.SetActive(false);

	}

	public void back_Main_Map()
	{

		mask_black.GetComponent<RectTransform>().localPosition = new Vector3(10000, 0, 0);
		GameObject.Find("Directional Light").SendMessage("BackGroundControl", true);
 
		MainData.iSf_Sel_count = 0;
		MainData.m_iMaxenmSd = MainData.m_iMaxenmSdOld;
		MainData.sState = "exitToMap_0";
		
		InitFightMap.city_sel_menu_red.SetActive(false);
		InitFightMap.city_sel_menu_blue.SetActive(false);
	}


	/// <summary>
	/// Update is empty; all behaviour runs from the button callbacks.
	/// </summary>
	void Update () {

	}
}
