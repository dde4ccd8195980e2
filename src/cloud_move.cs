/*
 * Moves a cloud along world z in two phases, but only after MoveStart sets iMoveStep to 1; until
 * then Update does nothing. The object's name picks the direction. Phase 1 drifts at 2 units per
 * second for fMovedl seconds. Phase 2 moves at the random speed fMovesp, and the object is
 * destroyed 5 seconds later.
 */
using UnityEngine;

public class cloud_move : MonoBehaviour
{
    private float fMvCount;
    private float fMovesp = 2;
    private float fMovedl = 2;
    private int iMoveDir;
    private int iMoveStep;

    void Start()
    {
    }

    void MoveStart()
    {
        // Names containing "1" or "4" move toward +z; every other name moves toward -z.
        if (name.IndexOf("1") != -1 || name.IndexOf("4") != -1)
        {
            iMoveDir = 1;
        }
        else
        {
            iMoveDir = 0;
        }
        iMoveStep = 1;
        // Speed ranges from 25 to 40 units per second, and the drift delay ranges from 0.9 to 2
        // seconds.
        fMovesp = Random.Range(25.0f, 40.0f);
        fMovedl = Random.Range(0.9f, 2f);
    }


    void Update()
    {
        if (iMoveStep == 1)
        {
            float flSpeed = 2f;
            fMvCount += Time.deltaTime;
            if (iMoveDir == 0)
            {
                Vector3 c = transform.position;
                c.z -= flSpeed * Time.deltaTime;
                transform.position = c;
            }
            if (iMoveDir == 1)
            {
                Vector3 c = transform.position;
                c.z += flSpeed * Time.deltaTime;
                transform.position = c;
            }

            // For example, with fMovedl = 1.5 the cloud drifts about 3 units, then switches phase;
            // the counter reset makes the 5 s limit count from the switch.
            if (fMvCount > fMovedl)
            {
                fMvCount = 0;
                iMoveStep = 2;
            }
        }

        if (iMoveStep == 2)
        {
            fMvCount += Time.deltaTime;
            if (iMoveDir == 0)
            {
                Vector3 c = transform.position;
                c.z -= fMovesp * Time.deltaTime;
                transform.position = c;
            }
            if (iMoveDir == 1)
            {
                Vector3 c = transform.position;
                c.z += fMovesp * Time.deltaTime;
                transform.position = c;
            }

            if (fMvCount > 5f)
            {
                // At 25–40 units per second, the cloud travels 125–200 units in phase 2 before it
                // is destroyed.
                DestroyImmediate(gameObject);
            }
        }



    }
}
