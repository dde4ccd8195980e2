/*
 * The teaching guide on the object "guide". guidesz holds its tips, the children guide_0 .. guide_37
 * (tip N-1 belongs to step N), hidden until a step shows one; fcount set to 1 goes on to the next step;
 * ichangSigId is the lesson's cell for the conversion tool (-1: none yet): 237, the fourth chest's, the one
 * cell ahead whose kind the path does not depend on (it ends there), so the lesson goes on after each conversion.
 * Steps (Main.iGuide); Main.Start sets 27, the last, and shows guide_0; a first start (PlayerPrefs tech 0)
 * takes the guide back to 1:
 * - world map: the barracks (1), a soldier row (3), close (5), the armoury (6), close (8), the city (12),
 *   enter it (13), the grid is built (14); tips only, each shown a while: 2, 4, 7, 9, 10, 11;
 * - grid: 40 lays out the lesson grid (Main, 41); turn a cell (15, then 150); after the turnover of the
 *   second and of the third chest: the tool (160, 29), a tap converts ichangSigId (28, 31) and the hand goes
 *   on from the path's first cell; the tool, free (34 to 39); Main ends the lesson (tips 18 and 30,
 *   PlayerPrefs tech 1);
 * - the first fight: 21 (a tip), the fight button (22), arm (23), arm all (24), close (25), fight (26),
 *   go (27).
 */
using UnityEngine;

public class guideGlb : MonoBehaviour {
    public static GameObject[] guidesz = new GameObject[38];
    public static float fcount = 0;
    public static int ichangSigId = -1;
    bool bTeach;

    void Awake () {
        fcount = 0;
        ichangSigId = -1;
        for (int i = 0; i < guidesz.Length; i++) {
            guidesz[i] = transform.Find("guide_" + i.ToString()).gameObject;
            guidesz[i].SetActive(false);
        }
    }
    void Start () {
        bTeach = PlayerPrefs.GetInt ("tech") == 0;
        if (bTeach) {
            Main.iGuide = 1;
        }
    }
    void Update () {
        if (Main.iGuide == 41) {
            ShowStep(15);
            Main.hand_pt_guide.SetActive(true);
        }
        // the turnover after the second and the third chest has ended: the conversion tool
        if (Main.iRotateStep == 1 && ((Main.iGuide == 150 && Main.isegTech == 2) || (Main.iGuide == 29 && Main.isegTech == 3 && !guidesz[28].activeSelf))) {
            if (Main.iGuide == 150) {
                Main.iGuide = 160;
            }
            ShowTip(Main.iGuide == 160 ? 15 : 28);
            Main.hand_pt_guide.SetActive(false);
            Main.gbtool_zhuanhuan.SetActive(true);
            ichangSigId = 237;
        }
        if (bTeach && PlayerPrefs.GetInt("tech") == 1) {
            bTeach = false;
            ShowStep(21);
        }
        if (fcount > 0) {
            fcount += Time.deltaTime;
            if (fcount > 3) {
                fcount = 0;
                if (guidesz[19].activeSelf) {
                    // the first bomb chase goes on
                    guidesz[19].SetActive(false);
                    PlayerPrefs.SetInt("boom", 1);
                    MainData.bGamePause = false;
                } else if (Main.iGuide == 150) {
                    guidesz[14].SetActive(false);
                } else if (Main.iGuide == 33 || Main.iGuide == 36) {
                    ShowStep(Main.iGuide + 1);
                    fcount = 1;
                } else if (Main.iGuide == 34 || Main.iGuide == 37 || Main.iGuide == 39) {
                    ShowTip(-1);
                    Main.gbtool_zhuanhuan.SetActive(true);
                } else if (Main.iGuide < 27) {
                    ShowStep(Main.iGuide + 1);
                }
            }
        }
    }
    // step iStep with its tip; a step of tips only goes on by itself
    void ShowStep (int iStep) {
        Main.iGuide = iStep;
        ShowTip(iStep - 1);
        if (iStep == 2 || iStep == 4 || iStep == 7 || iStep == 9 || iStep == 10 || iStep == 11 || iStep == 21) {
            fcount = 1;
        }
    }
    // tip iTip alone (-1: none)
    void ShowTip (int iTip) {
        for (int i = 0; i < guidesz.Length; i++) {
            guidesz[i].SetActive(i == iTip);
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
    }
    public void guide_17_bt () { ShowStep(18); }
    // the tool is taken: tap a cell (Main converts ichangSigId)
    public void guide_27_bt () { ShowStep(28); }
    public void guide_28_bt () { Main.iGuide = 31; ShowTip(29); }
    public void guide_32_bt () { ShowTip(29); }
    // the tool is taken: tap the cell to convert
    public void guide_35_bt () { ShowStep(35); }
    public void guide_38_bt () { ShowStep(38); }
    // the first bomb chase: rangerNPC has paused the game
    public void guide_20_bt () {
        guidesz[19].SetActive(true);
        fcount = 1;
    }
}
