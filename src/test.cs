/*
 * Pressing A calls m_Fade.BackGroundControl(true) and pressing D calls it with false; A wins
 * within one frame.
 */
using UnityEngine;

public class test : MonoBehaviour {

    public FadeInOut m_Fade;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            m_Fade.BackGroundControl(true);
            return;
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            m_Fade.BackGroundControl(false);
            return;
        }
    }
}
