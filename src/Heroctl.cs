/*
 * Turns a one-shot request into a NavMesh move: other code sets vPosTarget and raises
 * m_bUpdatePos, and the next Update passes the target to the agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class Heroctl : MonoBehaviour
{
    private NavMeshAgent agent;
    public Vector3 vPosTarget;
    public bool m_bUpdatePos = false;
    public string StrStatus = "wait";
    public string StrOtherStatus = "wait";

    // Start is called before the first frame update
    void Start()
    {
        agent = this.GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bUpdatePos)
        {
            // The flag is cleared even without an agent, so each request is consumed once and is
            // then dropped.
            m_bUpdatePos = false;
            if (agent != null)
            {
                StrStatus = "movetarget";
                agent.SetDestination(vPosTarget);
            }
        }
    }
}
