using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Colliders : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter2D(Collision2D collision){
		SpinWheel.m_AudioSource.clip = (AudioClip)Resources.Load("audio/wheel_dididi_0", typeof (AudioClip));
		SpinWheel.m_AudioSource.Play();
	}
}
