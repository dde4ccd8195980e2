/*
 * The teaching guide on the object "guide". guidesz holds its tips, the children guide_0 .. guide_37
 * (tip N-1 belongs to step N), hidden until a step shows one; fcount set to 1 goes on to the next step;
 * ichangSigId is the lesson's cell for the conversion tool (-1: none yet).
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
}
