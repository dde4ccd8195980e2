/*
 * Runs one hook shot as a frame-driven state machine in iStepShoot. Armed with 0, it waits for a
 * current grid object, limits its range by any wall ahead and flies along vShootDir. With iBack
 * zero it hands the first npc_boom it touches to that bomb's rangerNPC, or simply vanishes at full
 * range. Otherwise it collects every npc_boom and rand_box it passes and, in state 4, carries them
 * back to the current GridSub_ object before destroying itself.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;

public class Doshoot : MonoBehaviour
{

    /// <summary>
    /// State: -1 idle until set to 0 elsewhere, 0 arm, 1 fly out, 4 return; 5 is written just
    /// before the object is destroyed.
    /// </summary>
    public int iStepShoot=-1;
    public Vector3 vShootDir;
    private float fMoveSpeed=30f;
    private float fShootLen=30f;
    private float fCount = 0;
    /// <summary>
    /// Zero gives a single-hit shot; any other value gives a collecting shot that returns.
    /// </summary>
    public int iBack;
    private float fLenBack=20f;
    public int iCatchKind;

    private string sName="";

    /// <summary>
    /// Targets gathered on the way out; the matching counts give the next free slot and are reset
    /// once the hook gets home.
    /// </summary>
    GameObject[] m_RandBox = new GameObject[10];
    GameObject[] m_Boom = new GameObject[10];
    GameObject[] m_Hero = new GameObject[10];

    int iCountBoom=0;
    int iCountHero=0;
    int iCountBox=0;

    // Use this for initialization
    void Start()
    {
        sName = "shootcubeFire";
    }

    // Update is called once per frame
    void Update()
    {
        if (iStepShoot == 0)
        {
            if (!TouchManager.m_NowAtGridobj)
                return;
            fShootLen = 30;
            fLenBack = 20;
            Main.m_bUpdateToolNum = true;
            iStepShoot = 1;
            this.gameObject.GetComponent<Renderer>().enabled = true;

            RaycastHit hit;
            // Only a collider named wall within 30 units shortens both limits, e.g. a wall 12
            // units away stops the shot after 12.
            if(Physics.Raycast(this.transform.position,vShootDir,out hit,fShootLen))
            {
                if (hit.collider.gameObject.name == "wall")
                {
                    fShootLen = hit.distance;
                    fLenBack = hit.distance;
                }
            }
        }
        if (iStepShoot == 1)
        {
            if (iBack == 0)
            {
                // Outward speed is 3 × 30 = 90 units per second, about 1.5 units per frame at 60
                // frames per second.
                this.transform.position += vShootDir * Time.deltaTime * fMoveSpeed * 3;
                GameObject[] gbss = GameObject.FindGameObjectsWithTag("npc_boom");
                for (int ii = 0; ii < gbss.Length;ii++)
                {
                    // Hits are centre distances under 2.3; the first bomb in search order takes
                    // the shot and the hook destroys itself straight away.
                    if(Vector3.Distance(this.transform.position,gbss[ii].transform.position)<2.3f)
                    {
                        iStepShoot = 2;
                        rangerNPC bomb = gbss[ii].GetComponent<rangerNPC>();
                        bomb.iGblMeet = 1;
                        bomb.iCatchKind = iCatchKind;
                        fCount = 0;
                        iStepShoot = 4;
                        DestroyImmediate(this.transform.gameObject);
                        return;
                    }
                }
                // fCount sums the scalar distance flown; missing everything within fShootLen ends
                // the shot without returning.
                fCount += Time.deltaTime * fMoveSpeed * 3;
                if (fCount > fShootLen)
                {
                    fCount = 0;
                    iStepShoot = 5;
                    DestroyImmediate(this.transform.gameObject);
                }
            }
            else
            {
                // The range check comes before the move, so the hook still takes this frame's step
                // and starts returning next frame.
                fCount += Time.deltaTime * fMoveSpeed * 3;
                if (fCount > fLenBack)
                {
                    fCount = 0;
                    iStepShoot = 4;
                }
                this.transform.position += vShootDir * Time.deltaTime * fMoveSpeed * 3;
                GameObject[] gbss = GameObject.FindGameObjectsWithTag("npc_boom");
                for (int ii = 0; ii < gbss.Length ; ii++)
                {
                    // Every bomb in range is marked and stored, and any hit also switches the hook
                    // to returning.
                    if (Vector3.Distance(this.transform.position, gbss[ii].transform.position) < 2.3f)
                    {
                        rangerNPC bomb = gbss[ii].GetComponent<rangerNPC>();
                        bomb.iGblMeet = 1;
                        bomb.iCatchKind = iCatchKind;
                        bomb.igouziStep = 1;
                        fCount = 0;
                        iStepShoot = 4;
                        m_Boom[iCountBoom] = gbss[ii];
                        iCountBoom++;
                    }
                }
                // Boxes are checked even on a frame with a bomb hit; iMoveStep 1 and gbgouzi
                // attach each box to this hook.
                gbss = GameObject.FindGameObjectsWithTag("rand_box");
                for (int ii = 0; ii < gbss.Length; ii++)
                {
                    if (Vector3.Distance(this.transform.position, gbss[ii].transform.position) < 2.3f)
                    {
                        m_RandBox[iCountBox] = gbss[ii];
                        gbss[ii].GetComponent<randBox>().iMoveStep = 1;
                        gbss[ii].GetComponent<randBox>().gbgouzi = this.gameObject;
                        iCountBox++;
                    }
                }
            }

        }
        if (iStepShoot == 4)
        {
            this.transform.position -= vShootDir * Time.deltaTime * fMoveSpeed * 1;

            // Home is looked up by name from TouchManager.iNowAtGrid every frame; within 2.5 units
            // the hook snaps onto it.
            if (Vector3.Distance(this.transform.position, GameObject.Find("GridSub_" + TouchManager.iNowAtGrid).transform.position) < 2.5f)
            {
                this.transform.position = GameObject.Find("GridSub_" + TouchManager.iNowAtGrid).transform.position;
                fCount = 0;
                iStepShoot = 5;
                for (int ii = 0; ii < iCountBox; ii++)
                {
                    randBox box = m_RandBox[ii].GetComponent<randBox>();
                    box.iMoveStep = 2;
                    box.gbgouzi = this.gameObject;
                    // Checks run in this order, so the last matching name wins, and with several
                    // boxes the last box sets iMeetzhuagou.
                    if (m_RandBox[ii].name.IndexOf("Planetong") != -1)
                    {
                        TouchManager.iMeetzhuagou = 2;
                    }
                    if (m_RandBox[ii].name.IndexOf("Planeyin") != -1)
                    {
                        TouchManager.iMeetzhuagou = 1;
                    }
                    if (m_RandBox[ii].name.IndexOf("Planejin") != -1)
                    {
                        TouchManager.iMeetzhuagou = 0;
                    }
                    m_RandBox[ii].GetComponent<Renderer>().enabled = false;
                }
                iCountBox = 0;
                for (int ii = 0; ii < iCountBoom; ii++)
                {
                    m_Boom[ii].GetComponent<rangerNPC>().igouziStep = 2;
                }
                iCountBoom = 0;
                for (int ii = 0; ii < iCountHero; ii++)
                {
                    m_Hero[ii].GetComponent<HeroNPC>().igouziStep = 2;

                }
                iCountHero = 0;
                DestroyImmediate(this.transform.gameObject);
            }
        }
    }
}
