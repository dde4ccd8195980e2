/*
 * Each frame from Start on, moves the object at 5 units per second toward the main camera's x and
 * z at a fixed height of 30.
 */
using UnityEngine;

public class CubeManMove : MonoBehaviour {

    int iMoveStep=-1;
    float fMoveSpeed = 5f;


	// Use this for initialization
	void Start ()
    {
        iMoveStep = 0;
    }
	
	// Update is called once per frame
	void Update ()
    { 
	    if(iMoveStep==0)
        {
            Vector3 vPosCam = Camera.main.gameObject.transform.position;
            Vector3 vPosDir = new Vector3(vPosCam.x, 30f, vPosCam.z);
            this.transform.position = Vector3.MoveTowards(this.transform.position, vPosDir, fMoveSpeed * Time.deltaTime);
        }
    }
}
