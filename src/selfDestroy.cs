/*
 * Destroys its GameObject delayInSecond seconds after each enabling.
 */
using UnityEngine;

public class selfDestroy: MonoBehaviour
{
    public float delayInSecond = 1.0f;

    void OnEnable()
    {
        GameObject.Destroy(gameObject, delayInSecond);
    }
}
