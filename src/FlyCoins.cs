using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A coin number (a clone of fly_coins_text under the Canvas) flying to the coin counter coin_num.
/// istep 0 starts a gain at the world point vFrom, istep 4 a spend (negative fValue) at the canvas
/// point vFrom; after a 0.3 s pause (20) it flies (2). On arrival fValue goes into MainData.iCoinsNum
/// and the saved numCoins, the counter counts on by it and pulses, and the number destroys itself.
/// </summary>
public class FlyCoins : MonoBehaviour
{
    public Vector3 vFrom;
    public float fValue;
    public int istep = -1;
    Vector2 offset = new Vector2(50, -9);
    GameObject renshu;
    GameObject text_num;
    RectTransform rt;
    RectTransform scrt;
    float fCount = 0;

    void StartFly(string sText)
    {
        renshu = TouchManager.coin_num;
        scrt = renshu.GetComponent<RectTransform>();
        rt = GetComponent<RectTransform>();
        text_num = transform.Find("coins_num_sub").gameObject;
        text_num.GetComponent<Text>().text = sText;
    }

    void ScoreFly()
    {
        Vector2 dir = new Vector2(scrt.position.x - rt.position.x, scrt.position.y - rt.position.y);
        float fDis = dir.magnitude;
        Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
        rt.position = oldpos + dir.normalized * 1500 * Time.deltaTime;
        if (fDis < 40)
        {
            TouchManager.coin_top.SendMessage("StartEffect");
            int ifrom = MainData.iCoinsNumShow;
            MainData.iCoinsNum += (int)fValue;
            MainData.iCoinsNumShow += (int)fValue;
            DOTween.To(delegate (float value)
            {
                renshu.GetComponent<Text>().text = Math.Floor(value) + "";
            }, ifrom, MainData.iCoinsNumShow, 1f);
            jsonGlb.jsonTemp.sGlbData[0].numCoins = MainData.iCoinsNum;
            Main.donotdes.SendMessage("InitSaveJson");
            istep = -1;
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (istep == 0)
        {
            StartFly("+" + fValue.ToString());
            rt.position = (Vector2)Camera.main.WorldToScreenPoint(vFrom) + offset;
            istep = 20;
        }
        if (istep == 4)
        {
            StartFly(fValue.ToString());
            rt.localPosition = new Vector3(vFrom.x, vFrom.y, 0);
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
