/*
 * Builds the shrinking play-area square in stages while MainData is in the gridinit state and not
 * paused. Start fills six side lengths from Main.iWidth × Main.fSub; each time iSetp is 1, Update
 * takes the next one and offsets the square randomly around the FightArea object, using its
 * distances to the bounds from GenerateMesh.vertices 4 to 7. New corners go to the static
 * verticeskuang, the previous ones to verticeskuangOld, and the square is drawn as a closed line.
 * Main.back_ter is sent reCheckBoxArea on the first stage and whenever iStepAdjust reads 2.
 */
using UnityEngine;

public class duquanCenter : MonoBehaviour {

    /// <summary>
    /// Side length per stage; iduCount indexes it.
    /// </summary>
    float[] fduquanSize = new float[10];
    public GameObject gb;
    public static Vector3[] verticeskuang = new Vector3[10];
    public static Vector3[] verticeskuangOld = new Vector3[10];
    private static Vector3[] verticeinit= new Vector3[10];
    /// <summary>
    /// 1 builds the next stage, 2 waits, 3 means all six stages are done; this class only moves it
    /// from 1 to 2 or 3.
    /// </summary>
    public static int iSetp = -1;
    public static float fsizeDuquan = 20f;
    LineRenderer lineRenderer;
    public float fcount=0;
    public static int iduCount = 0;
    /// <summary>
    /// Set to 1 after each stage; when it reads 2, Update resets it to 0 and requests
    /// reCheckBoxArea.
    /// </summary>
    public static int iStepAdjust = 0;

