/*
 * Runs a timed arrow challenge. While TouchManager.m_iKindStop is 0 the arrow swings, its Y angle
 * being the static m_fRtSpeed, which grows by 180 degrees per second; a click, or reaching 110
 * degrees, stops it. A tenth of a second after stopping, the distance between CubeArrow and
 * CubeBackSub is judged and the result written to TouchManager.m_iKindStop and the "Great" text;
 * about 0.9 s later everything is reset and hidden. iLeftClick holds the phase: 0 idle, 1
 * swinging, 2 stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateArrow : MonoBehaviour {
    float timeHit;
	// Use this for initialization
	void Start () {

        GameObject.Find("RotateArrow").transform.position = new Vector3(0, -10, 0);

        GameObject.Find("iknow").GetComponent<Image>().enabled = false;

        UIEffect.bShowArrow = false;
        TouchManager.m_iKindStop = -1;
        
	}

    //把值转成正负180度
    public float CheckAngle(float value) 
    {
        // Maps a 0 to 360 Euler angle into -180 to 180: 200 gives -160, 100 stays 100, 360 gives
        // 0.
        float angle = value - 180;
        if (angle > 0)
        {
            return angle - 180;
        }
        return angle + 180;
    }
    /// <summary>
    /// Held at 1 while swinging; after the stop it grows by 10 per second, so 1 to 2 is the first
    /// 0.1 s and 10 is reached after 0.9 s; -1 means idle.
    /// </summary>
    float timeHide;

    public static float m_fRtSpeed;

    int iRotateDir = 1;

    int iLeftClick;
    bool bLeftClick;
	// Update is called once per frame
	void Update () {
        timeHit += Time.deltaTime;
        // After the first 0.2 s timeHit stays above the threshold until a click resets it.
        if (timeHit > 0.2f)
        {

            // A click only counts while the arrow is swinging (iLeftClick 1).
            if (Input.GetMouseButtonDown(0)&&iLeftClick==1)
            {
                timeHit = 0;
                iLeftClick = 2;
            }
            


            if (TouchManager.m_iKindStop == 0 && iLeftClick != 2)
            {
                iLeftClick = 1;
                float angle = CheckAngle(GameObject.Find("CubeRtArrowMain").transform.localEulerAngles.y);
                if (iRotateDir == 1)
                {
                    // Starting from zero at 180 degrees per second, 110 degrees is reached after
                    // about 0.6 s.
                    if (angle < 110)
                    {
                        GameObject.Find("CubeRtArrowMain").transform.localRotation = Quaternion.Euler(0, m_fRtSpeed, 0);

                    }
                    else
                    {
                        iLeftClick = 2;
                    }
                }
                else
                {
                    if (angle > -100)
                    {
                        GameObject.Find("CubeRtArrowMain").transform.localRotation = Quaternion.Euler(0, m_fRtSpeed, 0);
                    }
                    else
                    {
                        iRotateDir = 1;
                    }
                }
                m_fRtSpeed+= Time.deltaTime * 180 * iRotateDir;
                timeHide = 1;

            }
        }

        
        if (iLeftClick == 2)
        {

            if (timeHide > 0)
            {
                timeHide += Time.deltaTime * 10;
            }
            if (timeHide > 1 && timeHide < 2)
            {
                // Both branches move m_iKindStop away from 0, so each swing is judged once.
                if (TouchManager.m_iKindStop == 0)
                {
                    if (Vector3.Distance(GameObject.Find("CubeArrow").transform.position, GameObject.Find("CubeBackSub").transform.position) < 1.5)
                    {
                        GameObject.Find("Great").GetComponent<TextMesh>().color = Color.green;
                        GameObject.Find("Great").GetComponent<TextMesh>().text = "完美!";
                        TouchManager.iRotateDir = iRotateDir;
                        TouchManager.m_iKindStop = 1;


                        GameObject.Find("Great").transform.position = new Vector3(-3f, 2f, -3.5f);
                    }
                    else
                    {
                        TouchManager.m_iKindStop = 3;

                        GameObject.Find("Great").transform.position = new Vector3(-3f, 2f, -3.5f);
                        GameObject.Find("Great").GetComponent<TextMesh>().text = "失败!";
                        GameObject.Find("Great").GetComponent<TextMesh>().color = Color.red;
                        // A miss takes 0.2 off UIEffect.m_fLenPro.
                        UIEffect.m_fLenPro -= 0.2f;
                    }

                }
            }
            if (timeHide > 10)
            {
                // -1 stops timeHide from growing, so the reset runs once.
                timeHide = -1;

                Sprite spr_he_big = Resources.Load("image/black_no_helo", typeof(Sprite)) as Sprite;
                GameObject.Find("helo_hero").GetComponent<Image>().sprite = spr_he_big;

                GameObject.Find("Great").transform.position = new Vector3(70.54f, 0, 0.8932f);



                GameObject.Find("CubeRtArrowMain").transform.localRotation = Quaternion.Euler(0, 0, 0);
                GameObject.Find("RotateArrow").transform.position = new Vector3(0, -10, 0);
                iLeftClick = 0;
                m_fRtSpeed = 0;
                UIEffect.bShowArrow = false;

            }
        }
    }


}
