/*
 * Hides the adjustValue panel by moving it 10000 units up, after sending StartEffect to this
 * object's components and playing the btn_0 click through manageWarp's shared audio source.
 */
using UnityEngine;

public class HideSilder : MonoBehaviour {
// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    private void ButtonLeftUp()
    {
        HideMe();
    }
    public void HideMe()
    {
        SendMessage("StartEffect");
        manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
        manageWarp.m_AudioSource.Play();
        GameObject.Find("adjustValue").GetComponent<RectTransform>().anchoredPosition = new Vector3(0,10000,0); 
    }
}
