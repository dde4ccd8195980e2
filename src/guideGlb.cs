/*
 * The teaching guide on the object "guide". guidesz holds its tips, the children guide_0 .. guide_37
 * (tip N-1 belongs to step N), hidden until a step shows one; fcount set to 1 goes on to the next step;
 * ichangSigId is the lesson's cell for the conversion tool (-1: none yet).
 * Steps (Main.iGuide) on a first start (PlayerPrefs tech 0; Main.Start shows guide_0 and sets 27, the step
 * after the last, which the guide takes back to 1): the barracks (1), a soldier row (3), close (5), the
 * armoury (6), close (8), the city (12), enter it (13), the grid is built (14); tips only, each shown a
 * while: 2, 4, 7, 9, 10, 11.
 */
using UnityEngine;

public class guideGlb : MonoBehaviour {
    public static GameObject[] guidesz = new GameObject[38];
    public static float fcount = 0;
    public static int ichangSigId = -1;

    void Awake () {
        fcount = 0;
        ichangSigId = -1;
        for (int i = 0; i < guidesz.Length; i++) {
            guidesz[i] = transform.Find("guide_" + i.ToString()).gameObject;
            guidesz[i].SetActive(false);
        }
    }
    void Start () {
        if (PlayerPrefs.GetInt ("tech") == 0) {
            Main.iGuide = 1;
        }
    }
    void Update () {
        if (fcount > 0) {
            fcount += Time.deltaTime;
            if (fcount > 3) {
                fcount = 0;
                if (guidesz[19].activeSelf) {
                    // the first bomb chase goes on
                    guidesz[19].SetActive(false);
                    PlayerPrefs.SetInt("boom", 1);
                    MainData.bGamePause = false;
                } else if (PlayerPrefs.GetInt("tech") == 0) {
                    ShowStep(Main.iGuide + 1);
                }
            }
        }
    }
    // shows step iStep's tip; a step of tips only goes on by itself
    void ShowStep (int iStep) {
        guidesz[Main.iGuide - 1].SetActive(false);
        Main.iGuide = iStep;
        guidesz[iStep - 1].SetActive(true);
        if (iStep == 2 || iStep == 4 || iStep == 7 || iStep == 9 || iStep == 10 || iStep == 11) {
            fcount = 1;
        }
    }
    public void guide_1_bt () { ShowStep(2); }
    public void guide_3_bt () { ShowStep(4); }
    public void guide_5_bt () { ShowStep(6); }
    public void guide_6_bt () { ShowStep(7); }
    public void guide_8_bt () { ShowStep(9); }
    public void guide_12_bt () { ShowStep(13); }
    public void guide_13_bt () { ShowStep(14); }
    public void guide_14_bt () {
        guidesz[13].SetActive(false);
        Main.iGuide = 40;
        Main.hand_pt_guide.SetActive(true);
    }
    // the first bomb chase: rangerNPC has paused the game
    public void guide_20_bt () {
        guidesz[19].SetActive(true);
        fcount = 1;
    }
}
