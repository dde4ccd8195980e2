/*
 * Click handler on a reinforcement slot that summons the group whose id the panel wrote into that
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class yuanbing_sel_bt : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void sel_yj_bt()
    {
        // Parses the id that yuanbing_sel wrote into the slot's index_id text.
        int iGroupId = int.Parse(transform.Find("index_id").GetComponent<Text>().text);
        SendMessage("StartEffect");
        // The iSel guard means a click after the timeout, or a second click, does nothing beyond
        // the effect.
        if (yuanbing_sel.iSel==-1)
        {
            yuanbing_sel.iSel = 1;
            yuanbing_sel.iShowOkStep = 5;
            callTransVel.m_CreatCount = GroupIndexSel.m_sGroupIndexInfor[iGroupId].iCount;
            callTransVel.m_sNowTag = GroupIndexSel.m_sGroupIndexInfor[iGroupId].sTagName;
            MainData.m_iListGroup_sd.Remove(iGroupId);
            callTransVel.iStep = 0;
            yuanbing_sel.m_AudioSource.clip = (AudioClip)Resources.Load("audio/kill_3", typeof(AudioClip));
            yuanbing_sel.m_AudioSource.Play();
        }
    }
}
