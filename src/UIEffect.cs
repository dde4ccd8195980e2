/*
 * The grid's UI effects; it sits on the Canvas of gridmove (TouchManager.Canvas gets ShowHideText).
 * - Chests: TouchManager.ShowBox queues the kind of each chest reached (0 gold, 1 silver, 2 bronze) in
 *   m_iListEffectBoxKind. They are opened one by one: the rewards go into MainData and fly to their
 *   counters as NewPickText clones of fly_bq_text (coins and weapons; silver and gold add a tool, gold a
 *   bag star). The leader waits (m_bPause) while the chest opens; when it has arrived and no chest is
 *   left, the path flips from the chest (Main.m_bRebuildPath), as after a bomb or the hero.
 * - Hero capture: iCatchProStep=0 (HeroSelUI.buhuoclick) shows catchHero_back_black and fills its bar
 *   m_fLenPro up to 1; m_iEffectStep=11 (HeroSelUI.close_hero) ends the capture.
 * - Badges: m_ibqCount / m_ibyCount count the weapons / soldiers gained since their list was last
 *   opened (the ...Temp copies hold them while the slider is open); ShowHideText writes them on
 *   bingqiText / bingyingText and hides a badge at 0.
 * m_AudioSource is the Canvas's sound; bShowArrow tells whether the capture arrow (RotateArrow) shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour {
    public static AudioSource m_AudioSource;
    public static bool m_bPause = false;
    public static bool bShowArrow = false;
    public static float m_fLenPro = 0;
    public static int iCatchProStep = -1;
    public static int m_iEffectStep = -1;
    public static List<int> m_iListEffectBoxKind = new List<int>();
    public static int m_ibqCount = 0;
    public static int m_ibqCountTemp = 0;
    public static int m_ibyCount = 0;
    public static int m_ibyCountTemp = 0;

    int iBoxStep = 0;
    float fBoxCount = 0;
    GameObject catchHero;

    void Awake () {
        m_AudioSource = GetComponent<AudioSource>();
        m_bPause = false;
        iCatchProStep = -1;
        m_iEffectStep = -1;
        m_iListEffectBoxKind.Clear();
    }

    void Update () {
        if (MainData.bGamePause) {
            return;
        }
        // chests
        if (iBoxStep == 0 && m_iListEffectBoxKind.Count > 0) {
            OpenBox(m_iListEffectBoxKind[0]);
            m_iListEffectBoxKind.RemoveAt(0);
            m_bPause = true;
            fBoxCount = 0;
            iBoxStep = 1;
        }
        if (iBoxStep == 1) {
            fBoxCount += Time.deltaTime;
            if (fBoxCount > 1.5f) {
                m_bPause = false;
                iBoxStep = 2;
            }
        }
        if (iBoxStep == 2 && !TouchManager.m_bMoveMainActor) {
            if (m_iListEffectBoxKind.Count == 0) {
                Main.iRotateStep = 2;
                Main.m_bRebuildPath = true;
            }
            iBoxStep = 0;
        }
        // hero capture
        if (iCatchProStep == 0) {
            catchHero = GameObject.Find("catchHero_back_black");
            catchHero.GetComponent<RectTransform>().localPosition = new Vector3(-10, 26, 0);
            m_fLenPro = 0;
            iCatchProStep = 1;
        }
        if (iCatchProStep == 1) {
            m_fLenPro += Time.deltaTime * 0.5f;
            if (m_fLenPro >= 1) {
                m_fLenPro = 1;
                iCatchProStep = 2;
            }
            catchHero.transform.Find("pro_center").GetComponent<Image>().fillAmount = m_fLenPro;
        }
        if (m_iEffectStep == 11) {
            m_iEffectStep = -1;
            iCatchProStep = -1;
            m_fLenPro = 0;
        }
    }

    void OpenBox(int iBoxKind) {
        m_AudioSource.clip = (AudioClip)Resources.Load("audio/pick_box_0", typeof(AudioClip));
        m_AudioSource.Play();
        int iCoins = Random.Range(50, 100) * (3 - iBoxKind);
        MainData.iCoinsNum += iCoins;
        jsonGlb.jsonTemp.sGlbData[0].numCoins = MainData.iCoinsNum;
        FlyReward(6, iCoins, 0);
        int iBq = Random.Range(0, 5);
        int iBqNum = Random.Range(MainData.ibqRndFrom, MainData.ibqRndTo);
        MainData.m_sbqKind[iBq].iCount += iBqNum;
        FlyReward(0, iBqNum, 1);
        if (iBoxKind < 2) {
            int t = MainData.m_iToolIDList[Random.Range(0, MainData.m_iToolIDList.Count)];
            FlyReward(MainData.m_sToolDate[t].iKind, Random.Range(1, 4), 2);
        }
        if (iBoxKind == 0) {
            FlyReward(5, 1, 3);
        }
        Main.donotdes.SendMessage("SaveDatabq_sd");
    }

    void FlyReward(int iKind, int iValue, int iIndex) {
        GameObject gb = Instantiate(TouchManager.fly_bq_text);
        gb.transform.SetParent(TouchManager.Canvas.transform);
        NewPickText npt = gb.GetComponent<NewPickText>();
        npt.vFrom = TouchManager.MainActor.transform.position;
        npt.offset = new Vector2(0, 100 * iIndex);
        npt.iKind = iKind;
        npt.fValue = iValue;
        npt.istep = 0;
    }

    void ShowHideText() {
        ShowHide(TouchManager.bingqiText, TouchManager.txtBackbingqi, m_ibqCount);
        ShowHide(TouchManager.bingyingText, TouchManager.txtBackbingying, m_ibyCount);
    }

    void ShowHide(GameObject gbText, GameObject gbBack, int iCount) {
        gbText.GetComponent<Text>().text = iCount.ToString();
        gbText.SetActive(iCount > 0);
        gbBack.SetActive(iCount > 0);
    }
}