    // Use this for initialization
    void Start ()
    {
        // Example: with fSizeTp 60 the sides are 59.99, 47.1, 40.65, 29.04, 8.4 and the fixed 5.
        float fSizeTp= Main.iWidth*Main.fSub;
        fduquanSize[0] = fSizeTp - 0.01f;
        fduquanSize[1] = fSizeTp - (fSizeTp / 12) * 2.58f;
        fduquanSize[2] = fSizeTp - (fSizeTp / 8) * 2.58f;
        fduquanSize[3] = fSizeTp - (fSizeTp / 5) * 2.58f;
        fduquanSize[4] = fSizeTp - (fSizeTp / 3) * 2.58f;
        fduquanSize[5] = 5;
        gb = GameObject.Find("FightArea");
        iSetp = 1;
        iduCount = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(MainData.bGamePause)
            return;
        if (MainData.sState != "gridinit")
            return;
        if (iStepAdjust == 2)
        {
            iStepAdjust = 0;
            print("调节");
            Main.back_ter.SendMessage("reCheckBoxArea");
        }
        if (iSetp==1)
        {

            // Stages 0 to 5 are used; the seventh pass ends the sequence instead.
            if (iduCount > 5)
            {
                iSetp = 3;
                iduCount = 0;
                return;
            }
            iSetp =2;
            fsizeDuquan = fduquanSize[iduCount];
            verticeinit[0] = GenerateMesh.vertices[4];
            verticeinit[1] = GenerateMesh.vertices[5];
            verticeinit[2] = GenerateMesh.vertices[6];
            verticeinit[3] = GenerateMesh.vertices[7];

            //左右
            float fLeftLen = gb.transform.position.x - verticeinit[0].x;
            float fRightLen = verticeinit[3].x - gb.transform.position.x;
            //前后
            float fBottomLen = gb.transform.position.z - verticeinit[3].z;
            float fTopLen = verticeinit[2].z - gb.transform.position.z;

            //左右总长度
            float fTotalLenLR = fLeftLen + fRightLen;
            float fTotalLenFB = fBottomLen + fTopLen;


            //左右要缩小的长度
            float fSmallLimitLR = fTotalLenLR - fsizeDuquan;
            float fSmallLimitFB = fTotalLenFB - fsizeDuquan;


            float fupx, fdownx, fupz,  fdowz;



            float fMaxX = gb.transform.position.x;
            float fMinX = gb.transform.position.x;
            float fMinZ = gb.transform.position.z;
            float fMaxZ = gb.transform.position.z;


            // On each axis the square reaches a random amount into the shorter side and the rest
            // into the longer. The lower bound fMax keeps the longer part within its side: left
            // 30, right 10, size 35 gives slack 5, fMax 5, fupx in 5 to 10 and fdownx in 25 to 30,
            // never past 30. The default 0.2 applies when the short side is no more than the
            // slack.
            float fMax = 0.2f;
            if (fLeftLen > fRightLen)
            {
                if (fRightLen > fSmallLimitLR)
                    fMax = fRightLen - fSmallLimitLR;

                // The upper bound is the smaller of the short side and the square size, e.g. left
                // 30, right 10, size 20 gives fupx between 0.2 and 10 and fdownx between 10 and
                // 19.8.
                if (fRightLen > fsizeDuquan)
                {
                    fupx = Random.Range(fMax, fsizeDuquan);
                    fdownx = fsizeDuquan - fupx;
                }
                else
                {
                    fupx = Random.Range(fMax, fRightLen);
                    fdownx = fsizeDuquan - fupx;
                }
                fMaxX = fMaxX + fupx;
                fMinX = fMinX - fdownx;
            }
            else
            {
                if (fLeftLen > fSmallLimitLR)
                    fMax = fLeftLen - fSmallLimitLR;
                if (fLeftLen > fsizeDuquan)
                {
                    fupx = Random.Range(fMax, fsizeDuquan);
                    fdownx = fsizeDuquan - fupx;
                }
                else
                {
                    fupx = Random.Range(fMax, fLeftLen);
                    fdownx = fsizeDuquan - fupx;
                }
                fMaxX = fMaxX + fdownx;
                fMinX = fMinX - fupx;
            }


            fMax = 0.2f;
            // Same scheme front to back: fupz goes toward the shorter of bottom and top, fdowz
            // toward the longer.
            if (fTopLen > fBottomLen)
            {
                if (fBottomLen > fSmallLimitFB)
                    fMax = fBottomLen - fSmallLimitFB;

                if (fBottomLen > fsizeDuquan)
                {
                    fupz = Random.Range(fMax, fsizeDuquan);
                    fdowz = fsizeDuquan - fupz;
                }
                else
                {
                    fupz = Random.Range(fMax, fBottomLen);
                    fdowz = fsizeDuquan - fupz;
                }

                fMinZ = fMinZ - fupz;
                fMaxZ = fMaxZ + fdowz;                
            }
            else
            {
                if (fTopLen > fSmallLimitFB)
                    fMax = fTopLen - fSmallLimitFB;
                if (fTopLen > fsizeDuquan)
                {
                    fupz = Random.Range(fMax, fsizeDuquan);
                    fdowz = fsizeDuquan - fupz;
                }
                else
                {
                    fupz = Random.Range(fMax, fTopLen);
                    fdowz = fsizeDuquan - fupz;
                }
                fMinZ = fMinZ - fdowz;
                fMaxZ = fMaxZ + fupz;
            }

            // Saved before the corners are overwritten, so the previous square stays readable.
            verticeskuangOld[0] = duquanCenter.verticeskuang[0];
            verticeskuangOld[1] = duquanCenter.verticeskuang[1];
            verticeskuangOld[2] = duquanCenter.verticeskuang[2];
            verticeskuangOld[3] = duquanCenter.verticeskuang[3];

            // Corners run maxX/maxZ, maxX/minZ, minX/minZ, minX/maxZ, going round the square at
            // height 3.
            duquanCenter.verticeskuang[0] = new Vector3(fMaxX, 3f, fMaxZ);
            duquanCenter.verticeskuang[1] = new Vector3(fMaxX, 3f, fMinZ);
            duquanCenter.verticeskuang[2] = new Vector3(fMinX, 3f, fMinZ);
            duquanCenter.verticeskuang[3] = new Vector3(fMinX, 3f, fMaxZ);

            // The first stage has no previous square, so old equals new, and the area check is
            // requested at once.
            if (iduCount ==0)
            {
                verticeskuangOld[0] = duquanCenter.verticeskuang[0];
                verticeskuangOld[1] = duquanCenter.verticeskuang[1];
                verticeskuangOld[2] = duquanCenter.verticeskuang[2];
                verticeskuangOld[3] = duquanCenter.verticeskuang[3];
                Main.back_ter.SendMessage("reCheckBoxArea");
            }
            lineRenderer = this.gameObject.GetComponent<LineRenderer>();
            lineRenderer.startWidth = 0.7f;
            lineRenderer.endWidth = 0.7f;
            // A fifth point repeats the first to close the outline.
            lineRenderer.positionCount = 5;
            lineRenderer.SetPosition(0, duquanCenter.verticeskuang[0]);
            lineRenderer.SetPosition(1, duquanCenter.verticeskuang[1]);
            lineRenderer.SetPosition(2, duquanCenter.verticeskuang[2]);
            lineRenderer.SetPosition(3, duquanCenter.verticeskuang[3]);
            lineRenderer.SetPosition(4, duquanCenter.verticeskuang[0]);
            iduCount++;

            iStepAdjust = 1;
        }
    }
}
