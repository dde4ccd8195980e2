/*
 * Opens and closes a help window, pausing the game through MainData.bGamePause and the canvas_0
 * music while it is open.
 */
using UnityEngine;

public class help_ui : MonoBehaviour
{
    AudioSource m_AudioSource;
    // Start is called before the first frame update
    void Start()
    {
        m_AudioSource=GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void closeWin()
    {
        gameObject.SetActive(false);
        MainData.bGamePause=false;
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first close stores 1 and starts
        // the fight countdown from 3.
        if(PlayerPrefs.GetInt("techfight")==0)
        {
            PlayerPrefs.SetInt("techfight",1);
            InitFightMap.bCountReady=true;
            InitFightMap.fCountRd=3;
        }

        op_soldier.canvas_0.GetComponent<AudioSource>().UnPause();

        if(!m_AudioSource.isPlaying)
        {
            m_AudioSource.clip=(AudioClip)Resources.Load("audio/10861",typeof(AudioClip));
            m_AudioSource.Play();
        }
    }

    public void showWin()
    {
        op_soldier.canvas_0.GetComponent<AudioSource>().Pause();
        MainData.bGamePause=true;
        gameObject.SetActive(true);

        if(!m_AudioSource.isPlaying)
        {
            m_AudioSource.clip=(AudioClip)Resources.Load("audio/1-1",typeof(AudioClip));
            m_AudioSource.Play();
        }

    }
}
