/*
 * Flies one reward item to a counter and updates the counter. Setting istep to 0 places the item
 * at vFrom and writes fValue into its coins_num_sub text. After 0.3 s, Update calls ScoreFly on
 * ticks of at least 0.01 s. ScoreFly's own iMoveStep waits 0.1 s, turns on the coins_amt sprite
 * animation, then moves the item toward renshu. On arrival it sends StartEffect to
 * scaleADGUiEffect.coin_top, tweens renshu's text from ifrom to ito over 2 s and destroys the item
 * and its children.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class FlyCoinsJL : MonoBehaviour
{
    public bool bStartFly = false;
    public Vector2 offset;
    public Vector2 vFrom;
    public GameObject renshu;
    GameObject text_num;
    /// <summary>
    /// -1 idles until set to 0 from outside; 20 is the pause and 2 the flight.
    /// </summary>
    public int istep = -1;
    float fCount;
    public float fValue;

    private Sequence mScoreSequence;

    RectTransform scrt;
    RectTransform rt;
    Vector2 vDir1;
    Vector2 vDir2;
    Vector2 vDesc_0;
    float fCountwt;
    int iMoveStep;
    public int ifrom, ito;

    // Use this for initialization
    void Start()
    {
        text_num = this.gameObject.transform.Find("coins_num_sub").gameObject;

        iMoveStep=1;
        rt = GetComponent<RectTransform>();
    }


    public void ScoreFly()
    {
        

        if (iMoveStep == 0)
        {
            Vector2 vDir=vDesc_0-new Vector2(rt.position.x,rt.position.y);
            float fDis=vDir.magnitude;
            Vector2 v02=new Vector2(rt.position.x,rt.position.y);
            rt.position = v02 + vDir.normalized * 1500*Time.deltaTime;

			
			if(fDis<30f){
				iMoveStep=10;
                
			}
        }

        if(iMoveStep==10)
        {
            fCountwt+=Time.deltaTime;
            if(fCountwt>0.1f)
            {
                fCountwt=0;
                // iMoveStep becomes 1 before that branch is checked, so the flight starts in this
                // same call.
                iMoveStep = 1;
                GetComponent<coins_amt>().bRt=true;
            }
        }

        if (iMoveStep == 1)
        {
            // Aims at a point 80 units left of renshu in world space; at 60 fps one step is about
            // 33 units, inside the 40-unit arrival radius.
            Vector2 v01 = new Vector2((scrt.position - rt.position).x - 80, (scrt.position - rt.position).y);
            float fDis = v01.magnitude;
            Vector2 v02 = new Vector2(rt.position.x, rt.position.y);
            rt.position = v02 + v01.normalized * 2000 * Time.deltaTime;

            if (fDis < 40)
            {
                bStartFly = false;
                istep = 0;
                scaleADGUiEffect.coin_top.SendMessage("StartEffect");
                mScoreSequence = DOTween.Sequence();
                mScoreSequence.Append(DOTween.To(value =>
                {
                    // Each tween update floors the value, so 12.7 shows as 12; it runs from
                    // ifrom to ito as they stand at arrival.
                    var number = Math.Floor(value);
                    renshu.GetComponent<Text>().text = number + "";
                },ifrom,ito,2f));

                rt.position = new Vector2(10000, rt.position.y);
                istep = 100;

                // Counts down because DestroyImmediate removes each child from the list at once,
                // which keeps the lower indices valid.
                for (int i = this.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(this.transform.GetChild(i).gameObject);
                }

                DestroyImmediate(this.transform.gameObject);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (istep == 0)
        {
            // renshu must be assigned before istep is set to 0, because its RectTransform is read
            // here.
            scrt = renshu.GetComponent<RectTransform>();
            RectTransform rt = GetComponent<RectTransform>();
            offset = new Vector2(50, -9);
            text_num.GetComponent<Text>().text = fValue.ToString();
            // The start position is set in parent space, while the flight works in world
            // positions.
            rt.localPosition = vFrom;
            text_num.GetComponent<Text>().fontSize = 80;
            iMoveStep = 10;
            //小范围波动开始
            Vector2 vDt=new Vector2(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(-1f,1f));
            vDesc_0=vFrom+vDt*0.1f;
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
