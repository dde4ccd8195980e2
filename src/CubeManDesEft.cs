/*
 * Plays a pop-out effect: the object's uniform scale grows from 1 at 2 units per second until it
 * passes 1.1, then shrinks at the same rate, and the object destroys itself once scale drops below
 * 0.5.
 */
using UnityEngine;
using DG.Tweening;

public class CubeManDesEft : MonoBehaviour
{
    float fScalCount=1f;
    int istep=0;


	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (istep == 0)
        {
            fScalCount += Time.deltaTime * 2;
            this.transform.localScale = new Vector3(fScalCount, fScalCount, fScalCount);
            if (fScalCount > 1.1f)
            {
                istep = 1;
            }
        }
        if (istep == 1)
        {
            fScalCount -= Time.deltaTime * 2;
            this.transform.localScale = new Vector3(fScalCount, fScalCount, fScalCount);
            if (fScalCount < 0.5f)
            {
                DestroyImmediate(this.gameObject);
            }
        }
    }
}
