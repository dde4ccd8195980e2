/*
 * Caches the AudioSource in Awake; sco_next then spawns a tip text under the shared canvas, sets
 * its timing fields, plays the error clip only when idle, and calls StartEffect on the child
 * scol_next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class main_map_pitch : MonoBehaviour {

	AudioSource m_AudioSource;

    void Start () {
	
	}

    void Awake()
    {
		m_AudioSource = GetComponent<AudioSource>();
	}
	
    // Update is called once per frame
	void Update () {
	
	}
    public void sco_next( )
    {
        //提示显示
        GameObject obj = Instantiate(manageWarp.fly_tip_text);
        obj.transform.SetParent(TouchManager.Canvas.transform);
        // Reset after SetParent, which keeps world scale by default and so may change localScale.
        obj.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
        obj.GetComponent<RectTransform>().anchoredPosition =  new Vector3(27f, -200f, 0f) ;
        obj.GetComponent<Text>().text = "地图制作中,请关注更新...";
        TextMovedByDOTween dotween = obj.GetComponent<TextMovedByDOTween>();
        dotween.fShowTime = 1f;
        dotween.fcount = 1f;
        // Skipping when busy keeps repeated clicks from restarting the clip.
        if (!m_AudioSource.isPlaying )
        {
            m_AudioSource.clip = (AudioClip) Resources.Load("audio/error", typeof(AudioClip));
            m_AudioSource.Play();
        }
        transform.Find("scol_next").SendMessage("StartEffect");

    }
}
