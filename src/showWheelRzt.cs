/*
 * Shows this object as a panel that pops in, then flies to a marker. show sets step 10, which
 * places it on screen at 0.3 scale and runs a bounce that settles at scale 1 and idles at step 30.
 * next sets step 3, which shrinks it toward 0.1 while moving it toward the m_1 object. On arrival
 * it swaps the icon_miss_0 sprite, plays a sound and parks off-screen at step 6.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;




public class showWheelRzt : MonoBehaviour {

    private int iScalStep;


    float fScaleCount;

    float[] m_fRotateCount = new float[2];

    public int m_iKindStop = -1;

    GameObject gA;

    /// <summary>
    /// Phases -1, 30 and 6 are idle; 10 and 3 are entered only through show and next.
    /// </summary>
    public int iShowOkStep = -1;

    float timeHit;

    float fShowOkStepCt ;

    float fShowOkSc = 1;

    GameObject gbShowOk;
	
	private AudioSource m_AudioSource;

    GameObject m_1;

    GameObject icon_mis;

    GameObject text_mis_0;

    void Start()
    {
        gbShowOk = this.gameObject;
        iShowOkStep = -1;

		m_AudioSource = GetComponent<AudioSource>();
        m_1 = GameObject.Find("m_1");
        icon_mis = GameObject.Find("icon_miss_0");

        // Parks the object far off-screen until show is called.
        gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(20000,1);

    }

    void show()
    {
        iShowOkStep = 10;

    }

    void next()
    {
        iShowOkStep = 3;
    }

    // Update is called once per frame
    void Update()
    {


        if (iShowOkStep == 10)
        {
            // Step 10 sets the start scale and position, then falls straight into phase 0 in the
            // same Update because that check follows.
            fShowOkSc = 0.3f;
            iShowOkStep = 0;

            gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(118f, -10f);

        }

        if (iShowOkStep == 0)
        {

            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.012f)
            {
                fShowOkStepCt = 0;

                fShowOkSc += Time.deltaTime * 5;

                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc > 1.2f)
                {
                    // The 1.5 scale lasts only until the next step, because phase 1 shrinks from
                    // fShowOkSc, which is about 1.22 here; it drops below 0.8 after about six
                    // steps at 60 fps.
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1.5f);

                    iShowOkStep = 1;
                    fShowOkStepCt = 0;

					// The clip starts only when nothing is playing, so an earlier sound is not cut
					// off.
					if(!m_AudioSource.isPlaying){
						m_AudioSource.clip = (AudioClip)Resources.Load("audio/rz_wheel", typeof (AudioClip));
						m_AudioSource.Play();
					}
                }
            }
        }

        if (iShowOkStep == 1)
        {

            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;

                fShowOkSc -= Time.deltaTime * 5;

                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc < 0.8f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);

                    iShowOkStep = 2;
                    fShowOkStepCt = 0;

                }
            }
        }

        if (iShowOkStep == 2)
        {

            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;

                fShowOkSc += Time.deltaTime * 5;

                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc > 1.1f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

                    // 30 matches no phase, so the panel holds at scale 1 until next is called.
                    iShowOkStep = 30;
                    fShowOkStepCt = 0;
                }
            }
        }

        if (iShowOkStep == 3)
        {

            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;

                fShowOkSc -= Time.deltaTime * 5;

                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc < 0.1f)
                {
                    // The scale clamps at 0.1 but the phase stays 3, so the flight continues at
                    // that size and the clamp repeats each step.
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.1f, 0.1f, 0.1f);

                    fShowOkStepCt = 0;
                }


                RectTransform rt1 = m_1.GetComponent<RectTransform>();
                RectTransform rtThis = this.GetComponent<RectTransform>();
                // Aims 80 units to the left of m_1 in world space.
                Vector2 b_dir = (rt1.position - rtThis.position) - new Vector3(80, 0f,0f);

                Vector2 vNow = new Vector2(rtThis.position.x, rtThis.position.y);

                float fDis = b_dir.magnitude;

                rtThis.position = vNow + b_dir.normalized*800 * Time.deltaTime;

                // Arrival radius is 80; at 800 units per second and 60 fps a frame moves about 13
                // units, so the panel stops short of the aim point.
                if (fDis < 80)
                {
                    iShowOkStep = 6;

                   Sprite sp = Resources.Load("image/fightscenes/miss_quan_ok", typeof(Sprite)) as Sprite;
                    icon_mis.GetComponent<Image>().sprite = sp;
					
					if(!m_AudioSource.isPlaying){
							m_AudioSource.clip = (AudioClip)Resources.Load("audio/mis_1_ok", typeof (AudioClip));
							m_AudioSource.Play();
					}

                    gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(20000, 1);

                }

           }
        }
    }
}
