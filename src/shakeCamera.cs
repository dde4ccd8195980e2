/*
 * While the static statShake is set, jitters the local position every frame by a random offset up
 * to a third of a unit, stopping after one second.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeCamera : MonoBehaviour {
    Vector3 deltaPos = Vector3.zero;
    public static bool  statShake;
    public float fStep;
    // Use this for initialization
    void Start () {
		
	}
	
    void Update () {
        if (statShake)
        {
            fStep += Time.deltaTime;
            if (fStep > 1)
            {
                statShake = false;
                fStep = 0;
            }
            // Removing the previous offset first keeps the jitter centred instead of drifting.
            transform.localPosition -= deltaPos;
            deltaPos = statShake ? Random.insideUnitSphere / 3f : Vector3.zero;
            transform.localPosition += deltaPos;
        }
	}
}
