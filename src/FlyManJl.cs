/*
 * Flies one reward item straight to a counter and plays a sound. Setting istep to 0 places the
 * item at vFrom, shows fValue in coins_num_sub at font size 80 and sends StartEffect to this
 * object. After 0.3 s, Update calls ScoreFly on ticks of at least 0.01 s, and ScoreFly moves the
 * item toward renshu at 1200 units per second. On arrival it sends StartEffect to renshu's parent,
 * tweens renshu's text from ifrom to ito over 2 s and plays tip_6 from Resources. It then moves
 * the item to x 10000, and 2 s later destroys it and its children.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class FlyManJl : MonoBehaviour
{
    /// <summary>
    /// -1 idles until set to 0; 20 is the 0.3 s pause and 2 the flight.
    /// </summary>
    public int istep = -1;
    public bool bStartFly = false;
    public Vector2 offset;
    public Vector2 vFrom;
    public GameObject renshu;
    GameObject text_num;
    float fCount;
    public float fValue;

    private Sequence mScoreSequence;

    RectTransform scrt;
    private AudioSource m_AudioSource;



    RectTransform rt;
    Vector2 vDir1;
    Vector2 vDir2;
    Vector2 vDesc_0;
    float fCountwt;
    int iMoveStep;
    // Use this for initialization
    public int ifrom, ito;
    void Start()
    {
        text_num = transform.Find("coins_num_sub").gameObject;

        iMoveStep=1;
        rt = GetComponent<RectTransform>();
        // The arrival sound plays through the AudioSource on this object.
        m_AudioSource = GetComponent<AudioSource>();
    }


    public void ScoreFly()
    {
		
        if (iMoveStep == 11)
        {
            fCountwt+=Time.deltaTime;
            if(fCountwt>2f)
            {
                for (int i = this.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(this.transform.GetChild(i).gameObject);
                }

                DestroyImmediate(this.transform.gameObject);
                 istep = 100;
            }
        }


        if (iMoveStep == 10)
        {
            // Aims 80 units left of renshu; at 60 fps one step is about 20 units, half the 40-unit
            // arrival radius.
            Vector2 v01 = new Vector2((scrt.position - rt.position).x - 80, (scrt.position - rt.position).y);
            float fDis = v01.magnitude;
            v01.Normalize();
            Vector2 v02 = new Vector2(rt.position.x, rt.position.y);
            rt.position = v02 + v01 * 1200 * Time.deltaTime;

            if (fDis < 40)
            {
                bStartFly = false;
                istep = 0;
                renshu.transform.parent.SendMessage("StartEffect");

                int iCoinsNumShowt=MainData.iCoinsNumShow;

				
				// The tween floors each value before writing it, so 7.9 shows as 7, and it keeps
				// running after the item moves away.
				mScoreSequence = DOTween.Sequence();
				mScoreSequence.Append(DOTween.To(value =>
                {
                    var number = Math.Floor(value);
                    renshu.GetComponent<Text>().text = number + "";
                },ifrom,ito,2f));

                m_AudioSource.clip = (AudioClip)Resources.Load("audio/tip_6", typeof(AudioClip));
                m_AudioSource.Play();

                // Keeps y and moves the item far to the right, out of view.
                rt.position = new Vector2(10000, rt.position.y);


                istep = 2;
                iMoveStep = 11;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (istep == 0)
        {
            scrt = renshu.GetComponent<RectTransform>();
            RectTransform rt = GetComponent<RectTransform>();
            offset = new Vector2(50, -9);
            text_num.GetComponent<Text>().text = fValue.ToString();
            // The start position is in parent space, while the flight uses world positions.
            rt.localPosition = vFrom;
            text_num.GetComponent<Text>().fontSize = 80;
            iMoveStep = 10;
            //小范围波动开始
            Vector2 vDt=new Vector2(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(-1f,1f));
            vDesc_0=vFrom+vDt*0.1f;
            int iOiSel=UnityEngine.Random.Range(9,12);//種類
            
            // Calls StartEffect on every component of this object that defines it.
            SendMessage("StartEffect");
            istep = 20;
        }

        if(istep==20)
        {
            fCount+=Time.deltaTime;
            if(fCount>0.3f)
            {
                fCount=0;
                istep=2;
            }
        }
        if (istep == 2)
        {
            fCount += Time.deltaTime;
            if (fCount > 0.01f)
            {
                fCount = 0;
                ScoreFly();
            }
        }

        

        if (istep == 100)
        {
            fCount += Time.deltaTime;
            if (fCount > 1)
            {
                fCount = 0;
                for (int i = this.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(this.transform.GetChild(i).gameObject);
                }

                DestroyImmediate(this.transform.gameObject);
            }
        }

    }
}
