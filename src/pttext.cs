using UnityEngine;

public class pttext : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void vvv()
    {
        print("aaa");
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
