/*
 * Runs a one-shot delivery sequence for a group of player soldiers, driven by the static iStep
 * value: 10 spawns and places the vehicle, 1 drives it in, 2 to 4 unload its children one at a
 * time, 5 and 6 drive it away, and 7 is idle. CreatNextSdlist is called from step 10 to spawn the
 * soldiers and register a new group in op_soldier.sGroupState. m_sNowTag and m_CreatCount must be
 * set before iStep becomes 10. The update blocks run in source order, so one step can fall through
 * into a later block in the same frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransportVel : MonoBehaviour
{
    /// <summary>
    /// Current travel speed in units per second. It is reset to 15 at step 10, lowered during step
    /// 1 and raised again during step 6.
    /// </summary>
    private float speed = 15;
    /// <summary>
    /// Children taken from this object in step 2, in child order. They are unloaded one by one by
    /// index.
    /// </summary>
    GameObject[] m_TransVel = new GameObject[110];
    /// <summary>
    /// Target world position for each formation slot, built in step 2 with the same row-major index
    /// as m_TransVel.
    /// </summary>
    Vector3[] m_TransVelVPos = new Vector3[200];
    /// <summary>
    /// State of the sequence, shared statically so other code can start a delivery by setting it to
    /// 10. Values 0 and 7 match no block and leave the object idle.
    /// </summary>
    public static int iStep = 7;
    /// <summary>
    /// Lane index chosen last time, so that two deliveries in a row never use the same lane.
    /// </summary>
    private int m_iOldPos = -1;
    public static bool bCreatNext = false;
    private Vector3 vTo;
    private Vector3 vTempCenter;
    /// <summary>
    /// Number of soldiers to spawn for the next delivery. A value of -1 disables the count limit in
    /// CreatNextSdlist and the override of m_iVelCount in step 2.
    /// </summary>
    public static int m_CreatCount = -1;
    /// <summary>
    /// Unit tag for the next delivery. It picks the prefab, the stats and the flag icon in
    /// CreatNextSdlist.
    /// </summary>
    public static string m_sNowTag = "-1";
    /// <summary>
    /// Index at which unloading ends. It starts as the number of grid slots and becomes
    /// m_CreatCount when that is set.
    /// </summary>
    int m_iVelCount = 0;
    /// <summary>
    /// Index of the m_TransVel entry being unloaded in steps 3 and 4.
    /// </summary>
    int iDownVel = 0;
    /// <summary>
    /// Grid size, overwritten in CreatNextSdlist and reused by step 2 to lay out the unload slots.
    /// </summary>
    int iFormationWidth = 5;
    int iFormationHeight = 8;
    GameObject gbParent;
    void Start()
    {
        // Resets the shared statics at scene start, so values left over from an earlier scene
        // cannot start a delivery.
        iStep = 7;
        bCreatNext = false;
        m_CreatCount = -1;
        m_sNowTag = "-1";
        gbParent= GameObject.Find("TransVel");
    }

    /// <summary>
    /// Assigns the layer to obj and to every descendant by depth-first recursion. A null obj ends
    /// that branch.
    /// </summary>
    void SetLayer(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }

        obj.layer = layer;
        Transform childList = obj.transform;
        for (int i = 0; i < childList.childCount; i++)
        {
            SetLayer(childList.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Spawns CreatCount soldiers of type sNowTag into a near-square grid under gbParent and
    /// registers them as group op_soldier.iAddAllGroup. It then creates the group's hidden centre
    /// object and its flag icon, and advances iAddAllGroup.
    /// </summary>
    private void CreatNextSdlist(string sNowTag, int CreatCount)
    {
        m_CreatCount = CreatCount;
        Color color = new Color(17f / 255f, 231f / 255f, 186f / 255f);
        string[] sstr = new string[10];
        Color[] DefaultColor = new Color[10];
        string[] chuandi = op_soldier.sPlaysdTag.Split('|');
        for (int i = 0; i < chuandi.Length; i++)
        {
            sstr[i] = chuandi[i];
            DefaultColor[i] = color;
        }

        float fx_pos = 0.5f;
        float fz_pos = 0.5f;
        // Side length of the square grid, one more than the integer square root. For example, 10
        // soldiers give 3+1 = 4, a 4x4 grid of which only 10 slots are filled.
        int iWH = (int)Mathf.Sqrt(CreatCount) + 1;
        iFormationWidth = iWH;
        iFormationHeight = iWH;

        // The group slot is written through op_soldier.iAddAllGroup and is only advanced at the
        // end, so every write below goes to the same new group.
        op_soldier.sGroupState[op_soldier.iAddAllGroup].sGroupName = sNowTag;
        op_soldier.sGroupState[op_soldier.iAddAllGroup].isFormation = false;
        int iSdCount = 0;
        // Template flag for this unit type, looked up by name under the canvas. A tag without a
        // matching flag makes Find return null and the call fails here.
        GameObject flagNew = InitFightMap.CanvasFlag.transform.Find("flagNew_" + sNowTag).gameObject;
        Navsoldier Navscript = null;
        bool bOut = false;
        for (int iX = 0; iX < iFormationWidth; iX++)
        {
            for (int iZ = 0; iZ < iFormationHeight; iZ++)
            {
                // Stops both loops once CreatCount soldiers exist. bOut carries the stop out to
                // the outer loop.
                if (CreatCount != -1 && iSdCount >= CreatCount)
                {
                    bOut = true;
                    break;
                }
                GameObject goclone = null;
                // Each known tag picks one prefab. Any other tag leaves goclone null.
                if (sNowTag == "bubing")
                {
                    goclone = Instantiate(InitFightMap.gbCubeSoldier);
                }

                if (sNowTag == "maobing")
                {
                    goclone = Instantiate(InitFightMap.gbSphereSoldier);
                }

                if (sNowTag == "gongjian")
                {
                    goclone = Instantiate(InitFightMap.gbCapsuleSoldier);
                }

                if (sNowTag == "qibing")
                {
                    goclone = Instantiate(InitFightMap.gbCylinderSoldier);
                }

                if (sNowTag == "dunbing")
                {
                    goclone = Instantiate(InitFightMap.gbdunbing);
                }

                // Named with the scene-wide soldier counter, which is incremented below.
                goclone.name = "Soldier" + op_soldier.iSoldierCount;
                // isdCount is used as the next free index in the group arrays and is incremented
                // after placement.
                op_soldier.sGroupState[op_soldier.iAddAllGroup].m_gbList[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = goclone;
                goclone.SetActive(true);
                Navscript = goclone.GetComponent<Navsoldier>();

                op_soldier.sGroupState[op_soldier.iAddAllGroup].m_Navsoldier[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = Navscript;
                Navscript.iGroupIndex = op_soldier.iAddAllGroup;
                Navscript.StrStatus = "TransVel";
                // Stats per unit type. Only maobing, qibing and gongjian get a bonus target, and
                // gongjian has much lower melee and HP than the others.
                if (sNowTag == "bubing")
                {
                    Navscript.fAttackRange = 10;
                    Navscript.fbulletCountMax = 20;
                    Navscript.fbulletSpeed = 20;
                    Navscript.fMoveSpeed = 4;
                    Navscript.fMeleeAttack = 10;
                    Navscript.fHPCountMax = 20;
                }

                if (sNowTag == "maobing")
                {
                    Navscript.fAttackRange = 10;
                    Navscript.fbulletCountMax = 20;
                    Navscript.fbulletSpeed = 20;
                    Navscript.fMoveSpeed = 4;

                    Navscript.fMeleeAttack = 8;
                    Navscript.fsBonusTo = "enm_qibing";
                    Navscript.fAttackBonus = MainData.fAttackBonus;
                    Navscript.fHPCountMax = 20;

                }

                if (sNowTag == "qibing")
                {
                    Navscript.fAttackRange = 10;
                    Navscript.fbulletCountMax = 20;
                    Navscript.fbulletSpeed = 20;
                    Navscript.fMoveSpeed = 10;
                    Navscript.fsBonusTo = "enm_gongjian";
                    Navscript.fAttackBonus = MainData.fAttackBonus;
                    Navscript.fMeleeAttack = 8;
                    Navscript.fHPCountMax = 20;

                }

                if (sNowTag == "dunbing")
                {
                    Navscript.fAttackRange = 10;
                    Navscript.fbulletCountMax = 20;
                    Navscript.fbulletSpeed = 20;
                    Navscript.fMoveSpeed = 3;
                    Navscript.fMeleeAttack = 4;
                    Navscript.fHPCountMax = 20;

                }

                if (sNowTag == "gongjian")
                {
                    Navscript.fAttackRange = 10;
                    Navscript.fbulletCountMax = 20;
                    Navscript.fbulletSpeed = 20;
                    Navscript.fMoveSpeed = 6;
                    Navscript.fsBonusTo = "enm_maobing";
                    Navscript.fAttackBonus = MainData.fAttackBonus;
                    Navscript.fMeleeAttack = 0.5f;
                    Navscript.fHPCountMax = 2;

                }

                SetLayer(goclone, LayerMask.NameToLayer("player"));
                goclone.tag = sNowTag;


                // Hides the renderer of any direct child named "selsd".
                foreach (Transform child in goclone.transform) //显示隐藏的子物体
                {
                    if (child.name == "selsd")
                    {
                        child.gameObject.GetComponent<Renderer>().enabled = false ;
                    }

                }
                // Passing true keeps the world position. The world position is then set explicitly
                // below.
                goclone.transform.SetParent(gbParent.transform, true);
                goclone.GetComponent<Renderer>().material.color = color;

                goclone.transform.localRotation = Quaternion.Euler(0, 90, 0);
                Vector3 gbCenterpos = gbParent.transform.position;
                // Grid spacing is 0.5. Because width/2 is integer division, a 4x4 grid with iZ=0
                // gives x = 0 - 2*0.5 + centre.x + 0.4 = centre.x - 0.6. The row index iZ feeds x
                // and the column index iX feeds z.
                goclone.transform.position = new Vector3(iZ * fx_pos - (iFormationWidth / 2) * fx_pos + gbCenterpos.x + 0.4f, 4.5f, iX * fz_pos - (iFormationHeight / 2) * fz_pos + gbCenterpos.z + 0.5f);

                // Updates every global and per-group soldier counter for each spawned unit.
                op_soldier.iSoldierCount++;
                op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount++;
                op_soldier.sGroupState[op_soldier.iAddAllGroup].iAliveCount++;
                op_soldier.m_iSdCount++;
                iSdCount++;
                op_soldier.iSceneSDCount++;
                
            }
            if (bOut == true)
            {
                break;
            }
        }

        // The group's centre object is another cube soldier instance with its renderer hidden. Its
        // move speed is matched to the unit type below.
        GameObject gbSphereCenter = Instantiate(InitFightMap.gbCubeSoldier);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbCenter = gbSphereCenter;

        gbSphereCenter.transform.SetParent(gbParent.transform, true);
        gbSphereCenter.GetComponent<Renderer>().material.color = color;
        gbSphereCenter.transform.localRotation = Quaternion.Euler(0, 90, 0);
        gbSphereCenter.GetComponent<Renderer>().enabled = false;

        gbSphereCenter.SetActive(true);
        Navsoldier Navscriptct = gbSphereCenter.GetComponent<Navsoldier>();
        if (sNowTag == "bubing")
        {
            Navscriptct.fMoveSpeed = 4;
        }

        if (sNowTag == "maobing")
        {
            Navscriptct.fMoveSpeed = 4;
        }

        if (sNowTag == "qibing")
        {
            Navscriptct.fMoveSpeed = 10;
        }

        if (sNowTag == "dunbing")
        {
            Navscriptct.fMoveSpeed = 3;
        }

        if (sNowTag == "gongjian")
        {
            Navscriptct.fMoveSpeed = 6;
        }

        // Arrow totals scale with the soldiers actually spawned. For example, 10 archers with
        // iArrowMax 5 give 50.
        if (sNowTag == "gongjian")
        {
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax = MainData.iArrowMax;
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMax = iSdCount * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax;
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMaxDef = iSdCount * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax;

        }
        Vector3 gbSphereCenterpos = gbParent.transform.position;
        // Placed at the grid corner for iX=0, iZ=0, with its own y and z offsets.
        gbSphereCenter.transform.position = new Vector3(0 * fx_pos - (iFormationWidth / 2) * fx_pos + gbSphereCenterpos.x + 0.4f, 3.6f, 0 * fz_pos - (iFormationHeight / 2) * fz_pos + gbSphereCenterpos.z+1.1f);

        GameObject go = Instantiate(flagNew);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process = go.transform.Find("mask").transform.Find("blood_center").gameObject;
        // Float division of the spawned count by MainData.iGroupMax gives the flag bar's fill. For
        // example, 10 of 20 gives 0.5.
        float fflag_Icon_Process = (float)iSdCount / MainData.iGroupMax;
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process.GetComponent<UnityEngine.UI.Image>().fillAmount = fflag_Icon_Process;
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon = go;
        go.name = "flag_Icon_" + op_soldier.iAddAllGroup;
        go.transform.SetParent(flagNew.transform.parent); //binding
        go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        // Moves the "cir_attch" child far off along x.
        go.transform.Find("cir_attch").GetComponent<RectTransform>().position= new Vector3(10000, -1.3f, 0);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].bFlagMove = true;

        gbSphereCenter.name = sNowTag + "Center_" + op_soldier.iAddAllGroup;
        // Adds a fully 3D positional audio source at half volume, plus a GroupAudio bound to this
        // group's index.
        AudioSource audioWalk = gbSphereCenter.AddComponent<AudioSource>();
        audioWalk.spatialBlend = 1;
        gbSphereCenter.GetComponent<AudioSource>().volume = 0.5f;
        gbSphereCenter.AddComponent<GroupAudio>();
        gbSphereCenter.GetComponent<GroupAudio>().iGroupIndex = op_soldier.iAddAllGroup;
        foreach (Transform child in gbSphereCenter.transform) //显示隐藏的子物体
        {
            child.gameObject.SetActive(false);
        }
        
        op_soldier.sGroupState[op_soldier.iAddAllGroup].sStrStatus = "Trans";
        // After this increment, the new group is at iAddAllGroup-1, which is how step 5 reaches
        // it.
        op_soldier.iAddAllGroup++;
        // Setting 0 here has no lasting effect when called from step 10, which sets iStep to 1
        // right after.
        iStep = 0; 
    }

    // Update is called once per frame
    void Update()
    {
        // Step 10 chooses one of five lanes, 7 units apart, at z = -22.5 + iPos*7. For example,
        // iPos=2 gives -8.5. The object is placed 30 units back along the play cube's right axis,
        // and vTo is set level with the play cube's x.
        if (iStep == 10)
        {
            speed = 15;
            float fLaneGap = 7f;
            int iPos = Random.Range(0, 5);

            // A repeat of the last lane keeps iStep at 10, so a new lane is rolled on the next
            // frame.
            if (m_iOldPos == iPos)
            {
                iStep = 10;
                return;
            }

            m_iOldPos = iPos;
            float fLaneZ = -50 + 27.5f + iPos * fLaneGap;
            Vector3 vPlayRight = InitFightMap.Cube_PlayPos.transform.right;
            Vector3 vStartPos = InitFightMap.Cube_PlayPos.transform.position - vPlayRight * 30;
            Vector3 vPos = new Vector3(vStartPos.x, 5f, fLaneZ);
            vTo = new Vector3(InitFightMap.Cube_PlayPos.transform.position.x, 5f, fLaneZ);

            gameObject.transform.localPosition = vPos;
            CreatNextSdlist(m_sNowTag, m_CreatCount);
            iStep = 1;
        }

        // Step 1 drives toward vTo. Once local x passes -51, speed drops by 15 per second down to
        // a floor of 1, so the vehicle slows but always arrives.
        if (iStep==1)
        {
            if (gameObject.transform.localPosition .x>-50 - 1)
            {
                speed = speed - Time.deltaTime * 15;
            }

            if (speed < 1)
            {
                speed = 1;
            }
            float t = speed* Time.deltaTime; 
            gameObject.transform.localPosition= Vector3.MoveTowards(gameObject.transform.localPosition, vTo, t);

            // Within 2 units of vTo, unloading starts. Step 2's block comes later in Update, so it
            // runs in this same frame.
            if (Vector3.Distance(gameObject.transform.localPosition, vTo) < 2)
            {
                iStep = 2;
            }

        }
             
        // Step 5 marks the delivered group as waiting, then aims 50 units back along the right
        // axis while keeping the current z.
        if (iStep==5)
        {
            op_soldier.sGroupState[op_soldier.iAddAllGroup-1].sStrStatus = "wait";
            Vector3 vPlayRight = InitFightMap.Cube_PlayPos.transform.right;
           
            vTo = InitFightMap.Cube_PlayPos.transform.position - vPlayRight * 50;
            vTo.z = gameObject.transform.localPosition.z;
            iStep = 6;
        }

        // Speed rises by 10 per second up to 40. On arrival the object is parked at x = 20000 and
        // the sequence goes idle.
        if (iStep == 6)
        {
            speed = speed+Time.deltaTime * 10;
            if (speed > 40)
            {
                speed = 40;
            }
            float t = speed * Time.deltaTime;
            gameObject.transform.localPosition= Vector3.MoveTowards(gameObject.transform.localPosition, vTo, t);
            if (Vector3.Distance(gameObject.transform.localPosition, vTo) < 4)
            {
                gameObject.transform.localPosition = new Vector3(20000, 0f, 0f);
                iStep = 7;
            }
        }

           
        // Step 2 builds the unload slots with spacing 1.2, centred 7 units along the right axis
        // from the vehicle.
        if (iStep==2)//arrange
        {
            float fx_pos = 1.2f;
            float fz_pos = 1.2f;
            Vector3 vCenter;
            Vector3 vCount;
            Vector3 vPlayRight = InitFightMap.Cube_PlayPos.transform.right;
            vCenter = gameObject.transform.position + vPlayRight * 7;
            vCount = gameObject.transform.position + new Vector3(-1, 0, 0) * 1;

            int i = 0;
            m_iVelCount = 0;
            for ( int iX = 0; iX < iFormationWidth; iX++)
            {
                for (int iZ = 0; iZ < iFormationHeight; iZ++)
                {
                    m_TransVelVPos[i] = new Vector3(iZ * fx_pos - (iFormationWidth / 2) * fx_pos + vCenter.x-1.8f, 3.6f, iX * fz_pos - (iFormationHeight / 2) * fz_pos + vCenter.z + 2.3f);
                    // The slot at iZ=0 in the last column is remembered as the spot where the
                    // entry at index m_iVelCount is finally placed.
                    if (iZ == 0 && iX == iFormationWidth-1)
                    {
                        vTempCenter = m_TransVelVPos[i];
                    }
                    i++;
                    m_iVelCount++;
                }
            }

            if (m_CreatCount != -1)
            {
                m_iVelCount = m_CreatCount;
            }
            i = 0;
            List<GameObject> tempSd = new List<GameObject>();
            // Collects the children not named "sd" for unloading. Children named "sd" stay with
            // the vehicle.
            foreach (Transform child in gameObject.transform) //解除sub游戏物体绑定
            {
                if (child.name != "sd")
                {
                    m_TransVel[i] = child.transform.gameObject;
                    i++;
                }
                else
                {
                    tempSd.Add(child.gameObject);
                }
            }

            // After detaching, each child has no parent, so its localPosition equals its world
            // position. That is what lets steps 3 and 4 compare it to world targets. The "sd"
            // children are then re-parented.
            gameObject.transform.DetachChildren();

            for (int ji = 0; ji < tempSd.Count; ji++)
            {
                tempSd[ji].transform.parent = gameObject.transform;
            }
            iDownVel = 0;
            iStep = 3;
        }

        // Step 3 pulls the current child toward a point 3 units along the right axis at 100 units
        // per second. A missing or destroyed entry skips straight to step 4.
        if (iStep==3)//杂乱
        {
            Vector3 vCenter;
            Vector3 vPlayRight = InitFightMap.Cube_PlayPos.transform.right;
            vCenter = gameObject.transform.position + vPlayRight * 3;


            if (m_TransVel[iDownVel])
            {
                Vector3 vTarget = vCenter - m_TransVel[iDownVel].transform.localPosition;
                vTarget.Normalize();

                float t = 100 * Time.deltaTime;
                m_TransVel[iDownVel].transform.localPosition= Vector3.MoveTowards(m_TransVel[iDownVel].transform.localPosition, vCenter, t);
                if (Vector3.Distance(m_TransVel[iDownVel].transform.localPosition, vCenter) < 3)
                {
                    iStep = 4;
                }
            }
            else
            {
                iStep = 4;
            }
           

        }

        // Step 4 moves the current child to its slot at 500 units per second. Once within 3 units,
        // or if the entry is missing, it finishes that entry.
        if (iStep==4)//跟随
        {
            bool bdown = false;
            if (m_TransVel[iDownVel])
            {
                float t = 500 * Time.deltaTime;
                m_TransVel[iDownVel].transform.localPosition= Vector3.MoveTowards(m_TransVel[iDownVel].transform.localPosition, m_TransVelVPos[iDownVel], t);
                if (Vector3.Distance(m_TransVel[iDownVel].transform.localPosition, m_TransVelVPos[iDownVel]) < 3)
                {
                    bdown = true;
                }
            }
            else
            {
                bdown = true;
            }
            if (bdown == true)
            {
                // The entry at index m_iVelCount is handled last. It is snapped to vTempCenter,
                // set to waiting, and moved under the centre-group parent. Then the vehicle leaves
                // and the team buttons are rechecked.
                if (iDownVel == m_iVelCount) 
                {
                    if (m_TransVel[iDownVel])
                    {
                        m_TransVel[iDownVel].transform.position = vTempCenter;
                        m_TransVel[iDownVel].GetComponent<Navsoldier>().StrStatus = "wait";
                        m_TransVel[iDownVel].transform.parent = InitFightMap.gbCubeCenterGroup.transform;
                    }
                    iStep = 5;
                    print("------------------------------- ");
                    UI_soldierButton.TeamSelIcon.SendMessage("checkButtonEbl");
                }
                else
                {
                    // Every earlier entry is turned to face 90 degrees and set to waiting, and the
                    // loop returns to step 3 for the next index.
                    if (m_TransVel[iDownVel])
                    {
                        Navsoldier Navscript = m_TransVel[iDownVel].GetComponent<Navsoldier>();
                        m_TransVel[iDownVel].transform.rotation = Quaternion.Euler(0, 90, 0);
                        Navscript.StrStatus = "wait";
                    }
                    iDownVel++;
                    iStep = 3;
                }
            }
        }



    }
}
