/*
 * Clicking a plane spins the matching GridMod tile a quarter turn, walks the CubeMan actor from
 * tile to tile while neighbouring tiles have Cube children close together, and starts the do_well
 * panel's scale animation once i_At reaches 5. Update runs three stages each frame: input and the
 * tile spin, gated by m_iKindStop; actor movement, gated by i_MoveTo and i_move_step; and the
 * panel's scale animation, gated by iShowOkStep. CheckRotate links the stages by setting i_MoveTo
 * after a spin or an arrival. The click_tip hint is shown by moving it on screen and hidden by
 * parking it at x -20000.
 */
using EventSystem = UnityEngine.EventSystems.EventSystem;
using UnityEngine;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text ;

public class tech_6 : MonoBehaviour {

    /// <summary>
    /// Uniform scale applied to the spinning tile; it is reset to 1 on each click, then shrunk and
    /// grown back as iScalStep goes 0, 1, 2.
    /// </summary>
    float fScaleCount;
    /// <summary>
    /// Phase of the spin's scale pulse: 0 is shrinking, 1 is growing, and 2 is done for the rest of
    /// the spin.
    /// </summary>
    int iScalStep;
    /// <summary>
    /// Degrees accumulated in the current spin, indexed by the grid number parsed from the clicked
    /// plane's name, so that number must be in 0..99.
    /// </summary>
    private float[] m_fRotateCount = new float[100];
    GameObject gA;
    GameObject grid_group;
    /// <summary>
    /// Index of the tile being spun, -1 until the first valid click; it also selects the GridMod_n
    /// object by name.
    /// </summary>
    int m_iFindselGrid;
    /// <summary>
    /// Seconds since the last off-UI click; clicks are ignored until it exceeds 0.2.
    /// </summary>
    float timeHit;
    public int m_iKindStop = -1;    //      =1丛直转成水平
    float fRotaCount;
    /// <summary>
    /// Per-grid click counts, bounded by the same 0..99 index range as m_fRotateCount.
    /// </summary>
    int[] iCountClick = new int[100];
    float fShowOkStepCt;
    /// <summary>
    /// Popup phase: -1 idle, 0 grow to 1.2, 1 shrink to 0.8, 2 grow past 1.1 and settle at 1, 10
    /// finished.
    /// </summary>
    int iShowOkStep = -1;
    GameObject gbShowOk;
    GameObject gbMainActor;
    /// <summary>
    /// Tile index the actor is heading to, -1 when no move is pending; CheckRotate only ever sets
    /// it to i_At + 1.
    /// </summary>
    int i_MoveTo;
    int i_At;
    /// <summary>
    /// Movement phase: 0 picks the neighbouring tile's position, 1 walks toward it, and 2 means
    /// arrived and idle until CheckRotate resets it to 0.
    /// </summary>
    int i_move_step;
    Vector3 vTempTarget;
    /// <summary>
    /// Popup scale; it is set to 0.3 when a spin ends, so the grow phase starts small.
    /// </summary>
    float fShowOkSc = 1;
	void Start () {

        m_iFindselGrid = -1;

        grid_group = GameObject.Find("grid_group_3");

        fRotaCount = 0;

        gbShowOk = GameObject.Find("do_well");

        iShowOkStep = -1;
        // Keeps the popup hidden off screen until the actor reaches the last tile.
        gbShowOk.GetComponent<RectTransform>().localPosition = new  UnityEngine.Vector2(-20000, 1);

        GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(-22.88f,-29.2f);

        gbMainActor = GameObject.Find("CubeMan");


        GameObject gA = grid_group.transform.Find("GridMod_0").gameObject;
        // Puts the actor on the first tile, matching i_At = 0 below.
        gbMainActor.transform.position = gA.transform.position;

        i_MoveTo = -1;
        i_At = 0;
        i_move_step = 0;
	}
    /// <summary>
    /// Keeps clicks on UI elements from also hitting the scene. On mobile it checks the first
    /// touch's fingerId and returns false when there is no touch; elsewhere it checks the mouse
    /// pointer.
    /// </summary>
    bool IsTouchedUI()
    {
        bool bR= false;
        if (Application.isMobilePlatform)
        {

            if (Input.touchCount > 0)
            {

                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    bR = true;
                }

            }
        }
        else
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                print("touchedUI ");
                bR = true;
            }
        }
        return bR;
    }
	// Update is called once per frame
	void Update () {

        timeHit += Time.deltaTime;
        if (timeHit > 0.2f)
        {
            if (m_iKindStop != 1)
            {
                // Accepts a mouse press or the start of the first touch, but only while no spin is
                // running.
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    if (!IsTouchedUI())
                    {
                        // The debounce restarts before the raycast, so an off-UI click that misses
                        // every plane still blocks input for 0.2 s.
                        timeHit = 0;



                        RaycastHit hit;

                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, LayerMask.GetMask("clonePlaneBack")))
                        {
                            string sName = hit.transform.name;

                            print("sName  " + sName);
                            if (sName.IndexOf("planeback") != -1)
                            {
                                // A name such as planeback_3 splits into planeback and 3,
                                // selecting GridMod_3; a name without a numeric second part makes
                                // int.Parse throw.
                                string[] strs = sName.Split('_');

                                m_iFindselGrid = int.Parse(strs[1]);



                                // Starting a spin resets the counter, scale and scale phase, so
                                // every spin begins from the same state.
                                m_iKindStop = 1;

                                m_fRotateCount[m_iFindselGrid] = 0;
                                fScaleCount = 1;
                                iCountClick[m_iFindselGrid]++;
                                iScalStep = 0;
                                GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(-20000, -292.5f);

                            }

                        }
                    }




                }



            }
        }
        

        if (m_iKindStop == 1)
        {

            fRotaCount += Time.deltaTime;

            if (fRotaCount > 0.01f)
            {

                fRotaCount = 0;

                if (m_iFindselGrid != -1)
                {
                    int iRo = 15;
                    // Each tick turns the tile -15 degrees about z. Counts 15 to 105 apply seven
                    // turns (-105 degrees); the eighth tick reaches 120, which is over 105, so it
                    // turns back +15 and stops, leaving a net -90 degree quarter turn.
                    m_fRotateCount[m_iFindselGrid] += iRo;

                    if (m_fRotateCount[m_iFindselGrid] > 90 + 15)
                    {
                        m_iKindStop = 5;

                        GameObject gb = grid_group.transform.Find("GridMod_" + m_iFindselGrid.ToString()).gameObject;
                        gb.transform.Rotate(new Vector3(0, 0, 15));
                        // Full size is restored whatever point the scale pulse had reached.
                        gb.transform.localScale = new Vector3(1, 1, 1);
                        string sCO = "";
                        for (int i = 0; i < 5; i++)
                        {
                            sCO += iCountClick[i] + ",";
                        }
                        print("gb.transform.localRotation.ToEuler().z " + gb.transform.rotation);


                        // For tile 0 the hint position depends on its Cube's offset. The dot with
                        // (1,0) is just the x of that offset, so a Cube more than 0.8 units off
                        // centre along x sends the hint to x 82.7, otherwise to x -22.88.
                        if (m_iFindselGrid == 0)
                        {
                            GameObject gA = grid_group.transform.Find("GridMod_" + m_iFindselGrid.ToString()).gameObject;
                            foreach (Transform child in gA.transform)
                            {

                                if (child.name == "Cube")
                                {
                                    Vector2 vA = new UnityEngine.Vector2(1, 0);

                                    Vector3 vC = child.position - gA.transform.position;

                                    Vector2 vC2 = new UnityEngine.Vector2(vC.x, vC.z);

                                    float fDot = Vector2.Dot(vA, vC2);

                                    if(Mathf.Abs(fDot)> 0.8)
                                    {
                                        GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(82.7f, -29.2f);
                                    }
                                    else
                                    {
                                        GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(- 22.88f, -29.2f);
                                    }

                                }
                            }
                        }

                        if (m_iFindselGrid == 1)
                        {
                            GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(82.7f, -29.2f);

                        }

                        print("AAAAAAAAAAA");
                        // Both branches below return, which skips movement and popup updates for
                        // this frame.
                        fShowOkSc = 0.3f;
                        i_MoveTo = -1;
                        // While the actor is short of tile 5, this checks whether the spin
                        // connected its tile to the next one; otherwise the popup animation
                        // starts.
                        if(i_At < 5 )
                        {

                            CheckRotate();
                            return;
                        }
                        else
                        {
                            iShowOkStep = 0;
                           

                        }
                                

                        return;
                    }

                    GameObject gbTurn = grid_group.transform.Find("GridMod_" + m_iFindselGrid.ToString()).gameObject;
                    gbTurn.transform.localScale = new Vector3(fScaleCount, fScaleCount, fScaleCount);
                    gbTurn.transform.Rotate(new Vector3(0, 0, -iRo));
                    // The applied scale lags one tick behind the change: it shrinks by 0.2 per
                    // tick until it is no longer above 0.2, then grows by 0.2 per tick, clamped at
                    // 1. Within the seven applied ticks it shrinks to about 0.2 and starts growing
                    // before the finishing tick restores 1.
                    if (iScalStep == 0)
                    {
                        if (fScaleCount > 0.2f)
                        {
                            fScaleCount -= 0.2f;

                        }
                        else
                        {
                            iScalStep = 1;
                        }
                    }
                    if (iScalStep == 1)
                    {

                        fScaleCount += 0.2f;
                        if (fScaleCount > 1)
                        {

                            fScaleCount = 1;
                            iScalStep = 2;
                        }
                    }
                }
            }

        }

        // Walks the actor one tile at a time toward i_MoveTo, targeting the neighbour above or
        // below i_At.
        if(i_MoveTo != -1&& i_MoveTo != i_At)
        {
            if(i_move_step == 0)
            {
              if(i_MoveTo > i_At)
                {
                    GameObject gA = grid_group.transform.Find("GridMod_" +(i_At+1).ToString()).gameObject;
                    vTempTarget = gA.transform.position;
                }
                else
                {
                    GameObject gA = grid_group.transform.Find("GridMod_" + (i_At - 1).ToString()).gameObject;
                    vTempTarget = gA.transform.position ;
                }

                // The target is fixed once per hop.
                i_move_step = 1;
            }
            if (i_move_step == 1)
            {
                // Moves at 4 units per second, regardless of frame rate.
                float step_1 = 4 * Time.deltaTime;
                gbMainActor.transform.localPosition = Vector3.MoveTowards(gbMainActor.transform.localPosition, vTempTarget, step_1);


                Vector3 target_dir = vTempTarget - gbMainActor.transform.localPosition;

                target_dir.Normalize();
                // Zeroing y keeps the facing direction horizontal, so the actor only turns about
                // the vertical axis.
                target_dir.y = 0;

                gbMainActor.transform.forward = target_dir;


                float fdis = Vector3.Distance(gbMainActor.transform.localPosition, vTempTarget);

                // Being within 0.5 units counts as arrival. After a forward hop i_At equals
                // i_MoveTo and i_move_step is 2, so no further hop runs until CheckRotate queues
                // one.
                if (fdis < 0.5f)
                {
                    print("arive "+fdis);
                    i_At++;
                    i_move_step = 2;

                    // Chains straight into the next hop if the new tile already connects; at tile
                    // 5 the popup moves on screen and its animation starts.
                    if (i_At < 5)
                    {

                        CheckRotate();
                     
                    }
                    else
                    {
                        gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(38, -432);


                        iShowOkStep = 0;
                    
                    }

                }
            }
        }

        // Each popup stage changes the scale by 5 × deltaTime per tick, about 0.083 at 60 fps.
        // Starting from 0.3, this grow stage needs about 11 ticks to pass 1.2.
        if (iShowOkStep == 0)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.012f)
            {
                fShowOkStepCt = 0;

                fShowOkSc += Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.2f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(1.2f, 1.2f,1.2f);
                    iShowOkStep = 1;
                    fShowOkStepCt = 0;
                }
            }

        }

        if (iShowOkStep == 1)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;

                fShowOkSc -= Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.8f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(0.8f, 0.8f, 0.8f);
                    iShowOkStep = 2;
                    fShowOkStepCt = 0;
                }
            }

        }

        // This stage overshoots past 1.1, then snaps to exactly 1 and sets phase 10, which no
        // block handles, so the animation ends.
        if (iShowOkStep == 2)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;

                fShowOkSc += Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.1f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new UnityEngine.Vector3(1, 1, 1);
                    iShowOkStep = 10;
                    fShowOkStepCt = 0;
                }
            }

        }
    }

    /// <summary>
    /// Queues a hop from tile i_At to i_At + 1 when any Cube child of the current tile lies within
    /// 1.2 units of any Cube child of the next tile, and hides the hint. If no pair is close,
    /// nothing changes. Callers use it only while i_At &lt; 5, so GridMod_0 to GridMod_5 must
    /// exist, or Find returns null and .gameObject throws.
    /// </summary>
    void CheckRotate()
    {
        int i = i_At;
        GameObject gA = grid_group.transform.Find("GridMod_" + i.ToString()).gameObject;
        foreach (Transform child in gA.transform)
        {

            if(child.name == "Cube")
            {
                print("+ (i + 1)"+ ( i + 1));
                foreach (Transform child1 in grid_group.transform.Find("GridMod_" + (i + 1).ToString()).gameObject.transform)
                {
                    if (child1.name == "Cube")
                    {
                        if (Vector3.Distance(child.position, child1.position) < 1.2f)
                        {
                            GameObject.Find("click_tip").GetComponent<RectTransform>().localPosition = new UnityEngine.Vector2(-20000, -292.5f);
                            print("666666666666666");
                            i_MoveTo = i + 1;
                            i_move_step = 0;
                        }
                    }
                }
            }
        }
    }
}
