/*
 * A breakable wall of the fight map (wall_dis_N, with ArrowHitWall). Soldiers that reach it
 * (Navsoldier, which writes the attacking group into iGroupIndex) send SubHp(0.2) once a second,
 * a catapult stone (Flytoushiqi) SubHp(100). A blow shakes the wall for a moment (statShake; the
 * stone turns that off and shakes the camera instead). At no HP the wall falls: iFallStep 0 opens
 * its nav area wallN (MainData.obMaskObj, MainData.iCombinedmask) so soldiers walk through, 1 sinks
 * it into the ground, and then it is removed, which sends its attackers back to wait
 * (Navsoldier "attackwall", op_soldier.CheckUpdateHitWall). -1 is standing.
 */
using UnityEngine;
using UnityEngine.AI;

public class fightWall : MonoBehaviour
{
    public float fHP = 200;
    public int iGroupIndex = -1;
    public int iFallStep = -1;
    public bool statShake;
    float fShake;
    float fFall;
    Vector3 vPosOld;

    void Start()
    {
        vPosOld = transform.position;
    }

    public void SubHp(float fSub)
    {
        if (iFallStep != -1)
        {
            return;
        }
        fHP -= fSub;
        statShake = true;
        if (fHP <= 0)
        {
            iFallStep = 0;
        }
    }

    void Update()
    {
        if (iFallStep == -1)
        {
            fShake = statShake ? fShake + Time.deltaTime : 0;
            if (fShake > 0.3f)
            {
                statShake = false;
            }
            transform.position = statShake ? vPosOld + Random.insideUnitSphere / 10f : vPosOld;
        }
        if (iFallStep == 0)
        {
            string sArea = "wall" + name.Split('_')[2];
            for (int i = 0; i < MainData.obMaskObj.sAreaName.Length; i++)
            {
                if (MainData.obMaskObj.sAreaName[i] == sArea)
                {
                    MainData.obMaskObj.iState[i] = 1;
                    MainData.iCombinedmask |= 1 << NavMesh.GetAreaFromName(sArea);
                }
            }
            InitFightMap.m_bWallDown = true;
            statShake = false;
            fFall = 0;
            iFallStep = 1;
        }
        if (iFallStep == 1)
        {
            fFall += Time.deltaTime;
            transform.position = vPosOld + Vector3.down * (fFall * 4f);
            if (fFall > 2f)
            {
                iFallStep = 2;
                Destroy(gameObject);
            }
        }
    }
}
