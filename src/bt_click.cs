/*
 * Steps through a tutorial of UI panels. The public bt_ handlers push the current picture
 * off-screen, bring the next panel or scene objects into view and play the shared click clip.
 * tech_1 sets the static iStep to 1, and values 2 and 3 drive the same kind of swap. Update waits
 * 2, 4 or 6 seconds for steps 1, 2 or 3, then replaces the finished panel with the next picture
 * and deactivates that step's grid group. The static m_AudioSource is taken from the Main Camera
 * in Start and is also used by tech_1, so this Start must run before that script plays sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class bt_click : MonoBehaviour
{
    /// <summary>
    /// A value of -1 means idle. tech_1 ignores taps while this is 1.
    /// </summary>
    public static int iStep;
    public static AudioSource m_AudioSource;
    /// <summary>
    /// All three waits share this counter, and each completed wait resets it to 0.
    /// </summary>
    float fCount;
    void Start ()
    {
        fCount = 0;
        m_AudioSource = GameObject.Find ("Main Camera").GetComponent<AudioSource> ();
    }

    void Update ()
    {
        if (iStep == 1) {
            fCount += Time.deltaTime;
            if (fCount > 2) {
                fCount = 0;
                // Setting -1 makes the swap run once. GameObject.Find returns only active objects,
                // so grid_group_0 cannot be found by name after it is deactivated below.
                iStep = -1;
                GameObject.Find ("tech_1_pic").GetComponent<RectTransform> ().localPosition = new Vector2 (2000, -29.2f);
                GameObject.Find ("pic_2").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);

                GameObject.Find ("grid_group_0").SetActive (false);
            }
        }

        if (iStep == 2) {
            fCount += Time.deltaTime;
            if (fCount > 4) {
                fCount = 0;
                iStep = -1;
                GameObject.Find ("tech_3").GetComponent<RectTransform> ().localPosition = new Vector2 (2000, -29.2f);
                GameObject.Find ("pic_4").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);
                GameObject.Find ("grid_group_1").SetActive (false);
            } 
        }

        if (iStep == 3) {
            fCount += Time.deltaTime;
            if (fCount > 6) {
                fCount = 0;
                iStep = -1;
                GameObject.Find ("tech_5").GetComponent<RectTransform> ().localPosition = new Vector2 (2000, -29.2f);
                GameObject.Find ("pic_7").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);
                GameObject.Find ("grid_group_2").SetActive (false);
            } 
        }
    }

    public void bt_0 ()
    {
        // The picture stays active and is only moved far off-screen, so GameObject.Find can still
        // locate it by name.
        GameObject.Find ("pic_0").transform.position = new Vector3 (20000, 0, 0);

        // Only the world x changes, so tech_1 keeps its y and z.
        GameObject go = GameObject.Find ("tech_1");
        var pos = go.transform.position;
        pos.x = 0;
        go.transform.position = pos; 
        GameObject.Find ("CubeMan").transform.position = new Vector3 (20000, 1, 0);



        GameObject.Find ("tech_1_pic").GetComponent<RectTransform> ().localPosition = new Vector2 (0, -29.2f);

        // The click clip plays only when nothing is playing. Otherwise it is skipped, and the clip
        // already playing is not cut off.
        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }

    }

    public void bt_2 ()
    {
        GameObject.Find ("pic_2").transform.position = new Vector3 (20000, 0, 0);


        // The group is moved first, so CubeMan, placed next, lands on GridMod_0's updated world
        // position.
        GameObject go = GameObject.Find ("grid_group_1");
        var pos = go.transform.position;
        pos.x = 3.51f;
        go.transform.position = pos;

        GameObject  gA = GameObject.Find ("grid_group_1").transform.Find ("GridMod_0").gameObject;

        GameObject.Find ("CubeMan").transform.position = gA.transform.position;

        GameObject.Find ("tech_3").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);   

        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }
    
    }

    public void bt_4 ()
    {
        GameObject.Find ("pic_4").transform.position = new Vector3 (20000, 0, 0);


        GameObject go = GameObject.Find ("grid_group_2");
        var pos = go.transform.position;
        pos.x = 542.2f;
        go.transform.position = pos;

        GameObject  gA = go.transform.Find ("GridMod_0").gameObject;

        GameObject.Find ("CubeMan").transform.position = gA.transform.position;

        GameObject.Find ("tech_5").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);   

        // Places the hint marker at a fixed offset inside tech_5 as the panel appears.
        GameObject.Find ("tech_5").transform.Find ("click_tip").GetComponent<RectTransform> ().localPosition = new Vector2 (-174.2f, -19.4f);

        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }
    
    }

    public void bt_7 ()
    {
        GameObject.Find ("pic_7").transform.position = new Vector3 (20000, 0, 0);



        GameObject.Find ("pic_9").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);   


        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }
    
    }

    public void bt_8 ()
    {
        // bt_7 and bt_8 both lead to pic_9 and differ only in which picture they hide.
        GameObject.Find ("pic_8").transform.position = new Vector3 (20000, 0, 0);

        GameObject.Find ("pic_9").GetComponent<RectTransform> ().localPosition = new Vector2 (0, 0);   


        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }
    
    }

    public void bt_9 ()
    {
        if (!m_AudioSource.isPlaying) {
            m_AudioSource.clip = (AudioClip)Resources.Load ("audio/b_0", typeof(AudioClip));
            m_AudioSource.Play ();
        }

        // Calls BackGroundControl(true) on every script on the Main Camera object. With the
        // default options, Unity reports an error if no script there has that method.
        GameObject.Find ("Main Camera").SendMessage ("BackGroundControl", true);
    }
}
