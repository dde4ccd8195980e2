/*
 * Builds a minimap mesh shaped as a rectangular band between a fixed outer rectangle and an inner
 * safe rectangle, then drives the inner rectangle through a step machine in Update. The machine
 * computes edge speeds toward duquanCenter.verticeskuang, moves the inner corners each frame until
 * they arrive, then waits a per-stage time while showing a countdown and timed banners. Every half
 * second CheckInPoison tests the player against the inner corners; outside them it builds up
 * damage that spawns a floating number, a line and a screen pointer toward the fight area. Start
 * must run first, since it finds the UI objects, fills the wait times and seeds both rectangles.
 * After five waits Update pauses the game and shows the enter-fight prompt.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Image = UnityEngine.UI.Image;

public class GenerateMesh : MonoBehaviour
{
    private LineRenderer lineRenderer;
    public Material mat;

    private static Color color = new Color(255, 0, 0, 255);
    /// <summary>
    /// Corners 0–3 are the outer rectangle and 4–7 the inner safe rectangle, each ordered
    /// left-bottom, left-top, right-top, right-bottom in x/z. Entries 8 and 9 are passed to the
    /// mesh but no triangle uses them. Being static, one array is shared by every instance and by
    /// any other reader of GenerateMesh.vertices.
    /// </summary>
    public static Vector3[] vertices = new Vector3[10];

    public static GameObject duTip = null;
    private Vector3[] verticesMove = new Vector3[4];

    private Color[] colors = new Color[]
    {
        color,
        color,
        color,
        color
    };

    private Vector2[] uvs = new[]
    {
        new Vector2(0f, 0f),
        new Vector2(0f, 1f),
        new Vector2(1f, 1f),
        new Vector2(1f, 0f),
    };

    /// <summary>
    /// Eight triangles join each outer edge to the matching inner edge, so the mesh fills only the
    /// band between the two rectangles and leaves the safe area empty.
    /// </summary>
    private int[] tris = new[]
    {
        0, 1, 4,
        1, 5, 4,
        1, 2, 5,
        2, 6, 5,
        2, 3, 6,
        3, 7, 6,
        0, 7, 3,
        0, 4, 7,
    };

    /// <summary>
    /// Shrink step: 0 and 1 pass straight through in one frame to compute speeds, 2 moves the inner
    /// corners, 5 waits and counts down, and 6 has no branch, so the corners stay where they are.
    /// </summary>
    private int iStep = 0;
    /// <summary>
    /// Divisor for the edge speeds: with du_speed at 1 every edge covers its distance in about 13
    /// seconds, so all four edges arrive together.
    /// </summary>
    private float fSpeedFactor = 13f;
    private float fSpeedXLeft = 10;
    private float fSpeedXRight = 10;
    private float fSpeedXTop = 10;
    private float fSpeedXBottom = 10;

    private Vector3 vPosFightArea;

    private float fCount = 0;
    /// <summary>
    /// Timer that runs CheckInPoison about every half second.
    /// </summary>
    private float fCountCheck = 0;

    private float fSuoduTime = 0;

    /// <summary>
    /// Wait in seconds before each shrink, filled in Start and indexed by iSuoduTimeCount.
    /// </summary>
    private int[] szSuoduTimeMax = new int[5];

    /// <summary>
    /// Number of finished waits; reaching 5 ends the shrinking and brings up the fight prompt.
    /// </summary>
    private int iSuoduTimeCount = 0;

    /// <summary>
    /// Damage accumulator; a damage tick fires each time it passes 1.
    /// </summary>
    private float fduqunaKillCount = 0;

    private MeshFilter mf;
    private MeshRenderer mr;
    private GameObject gbMainActor;

    private GameObject sp_text;

    GameObject duquan_Time_text;
    GameObject duquan_time;

    /// <summary>
    /// Timer that refreshes the countdown text and banners about ten times a second.
    /// </summary>
    private float fCountRe;
    public AudioSource m_AudioSource;
    /// <summary>
    /// Latch that keeps a banner from restarting while the whole-second remainder stays at 60, 30
    /// or 1.
    /// </summary>
    private bool bShow_0;

    //毒仙圈引发的一次伤害
    void CheckInPoison()
    {
        // The test works in the x/z plane: the player's x and z become the point's x and y,
        // matched against inner corners 4–7.
        Vector2 v2 = new Vector2();
        v2.x = gbMainActor.transform.position.x;
        v2.y = gbMainActor.transform.position.z;
        Vector2 vf1 = new Vector2(vertices[4].x, vertices[4].z);
        Vector2 vf2 = new Vector2(vertices[5].x, vertices[5].z);
        Vector2 vf3 = new Vector2(vertices[6].x, vertices[6].z);
        Vector2 vf4 = new Vector2(vertices[7].x, vertices[7].z);
        bool bIn = IsPointInMatrix(vf1, vf2, vf3, vf4, v2);
        if (!bIn)
        {
            // The increase is this frame's deltaTime times 3 times the square of iDuLevel. At 60
            // fps and level 1 it adds about 0.05 per check, so a tick takes about 20 checks (10
            // seconds); level 2 adds about 0.2 and ticks after 6 checks. The accumulator is not
            // cleared on re-entering the area.
            fduqunaKillCount += Time.deltaTime * 3 * iDuLevel * iDuLevel;
        }
        else
        {
            // Inside the area the pointer line and the screen tip are hidden, the tip by moving it
            // far off the canvas.
            lineRenderer.positionCount = 0;
            duTip.transform.localPosition = new Vector2(-10000, 0);
            duTip.GetComponent<inDuTip>().istep = 3;
        }

        if (fduqunaKillCount > 1)
        {
            fduqunaKillCount = 0;

            // Each tick spawns a floating -1 at the player on the shared canvas.
            GameObject g_text = Instantiate(sp_text);
            g_text.transform.SetParent(TouchManager.Canvas.transform);
            FlyText ft = g_text.GetComponent<FlyText>();
            ft.vFrom = gbMainActor.transform.position;
            ft.fValue = -1;
            ft.istep = 0;

            Vector3 v3orig;
            v3orig = gbMainActor.transform.position;
            v3orig.y = 6;
            // Both ends are flattened to height 6 so the direction is horizontal. If the player
            // stands exactly at the fight area, the normalized vector is zero and both points
            // collapse onto the player.
            vPosFightArea.y = 6;
            Vector3 v3dir = vPosFightArea - v3orig;
            v3dir.Normalize();
            // The pointer runs from 2.8 to 7 units along the direction from the player toward the
            // fight area.
            Vector3 vPointerFrom = v3orig + (v3dir * 2.8f);
            Vector3 vPointerTo = v3orig + (v3dir * 7f);

            if(MainData.ijsonID ==0 || MainData.ijsonID == 1)
            {
                Vector2 v2_canvas = (TouchManager.Canvas.GetComponent<RectTransform>()).sizeDelta;
                Vector2 v2_screen = Camera.main.WorldToScreenPoint(vPointerTo);
                Vector2 v2_offset;
                // Converts the far end from screen pixels to canvas units: the offset from screen
                // centre is scaled by canvas size over screen size, then nudged by -60, +60. For
                // example, a 1920x1080 screen and canvas with the point at (1200, 700) gives (180,
                // 220).
                v2_offset.x = v2_screen.x - (Screen.width / 2);
                v2_offset.y = v2_screen.y - (Screen.height / 2);
                Vector2 v2_pos;
                v2_pos.x = v2_offset.x / Screen.width * v2_canvas.x - 60;
                v2_pos.y = v2_offset.y / Screen.height * v2_canvas.y + 60;
                duTip.transform.localPosition = v2_pos;
                duTip.GetComponent<inDuTip>().istep = 0;
            }


            // The line appears only on a damage tick and stays until the player is back inside.
            lineRenderer.startWidth = 1;
            lineRenderer.endWidth = 1;
            lineRenderer.positionCount = 2;
            lineRenderer.SetPosition(0, vPointerFrom);
            lineRenderer.SetPosition(1, vPointerTo);
        }

    }
    void Awake()
    {
        // This AudioSource plays every banner sound and the final prompt sound.
        m_AudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Two-dimensional cross product of p1→p2 and p1→p. Its sign tells which side of that edge p
    /// lies on, and zero means p is on the line.
    /// </summary>
    private float GetCross(Vector2 p1, Vector2 p2, Vector2 p)
    {
        return (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);
    }

    /// <summary>
    /// A point is inside the convex quadrilateral when it lies on matching sides of each pair of
    /// opposite edges, so either winding works and points on an edge count as inside. With the
    /// square (0,0),(0,1),(1,1),(1,0), p=(0.5,0.5) gives -0.5 times -0.5 ≥ 0, inside; p=(2,0.5)
    /// gives -2 times 1 &lt; 0, outside.
    /// </summary>
    private bool IsPointInMatrix(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 p)
    {
        return GetCross(p1, p2, p) * GetCross(p3, p4, p) >= 0 && GetCross(p2, p3, p) * GetCross(p4, p1, p) >= 0;
    }

 

    /// <summary>
    /// Formats seconds as mm:ss with minutes taken modulo an hour, so hours are dropped from the
    /// text. For example, 75.4 gives minute 1, second 15, "01:15".
    /// </summary>
    private string GetTime(float time)
    {
        float hour = Mathf.FloorToInt(time / 3600);
        float minute = Mathf.FloorToInt(time / 60 - hour * 60);
        float second = Mathf.FloorToInt(time - minute * 60 - hour * 3600);
        return minute.ToString("00") + ":" + second.ToString("00");
    }


    public static GameObject Map_sa_tip = null;
    public static GameObject left_time = null;
    public static bool bShow = false;

    // Update is called once per frame
    void Update()
    {
        // Both guards stop all timing, shrinking and damage; nothing runs until the state string
        // is "gridinit".
        if (MainData.bGamePause)
        {
            return;
        }

        if (MainData.sState != "gridinit")
            return;

        // After the fifth wait the game is paused, which makes the first guard return on later
        // frames, so this prompt setup runs once per pause.
        if (iSuoduTimeCount == 5)
        {
            MainData.bGamePause = true;
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/tip_4", typeof(AudioClip));
            m_AudioSource.Play();
            MainData.iAutofight = 1;
            (city_button_click.Ask_enter_fight.transform.Find("Texttip")).gameObject.SetActive(true);
            (city_button_click.Ask_enter_fight.GetComponent<RectTransform>()).localPosition = new Vector3(-2061f, -1089f, 0f);
            city_button_click.num_wzp_ask_wz.GetComponent<Text>().text = sliderValue.num_p_wz.GetComponent<Text>().text;
            TouchManager.num_enm_ask.GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();
            return;
        }

        //判断是否在毒仙圈
        fCountCheck += Time.deltaTime;
        if (fCountCheck > 0.5f)
        {
            fCountCheck = 0;
            CheckInPoison();
        }


        // Wait stage: fSuoduTime counts up against the current stage's wait.
        if (iStep == 5)
        {
            fSuoduTime += Time.deltaTime;

            if (fSuoduTime > szSuoduTimeMax[iSuoduTimeCount])
            {
                // Each finished wait raises iDuLevel, whose square sets the damage rate. It also
                // returns to step 0, so the next shrink's speeds are computed and its first move
                // made in this same frame.
                iDuLevel += 1;

                iStep = 0;
                fSuoduTime = 0;

                iSuoduTimeCount += 1;

                var oldPos = duquan_time.GetComponent<RectTransform>().anchoredPosition;
                // Hides the countdown panel by moving it far left while keeping its height.
                duquan_time.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, oldPos.y);
            }
            else
            {
                fCountRe += Time.deltaTime*10;
                if (fCountRe > 1)
                {
                    fCountRe = 0f;

                    // Whole seconds left, truncated. With a 5-second wait and 3.95 elapsed, 1.05
                    // becomes 1 and shows the start banner, and the text below reads "00:01".
                    var intVal = (int) (szSuoduTimeMax[iSuoduTimeCount] - fSuoduTime);
                    // Banners fire on exact whole-second values. bShow_0 stops repeats while the
                    // value holds across the ten checks per second, and any other value clears it.
                    if (intVal == 60)
                    {
                        if (!bShow_0)
                        {
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.white;
                            Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(7f, 635f);
                            Map_sa_tip.SendMessage("StartEffectHide");
                            left_time.GetComponent<Text>().text = "60";
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().text = "距离地图收缩还有         秒钟";
                            m_AudioSource.clip = (AudioClip) Resources.Load("audio/tip_0", typeof(AudioClip));
                            m_AudioSource.Play();
                            bShow_0 = true;
                        }
                    }
                    else if (intVal == 30)
                    {
                        if (!bShow_0)
                        {
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.white;
                            left_time.GetComponent<Text>().text = "30";
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().text = "距离地图收缩还有         秒钟";
                            Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(7f, 635f);
                            Map_sa_tip.SendMessage("StartEffectHide");
                            m_AudioSource.clip = (AudioClip) Resources.Load("audio/tip_0", typeof(AudioClip));
                            m_AudioSource.Play();
                            bShow_0 = true;
                        }
                    }
                    else if (intVal == 1)
                    {
                        if (!bShow_0)
                        {
                            left_time.GetComponent<Text>().text = "";
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.yellow;
                            Map_sa_tip.transform.Find("infor").GetComponent<Text>().text = "        地图开始收缩";
                            Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(7f, 635f);
                            Map_sa_tip.SendMessage("StartEffectHide");
                            m_AudioSource.clip = (AudioClip) Resources.Load("audio/tip_0", typeof(AudioClip));
                            m_AudioSource.Play();
                            bShow_0 = true;
                        }
                    }
                    else
                    {
                        bShow_0 = false;
                    }

                    duquan_Time_text.GetComponent<Text>().text = GetTime(szSuoduTimeMax[iSuoduTimeCount] - fSuoduTime);
                }
            }
        }

        // Steps 0 and 1 fall through to step 2 within one frame.
        if (iStep == 0)
        {
            iStep = 1;
        }
        if (iStep == 1)
        {
            iStep = 2;
            // Speeds are distance over 13 seconds scaled by du_speed; verticeskuang[2] supplies
            // the target's minimum x and z, and verticeskuang[0] its maximum. For example, an
            // inner left edge at -100 and a target left at -40 give 60/13 ≈ 4.6 units per second
            // at du_speed 1.
            fSpeedXLeft = (duquanCenter.verticeskuang[2].x - vertices[4].x) / fSpeedFactor * MainData.du_speed;
            fSpeedXRight = (vertices[6].x - duquanCenter.verticeskuang[0].x) / fSpeedFactor * MainData.du_speed;
            fSpeedXBottom = (duquanCenter.verticeskuang[2].z - vertices[4].z) / fSpeedFactor * MainData.du_speed;
            fSpeedXTop = (vertices[6].z - duquanCenter.verticeskuang[0].z) / fSpeedFactor * MainData.du_speed;
        }

        if (iStep == 2)
        {
            fCount = 0;

            // Left and bottom edges move up in x and z, right and top edges move down, and each
            // corner takes the two speeds of its edges.
            vertices[4].x += fSpeedXLeft * Time.deltaTime;
            vertices[4].z += fSpeedXBottom * Time.deltaTime;

            vertices[5].x += fSpeedXLeft * Time.deltaTime;
            vertices[5].z -= fSpeedXTop * Time.deltaTime;

            vertices[6].x -= fSpeedXRight * Time.deltaTime;
            vertices[6].z -= fSpeedXTop * Time.deltaTime;

            vertices[7].x -= fSpeedXRight * Time.deltaTime;
            vertices[7].z += fSpeedXBottom * Time.deltaTime;

            // Arrival is judged by the right edge alone, within 0.2 units or past its target (a
            // long frame or a fast shrink steps over the window); the shared duration brings the
            // other edges to their targets at the same time.
            if (Math.Abs(vertices[6].x - duquanCenter.verticeskuang[0].x) < 0.2f || (vertices[6].x - duquanCenter.verticeskuang[0].x) * fSpeedXRight < 0)
            {
                if (iSuoduTimeCount > 4)
                {
                    iStep = 6;//缩到最小
                }
                else
                {
                    duquan_time.GetComponent<RectTransform>().anchoredPosition = new Vector2(7f, 828f);
                    iStep = 5;
                    duquanCenter.iSetp = 1;
                }

            }

            // Outer corners are recomputed from Main.iWidth and iHeight on every shrinking frame.
            // For example, iWidth 100 gives x from -130.2 to 127.8, the -1.2 shifting both ends
            // the same way.
            var fLeft = -(Main.iWidth / 2f) * Main.fSub - 1.2f;
            var fRight = (Main.iWidth / 2f) * Main.fSub - 1.2f;
            var fTop = (Main.iHeight / 2f) * Main.fSub - 1.2f;
            var fBottom = -(Main.iHeight / 2f) * Main.fSub - 1.2f;

            vertices[0] = new Vector3(fLeft, 0, fBottom);
            vertices[1] = new Vector3(fLeft, 0, fTop);
            vertices[2] = new Vector3(fRight, 0, fTop);
            vertices[3] = new Vector3(fRight, 0, fBottom);

            // The mesh made in Start takes the updated inner corners on every shrinking frame.
            var mesh = mf.mesh;
            mesh.vertices = vertices;
            mesh.triangles = tris;
            mf.mesh = mesh;
            mr.material = mat;
            return;
        }

    }


    /// <summary>
    /// Applies the layer to the object and, recursively, to all its descendants; a null object is
    /// ignored.
    /// </summary>
    void SetLayer(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }
        obj.layer = layer;
        Transform t = obj.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Finds the banner, tip, countdown, player and fight area objects by name, so each must exist
    /// when this runs.
    /// </summary>
    void Start()
    {
        bShow = false;
        sp_text = GameObject.Find("sp_main_icon");

        Map_sa_tip = GameObject.Find("Map_sa_tip");
        left_time = GameObject.Find("left_time");
        // The banner starts far off-screen and is moved on-screen when a countdown value fires.
        Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, -611.95f);

        duTip = GameObject.Find("duTip");

        // Five entries, matching the stage counter that stops at 5.
        szSuoduTimeMax[0] = 15;
        szSuoduTimeMax[1] = 10;
        szSuoduTimeMax[2] = 8;
        szSuoduTimeMax[3] = 6;
        szSuoduTimeMax[4] = 5;


        gbMainActor = GameObject.Find("MainActor");

        duquan_Time_text = GameObject.Find("duquan_Time_text");
        duquan_time = GameObject.Find("duquan_time");


        // The band mesh lives on a new child Quad, which SetLayer puts on the MiniMap layer while
        // this object keeps its own layer.
        var go = new GameObject("Quad");
        go.transform.SetParent(transform, false);
        mf = go.AddComponent<MeshFilter>();
        mr = go.AddComponent<MeshRenderer>();
        SetLayer(go, LayerMask.NameToLayer("MiniMap"));

        var fLeft = -(Main.iWidth / 2f)*Main.fSub - 1.2f;
        var fRight = (Main.iWidth / 2f) * Main.fSub - 1.2f;
        var fTop = (Main.iHeight / 2f) * Main.fSub - 1.2f;
        var fBottom = -(Main.iHeight / 2f) * Main.fSub - 1.2f;

        vertices[0] = new Vector3(fLeft, 0, fBottom);
        vertices[1] = new Vector3(fLeft, 0, fTop);
        vertices[2] = new Vector3(fRight, 0, fTop);
        vertices[3] = new Vector3(fRight, 0, fBottom);

        // The inner rectangle starts equal to the outer one, so the band has zero width until the
        // first shrink moves it.
        vertices[4] = new Vector3(fLeft, 0, fBottom);
        vertices[5] = new Vector3(fLeft, 0, fTop);
        vertices[6] = new Vector3(fRight, 0, fTop);
        vertices[7] = new Vector3(fRight, 0, fBottom);

        verticesMove[0] = vertices[4];
        verticesMove[1] = vertices[5];
        verticesMove[2] = vertices[6];
        verticesMove[3] = vertices[7];

        verticesMove[0].y = 3f;
        verticesMove[1].y = 3f;
        verticesMove[2].y = 3f;
        verticesMove[3].y = 3f;

        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = tris;
        mf.mesh = mesh;
        mr.material = mat;

        lineRenderer = GetComponent<LineRenderer>();

        // The fight area position is read once, and the pointer always aims at this cached point.
        vPosFightArea = GameObject.Find("FightArea").transform.position;


        iSuoduTimeCount = 0;

    }

    /// <summary>
    /// Poison level, starting at 1 and raised after each wait; damage builds up with its square.
    /// </summary>
    private int iDuLevel = 1;
}
