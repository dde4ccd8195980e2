/*
 * An archer's arrow (clones of "bullet"), flown like the catapult stone (Flytoushiqi): the archer
 * (Navsoldier) sets vShootFrom and vShootTarget and iShootStep 0; the arrow flies an arc of peak
 * height over the straight line between them, nose along its path. On landing, the first enemy
 * soldier within fHitRadius of the target point is the hit: its name goes into sHitTarget, which
 * the archer reads (and clears) to deal the damage. The arrow then waits below ground with
 * iShootStep 3, ready, until the archer replaces it with the next one.
 */
using UnityEngine;

public class Trajectory : MonoBehaviour
{
    public Vector3 vShootFrom;
    public Vector3 vShootTarget;
    public int iShootStep = 3;
    public string sHitTarget = "";
    public float speed = 30f;
    public float height = 5f;
    public float fHitRadius = 1.5f;
    float _curDistance;
    float _totalDistance;

    protected virtual string sHitLayer => "enemy";

    void Update()
    {
        if (MainData.bGamePause)
        {
            return;
        }
        if (iShootStep == 0)
        {
            Vector3 v = vShootTarget - vShootFrom;
            _totalDistance = Mathf.Sqrt(v.x * v.x + v.z * v.z);
            _curDistance = 0;
            transform.position = vShootFrom;
            iShootStep = 1;
        }
        if (iShootStep == 1)
        {
            _curDistance += speed * Time.deltaTime;
            if (_curDistance >= _totalDistance)
            {
                Collider[] hits = Physics.OverlapSphere(vShootTarget, fHitRadius, 1 << LayerMask.NameToLayer(sHitLayer));
                if (hits.Length > 0)
                {
                    sHitTarget = hits[0].name;
                }
                transform.position = new Vector3(vShootTarget.x, -5, vShootTarget.z);
                iShootStep = 3;
                return;
            }
            Vector3 d = vShootTarget - vShootFrom;
            float t = _curDistance / _totalDistance;
            // A parabola over the straight line, 0 at both ends and height at the middle.
            transform.position = vShootFrom + d * t + new Vector3(0, height * 4f * t * (1 - t), 0);
            float fSlope = (d.y + height * 4f * (1 - 2 * t)) / _totalDistance;
            float fYaw = d.z == 0 ? (d.x > 0 ? 90f : -90f) : Mathf.Atan(d.x / d.z) * 57.29578f + (d.z < 0 ? 180f : 0f);
            transform.eulerAngles = new Vector3(-Mathf.Atan(fSlope) * 57.29578f, fYaw, 0);
        }
    }
}
