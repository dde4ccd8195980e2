using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A "+XP" number (a clone of fly_hp_text under the Canvas) flying from the world point vFrom to the
/// level bar HP_center. istep 1 starts it at font size m_iFont; after a 0.3 s pause (20) it flies (2).
/// On arrival fValue goes into MainData.iHpNow and the saved lvnum, and hp_manage.bUpdatePro makes
/// hp_manage level up and redraw the bar. The XP is added here, so hp_manage's iAddhp stays 0.
/// </summary>
public class flyhp : MonoBehaviour
{
    public Vector3 vFrom;
    public int fValue;
    public int m_iFont = 50;
    public int istep = -1;
    Vector2 offset = new Vector2(50, -9);
    RectTransform rt;
    RectTransform scrt;
    float fCount = 0;

    void ScoreFly()
    {
        Vector2 dir = new Vector2(scrt.position.x - rt.position.x, scrt.position.y - rt.position.y);
        float fDis = dir.magnitude;
        Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
        rt.position = oldpos + dir.normalized * 1200 * Time.deltaTime;
        if (fDis < 40)
        {
            MainData.iHpNow += fValue;
            jsonGlb.jsonTemp.sGlbData[0].lvnum = MainData.iHpNow;
            hp_manage.bUpdatePro = true;
            istep = -1;
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (istep == 1)
        {
            scrt = GameObject.Find("HP_center").GetComponent<RectTransform>();
            rt = GetComponent<RectTransform>();
            Text textnum = transform.Find("coins_num_sub").GetComponent<Text>();
            textnum.fontSize = m_iFont;
            textnum.text = "+" + fValue.ToString();
            rt.position = (Vector2)Camera.main.WorldToScreenPoint(vFrom) + offset;
            istep = 20;
        }
        if (istep == 20)
        {
            fCount += Time.deltaTime;
            if (fCount > 0.3f)
            {
                fCount = 0;
                istep = 2;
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
    }
}
