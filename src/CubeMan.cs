/*
 * A follower of the crowd (the CubeMan_i clones under CubeManGroup). tempListGreen holds the cells of
 * the path (TouchManager.mListGreen) it has walked so far: it walks the next one at Main.fCubeManSpeed,
 * and with none left it stands on its last cell (the start cell when it has none). Cells cut off the
 * path are forgotten; when the path was cut behind it, TouchManager sets vMoveToCenter and it goes back
 * there first. bwait: the crowd holds still while a chest or a bomb is dealt with
 * (TouchManager.bBooming) until Main has flipped the path and clears it (a new crowd starts free).
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeMan : MonoBehaviour {
    public static bool bwait = false;
    public List<int> tempListGreen = new List<int>();
    public Vector3 vMoveToCenter;
    Vector3 vOffset;

    void Start () {
        bwait = false;
        vOffset = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
    }

    void Update () {
        if (MainData.bGamePause || MainData.sState != "gridinit" || transform.parent != Main.CubeManGroup.transform) {
            return;
        }
        if (TouchManager.bBooming) {
            bwait = true;
        }
        if (bwait) {
            return;
        }
        List<int> path = TouchManager.mListGreen;
        int n = 0;
        while (n < tempListGreen.Count && n < path.Count && tempListGreen[n] == path[n]) {
            n++;
        }
        tempListGreen.RemoveRange(n, tempListGreen.Count - n);
        Vector3 vTarget = vMoveToCenter;
        if (vMoveToCenter == Vector3.zero) {
            int iCell = n > 0 ? tempListGreen[n - 1] : TouchManager.iINitGrid;
            if (n < path.Count) {
                iCell = path[n];
            }
            if (iCell < 0 || !Main.gbGrid[iCell]) {
                return;
            }
            vTarget = Main.gbGrid[iCell].transform.position;
        }
        vTarget += vOffset;
        vTarget.y = 2;
        transform.position = Vector3.MoveTowards(transform.position, vTarget, Main.fCubeManSpeed * Time.deltaTime);
        if (Vector3.Distance(transform.position, vTarget) < 0.1f) {
            if (vMoveToCenter != Vector3.zero) {
                vMoveToCenter = Vector3.zero;
            } else if (n < path.Count) {
                tempListGreen.Add(path[n]);
            }
        }
    }
}
