/*
 * Runs a flag capture zone. Trigger callbacks keep FlagIn, the objects currently inside; Update
 * samples it ten times a second, counts friendly soldiers (name containing "Soldier" but not
 * "enm"), marks them and their groups with the "robFlag" status and advances the capture in
 * proportion to that count. Progress fills the RobHpCenter bar and lowers the flag; once it passes
 * 1 the capture completes a single time, plays the success sound, restores the flag, swaps its
 * texture and sends every capturing group back to "wait". robFlagEffect.iStep is moved through its
 * steps along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class robFlag : MonoBehaviour {
    List<GameObject> FlagIn = new List<GameObject>();

     /// <summary>
     /// fckCount is time since the last sample, fRobCount is capture progress from 0 to 1, fRingCount
     /// times the repeating ring effect and sound.
     /// </summary>
     float fckCount;
     float fRobCount;
     float fRingCount;
     

     float fRobCountDownFlag;
     GameObject RobHpCenter;
     GameObject flag_qi;
     GameObject RobFlagOk;
     /// <summary>
     /// Set once the capture succeeds; after that Update does nothing.
     /// </summary>
     bool bDownOk;
    GameObject ring1_flag;

    GameObject RobHpBack;
    /// <summary>
    /// Friendly soldiers counted at the last sample, kept between samples so the per-frame fRingCount
    /// timer can use it.
    /// </summary>
    int iCountRob;
    Vector3 vOldPosflag;

    AudioSource m_AudioSource;
    void Start()
    {
        RobFlagOk = GameObject.Find("RobFlagOk");
        RobHpCenter = GameObject.Find("RobHpCenter");
        ring1_flag = GameObject.Find("ring1_flag");
        flag_qi = GameObject.Find("flag_qi");
        m_AudioSource = GetComponent<AudioSource>();

        bDownOk = false;
        ring1_flag.GetComponents<ParticleSystem>()[0].Stop();

        RobHpBack = GameObject.Find("RobHpBack");
        // Set on the shared material, so every renderer using that material shows the same
        // texture.
        flag_qi.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = (Texture)Resources.Load("image/boom");

        // Start position, restored on success after the flag has been lowered during the capture.
        vOldPosflag=flag_qi.transform.position;

    }


    void Update()
    {
        if (!bDownOk)
        {
            if (iCountRob > 0)
            {
                // Each soldier adds half a second per second and 10 replays the ring and sound:
                // one soldier every 20 s, four soldiers every 5 s.
                fRingCount += Time.deltaTime * iCountRob * 0.5f;
                if (fRingCount > 10)
                {
                    fRingCount = 0;
                    ring1_flag.GetComponents<ParticleSystem>()[0].Play();
                    m_AudioSource.clip = (AudioClip)Resources.Load("audio/rob_flag_1", typeof(AudioClip));
                    m_AudioSource.Play();
                }
            }

            fckCount += Time.deltaTime;
            if (fckCount > 0.1f)
            {
                iCountRob = 0;
                fckCount = 0;

                for (int i=0;i< FlagIn.Count;i++)
                {
                    // Destroyed objects compare as false in Unity and are dropped from the list.
                    if (FlagIn[i])
                    {
                        if(FlagIn[i].name.IndexOf("Soldier") != -1 && FlagIn[i].name.IndexOf("enm") == -1)
                        {
                            Navsoldier sd= FlagIn[i].GetComponent<Navsoldier>();
                            sd.StrStatus = "robFlag";

                            int iGroupIndex = sd.iGroupIndex;
                            op_soldier.sGroupState[iGroupIndex].sStrStatus = "robFlag";

                            iCountRob++;
                        }
                    }
                    else
                    {
                        FlagIn.RemoveAt(i);
                        i--;
                    }
                }
                if (iCountRob > 0)
                {
                    // 0.0002 per soldier per sample at ten samples a second: one soldier needs
                    // 5000 samples, about 500 s, ten soldiers about 50 s.
                    fRobCount += (iCountRob * 0.0002f);
                    fRobCountDownFlag += (iCountRob * 0.0002f);
                    RobHpCenter.GetComponent<Image>().fillAmount = fRobCount;

                    if (robFlagEffect.iStep == 0) {
                        robFlagEffect.iStep = 1;

                    }


                    Vector3 vf = flag_qi.transform.position;
                    // The flag sinks 0.0027 per soldier per sample; a full capture takes 5000
                    // soldier-samples, about 13.5 units, before it is put back at vOldPosflag.
                    vf.y -= (iCountRob * 0.0027f);
                    flag_qi.transform.position = vf;


                    if (fRobCount > 1)
                    {
                        print("夺旗成功" + iCountRob + "  " + fRobCount);
                        bDownOk = true;
                        ring1_flag.GetComponents<ParticleSystem>()[0].Stop();

                        m_AudioSource.clip = (AudioClip)Resources.Load("audio/rob_flag_ok", typeof(AudioClip));
                        m_AudioSource.Play();

                        RobFlagOk.SendMessage("show");
                        flag_qi.transform.position = vOldPosflag;
                        flag_qi.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = (Texture)Resources.Load("image/boom_blue");

                        robFlagEffect.iStep = 4;

                        // Every group still marked "robFlag" is reset to "wait", together with
                        // each of its members that still exists.
                        for (int i = 0; i < op_soldier.iAddAllGroup; i++)
                        {
                            if (op_soldier.sGroupState[i].sStrStatus == "robFlag")
                            {
                                for (int g = 0; g < op_soldier.sGroupState[i].isdCount; g++)
                                {
                                    GameObject soldier = op_soldier.sGroupState[i].m_gbList[g];
                                    if (soldier)
                                    {
                                        soldier.GetComponent<Navsoldier>().StrStatus = "wait";
                                    }
                                    op_soldier.sGroupState[i].sStrStatus = "wait";
                                }

                            }
                        }
                    }
                    return;
                }else
                {
                    //突然中断
                    if (ring1_flag.GetComponents<ParticleSystem>()[0].isPlaying)
                    {
                        ring1_flag.GetComponents<ParticleSystem>()[0].Stop();
                    }

                    if (robFlagEffect.iStep == 3) {
                        robFlagEffect.iStep = 4;
                    }
                }

            }
        }

    }

    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay fires every physics step, so the Contains check keeps each object listed
        // once.
        if (!FlagIn.Contains(other.gameObject))
        {
            FlagIn.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        FlagIn.Remove(other.gameObject);
        // Only friendly soldiers are reset on leaving; their group status stays until a capture
        // completes.
        if (other.gameObject.name.IndexOf("Soldier") != -1 && other.gameObject.name.IndexOf("enm") == -1)
        {
            other.gameObject.GetComponent<Navsoldier>().StrStatus = "wait";
        }
    }
}
