/*
 * The target arrow over a wall (on wall_dis_N, beside fightWall). op_soldier sets iShowArrow to 1
 * when a group is sent against the wall, and to 0 when that group turns elsewhere; Navsoldier_enm
 * sets 0 when the group is wiped out. The wall's child "arrow" shows while it is 1.
 */
using UnityEngine;

public class ArrowHitWall : MonoBehaviour
{
    public int iShowArrow = 0;
    GameObject gbArrow;

    void Start()
    {
        gbArrow = transform.Find("arrow").gameObject;
    }

    void Update()
    {
        gbArrow.SetActive(iShowArrow == 1);
    }
}
