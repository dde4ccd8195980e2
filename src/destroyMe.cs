/*
 * Removes an effect clone once it has played. Navsoldier and dieBody set del to 1 on the clones of
 * the VenomSpell templates; the templates keep del 0 and stay. 2: removal under way.
 */
using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public int del = 0;
    public float fDelTime = 2f;

    void Update()
    {
        if (del == 1)
        {
            del = 2;
            Destroy(gameObject, fDelTime);
        }
    }
}
