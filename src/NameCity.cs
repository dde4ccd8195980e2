/*
 * Handles the captured city's rename panel. It finds its input field and tip text template by
 * object name in Start. SaveCityName writes the name into the loaded map data, asks Main.donotdes
 * to save, and shows a tip. hide_edit_namecity copies the name onto the map label and moves the
 * panel off-screen. backMainMap clears the battle's shared selection and effect counters and sets
 * MainData.sState for leaving to the map.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NameCity : MonoBehaviour
{
	private GameObject fly_tip_text;

	private bool bBack;

	private AudioSource m_AudioSource;

	public InputField cityName;

	private void Start()
	{
		bBack = false;
		cityName = GameObject.Find("InputField_cityName").GetComponent<InputField>();
		fly_tip_text = GameObject.Find("fly_tip_text");
		m_AudioSource = GetComponent<AudioSource>();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Static lists and counters in TouchManager, UIEffect and MainData are reset here because they
	/// persist across scenes as static state.
	/// </summary>
	public void backMainMap()
	{
		bBack = true;
		MainData.iSf_Sel_count = 0;
		MainData.iCubeManMaxTemp = 1;
		TouchManager.mListGreen.Clear();
		TouchManager.mMoveListGreen.Clear();
		TouchManager.iMeetAtOld = 0;
		TouchManager.bBooming = false;
		UIEffect.m_ibyCount = 0;
		UIEffect.m_ibqCount = 0;
		Sprite backing = Resources.Load("image/fightscenes/backing", typeof(Sprite)) as Sprite;
		transform.Find("back_mainMap").GetComponent<Image>().sprite = backing;
		transform.Find("back_mainMap").SendMessage("StartEffect");
		SpinWheel.m_AudioSource_0.clip = (AudioClip)Resources.Load("audio/b_wheel_0", typeof(AudioClip));
		SpinWheel.m_AudioSource_0.Play();
		GameObject.Find("Directional Light").SendMessage("BackGroundControl", true);
		MainData.sState = "exitToMap_wheel_0";
	}

	public void hide_edit_namecity()
	{
		// MainData.ijsonID indexes json.jsonTemp.sMapItem, and that item's MapId finds the label
		// "Map_item_red_<MapId>"; only the label text changes here, not the saved data.
		json.Map_item_group.transform.Find("Map_item_red_" + json.jsonTemp.sMapItem[MainData.ijsonID].MapId).Find("map_name").GetComponent<Text>()
			.text = cityName.text;
		// The panel is hidden by moving its parent to x=10000 rather than deactivating it.
		transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, 0f);
	}

	public void SaveCityName()
	{
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/sel_ok", typeof(AudioClip));
		m_AudioSource.Play();
		SendMessage("StartEffect");
		// The name is stored in the shared map data before SaveJson is requested, so the save
		// includes it.
		json.jsonTemp.sMapItem[MainData.ijsonID].CityName = cityName.text;
		Main.donotdes.SendMessage("SaveJson");
		GameObject tip = UnityEngine.Object.Instantiate(fly_tip_text);
		// The tip is attached to the panel's grandparent so it is not moved off-screen with the
		// panel.
		tip.transform.SetParent(transform.parent.transform.parent.transform);
		tip.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
		tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, 0f, 0f);
		tip.GetComponent<Text>().text = "修改成功!";
		TextMovedByDOTween movedText = tip.GetComponent<TextMovedByDOTween>();
		movedText.fShowTime = 2f;
		movedText.fcount = 1f;
	}
}
