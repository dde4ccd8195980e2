/*
 * Calls the reinforcements in during a fight. While the fight runs, fCountLoop counts down the
 * seconds to the next call; at 0, once the line-up has handed out its groups (m_bAuto, set by
 * GroupIndexSel) and while the reserve still holds a group, it opens the picker
 * (yuanbing_sel.iShowOkStep 9) and waits. The picker's choice (button or timeout) writes
 * m_CreatCount, m_sNowTag and iStep 0: the group is handed to the transport (TransportVel iStep 10)
 * as soon as that is idle (7); when it is idle again the picker is reset (7) and the next count
 * starts. iStep: 10 counting, 8 picker shown, 0 group chosen, 1 transport under way.
 */
using UnityEngine;

public class callTransVel : MonoBehaviour
{
    public static int iStep = 10;
    public static int m_CreatCount = -1;
    public static string m_sNowTag = "-1";
    public static bool m_bAuto = false;
    public static float fCountLoop = 10;

    void Start()
    {
        iStep = 10;
        m_CreatCount = -1;
        m_sNowTag = "-1";
        m_bAuto = false;
        fCountLoop = 10;
    }

    void Update()
    {
        if (MainData.bGamePause || InitFightMap.bFinishFight || !InitFightMap.bLoadOk)
        {
            return;
        }
        if (iStep == 10)
        {
            fCountLoop -= Time.deltaTime;
            if (fCountLoop <= 0 && m_bAuto && MainData.m_iListGroup_sd.Count > 0)
            {
                yuanbing_sel.iShowOkStep = 9;
                iStep = 8;
            }
        }
        if (iStep == 0 && TransportVel.iStep == 7)
        {
            TransportVel.m_CreatCount = m_CreatCount;
            TransportVel.m_sNowTag = m_sNowTag;
            TransportVel.iStep = 10;
            iStep = 1;
        }
        else if (iStep == 1 && TransportVel.iStep == 7)
        {
            if (yuanbing_sel.iShowOkStep == 6)
            {
                yuanbing_sel.iShowOkStep = 7;
            }
            fCountLoop = 10;
            iStep = 10;
        }
    }
}
