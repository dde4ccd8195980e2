using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class flag_rob_ok : MonoBehaviour
{

    GameObject RobFlagOk;

    // Use this for initialization
    void Start()
    {
        RobFlagOk = GameObject.Find("RobFlagOk");
    }


    public void RobFlagOkclick()
    {
        RobFlagOk.SendMessage("next");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
