using UnityEngine;

public class mainActor : MonoBehaviour
{
    public static bool bFind=false;
    // Start is called before the first frame update
    void Start()
    {
        bFind = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
