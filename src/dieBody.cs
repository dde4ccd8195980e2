/*
 * Plays a unit's death sequence driven by istepHide, set elsewhere: 3 passes to 1, 1 starts death
 * animation state 8 and after 3 seconds removes the Rigidbody, 4 waits until 10 seconds in total,
 * and 2 sinks the body 5 units over about 10 seconds before destroying it and its children. While
 * istepHide is nonzero and bys is set, a one-off kill effect fires after fEffectMax seconds.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class dieBody : MonoBehaviour
{
    Animator anim;
    Vector3 vPosOld = Vector3.zero;
    float fdieCount = 0;
    float fCountMoveDown = 0;
    public int istepHide = 0;
    float fDown = 0;
    public Vector3 m_vBoomPos;
    bool banimPlay = false;
    /// <summary>
    /// Arms the one-off kill effect; cleared once it fires.
    /// </summary>
    public bool bys = false;
    float fEffect = 0;
    public float fEffectMax;

    private AudioSource m_AudioSource;

    // Use this for initialization
    void Start()
    {
        anim = this.gameObject.GetComponent<Animator>();
        m_AudioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (istepHide != 0)
        {
            //武器特效
            if (bys)
            {
                fEffect += Time.deltaTime;
                if (fEffect > fEffectMax)
                {
                    bys = false;

                    // Spawns a kill text under op_soldier's canvas, starting at the body's
                    // position.
                    GameObject gbt = Instantiate(op_soldier.gbKillText);
                    Vector3 vPos = this.transform.position;
                    gbt.transform.SetParent(op_soldier.canvas.transform);
                    killTextEffect ter = gbt.GetComponent<killTextEffect>();
                    ter.vFrom = vPos;
                    ter.iShowOkStep = 10;

                    GameObject gb = null;

                    // Each enemy tag picks its own spell prefab; any other tag falls back to index
                    // 4.
                    if (this.CompareTag("enm_bubing"))
                        gb = Instantiate(op_soldier.VenomSpell[0]);
                    if (this.CompareTag("enm_maobing"))
                        gb = Instantiate(op_soldier.VenomSpell[1]);
                    if (this.CompareTag("enm_qibing"))
                        gb = Instantiate(op_soldier.VenomSpell[2]);
                    if (this.CompareTag("enm_dunbing"))
                        gb = Instantiate(op_soldier.VenomSpell[3]);
                    if (this.CompareTag("enm_gongjian"))
                        gb = Instantiate(op_soldier.VenomSpell[4]);
                    if (!gb)
                        gb = Instantiate(op_soldier.VenomSpell[4]);
                    if(gb)
                    {
                        gb.name = "VenomSpell";
                        gb.transform.position = vPos;
                        gb.GetComponents<ParticleSystem>()[0].Play();
                        gb.GetComponent<destroyMe>().del = 1;
                    }

                    // A clip already playing is left alone rather than restarted.
                    if (!m_AudioSource.isPlaying)
                    {
                        m_AudioSource.volume = 1;
                        m_AudioSource.clip = (AudioClip)Resources.Load("audio/kill_2", typeof(AudioClip));
                        m_AudioSource.Play();
                    }
                }
            }
        }

        if (istepHide == 1)
        {
            fdieCount += Time.deltaTime;
            if (!banimPlay)
            {
                banimPlay = true;
                anim.SetInteger("state", 8);
            }
            // fdieCount is not reset when moving to state 4, so that state's 10 second mark comes
            // 7 seconds after entering it.
            if(fdieCount>3)
            {
                istepHide = 4;
                Destroy(this.gameObject.GetComponent<Rigidbody>());
            }
        }

        if(istepHide==4)
        {
            fdieCount += Time.deltaTime;
            if (fdieCount > 10)
            {
                vPosOld = this.transform.position;
                istepHide = 2;
            }
        }

        if(istepHide==2)
        {
            // fDown grows 0.5 per second, so the 5 unit limit takes about 10 seconds.
            fDown += Time.deltaTime * 0.5f;
            if (fDown > 5)
            {
                // Children go from the last index down so each immediate removal leaves the
                // indexes still to visit unchanged.
                for (int ii = this.transform.childCount - 1; ii >= 0; ii--)
                {
                    DestroyImmediate(this.transform.GetChild(ii).gameObject);
                }
                DestroyImmediate(this.transform.gameObject);
                istepHide = 10;
                return;
            }
            fCountMoveDown += Time.deltaTime;
            // The position updates only every half second, so the body drops in steps of about
            // 0.25 units below vPosOld.
            if (fCountMoveDown > 0.5f)
            {
                fCountMoveDown = 0;
                Vector3 vPos = new Vector3(vPosOld.x, vPosOld.y - fDown, vPosOld.z);
                this.transform.position = vPos;
            }
        }
        // Checked last, so the death animation begins on the frame after istepHide is set to 3.
        if (istepHide == 3)
        {
            istepHide = 1;
        }
    }
}
