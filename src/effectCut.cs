/*
 * Plays a pickup effect on this object through the m_iEffectStep states advanced in Update.
 * Setting the step to 12 plays the pick_box_0 sound, sets the rotation from q and tilts it 25
 * degrees about x. Step 0 then grows it from zero scale, step 1 shrinks it, step 2 spins it and
 * step 3 sinks it. fCountModel serves as the scale or angle counter and is reset between steps.
 * The last step parks the object at y -100 with scale 1.8 and step 5, which no branch handles, so
 * it idles until set to 12 again.
 */
using UnityEngine;

public class effectCut : MonoBehaviour
{
    public int m_iEffectStep;

    public string sCutName;

    public int m_iIndex;

    GameObject gbNowObj;
    Quaternion q = Quaternion.Euler(0, 0, 0);
    Vector3 vNowPos;
    float fCountModel = 0f;
    int iMaxSc;
    private float fcountwt;
    float fCountPos;

    // Start is called before the first frame update
    void Start()
    {
        iMaxSc = 5;
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_iEffectStep == 12)
        {
            
            gbNowObj = this.gameObject;
            AudioSource audio = this.GetComponent<AudioSource>();
            audio.clip = (AudioClip)Resources.Load("audio/pick_box_0", typeof(AudioClip));
            audio.Play();


            gbNowObj.transform.position = new Vector3(gbNowObj.transform.position.x, 15, gbNowObj.transform.position.z + 0);
            gbNowObj.transform.localRotation = q;
            gbNowObj.transform.Rotate(new Vector3(25, 0, 0));

            fCountModel = 0;
            m_iEffectStep = 0;
        }

        if (m_iEffectStep == 0 && gbNowObj)
        {
            vNowPos = gbNowObj.transform.position;
            gbNowObj.transform.position = new Vector3(vNowPos.x, 5, vNowPos.z + 0);

            // Scale rises 80 per second from zero, so it passes iMaxSc 5 after about 0.06 s.
            float fSc = Time.deltaTime * 80f;
            fCountModel += fSc;
            gbNowObj.transform.localScale = new Vector3(fCountModel, fCountModel, fCountModel);
            if (fCountModel > iMaxSc)
            {
                m_iEffectStep = 1;
            }
        }

        if (m_iEffectStep == 1)
        {
            float fSc = Time.deltaTime * 30f;
            fCountModel -= fSc;
            gbNowObj.transform.localScale = new Vector3(fCountModel, fCountModel, fCountModel);
            if (fCountModel < iMaxSc - 3f)
            {
                m_iEffectStep = 2;
                fCountModel = 0;
            }

        }

        if (m_iEffectStep == 2)
        {
            // Turns fSc degrees about x and y each frame; 90 accumulated degrees at 100 per second
            // takes about 0.9 s.
            float fSc = Time.deltaTime * 100;
            fCountModel += fSc;
            gbNowObj.transform.Rotate(new Vector3(fSc, fSc, 0));
            if (fCountModel > 90)
            {
                m_iEffectStep = 3;
                fCountModel = 0;
            }
        }

        if (m_iEffectStep == 3)
        {
            float fSc = Time.deltaTime * 50;
            fCountModel -= fSc;

			
			// Step 2 left fCountModel at 0, so the first subtraction goes negative and this clamp
			// holds the scale at 1.1 for the whole sink.
			if (fCountModel < 1.1f)
            {
                fCountModel = 1.1f;
            }

			
			float fScSpeed=10;
            gbNowObj.transform.localScale = new Vector3(fCountModel, fCountModel, fCountModel);



			// fCountPos gains 15 per second, so the sink lasts about 10 / 15 ≈ 0.67 s and drops
			// the object about 20 units at 30 per second.
			fCountPos+=Time.deltaTime*(fScSpeed*1.5f);
			
            Vector3 v3Move = new Vector3(0, -1, 0);
            gbNowObj.transform.position += v3Move * 30 * Time.deltaTime;



			if(fCountPos>fScSpeed){
				m_iEffectStep=5;
				
				fCountPos=0;
				gbNowObj.transform.position=new Vector3(0,-100,0);
				gbNowObj.transform.localRotation=q;
				gbNowObj.transform.localScale=new Vector3(1.8f,1.8f,1.8f);
			}
		}
    }
}
