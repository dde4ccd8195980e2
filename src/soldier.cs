using UnityEngine;

public class soldier : MonoBehaviour
{
    public UnityEngine.Vector3 vPosTarget;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
