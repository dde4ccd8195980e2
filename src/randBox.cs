using UnityEngine;

public class randBox : MonoBehaviour
{
    public int iMoveStep;
    public GameObject gbgouzi;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(iMoveStep == 1)
        {
            transform.position = gbgouzi.transform.position;
            Vector3 v = transform.position;
            v.y = 5;transform.position = v;
        }
        if(iMoveStep == 2)
        {
            iMoveStep = 3;
        }
    }
}
