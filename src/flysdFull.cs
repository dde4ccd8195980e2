/*
 * Shows sTextFly in large white text near the screen position of a world point, then drifts it
 * toward TouchManager.renshu and destroys it; no game state changes. Update step 0 sets it up for
 * one frame, and step 2 calls ScoreFly about once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class flysdFull : MonoBehaviour {
    public bool bStartFly = false;
    private GameObject renshu;
    private GameObject num_text;
    public Vector2 offset;
    public Vector3 vFrom;
    float fCount = 0;
    public int istep = -1;
    public string sTextFly;
    // Use this for initialization
    void Start () {
        num_text = transform.Find("sp_text_people").gameObject;
        // TouchManager.renshu must be set before this object starts.
        renshu = TouchManager.renshu;

    }
    public void ScoreFly()
    {
        RectTransform rt_people = renshu.GetComponent<RectTransform>();
        RectTransform rt = this.GetComponent<RectTransform>();
        Vector2 dir = new Vector2(rt_people.position.x - rt.position.x, rt_people.position.y - rt.position.y);
        float fDis = dir.magnitude;
        Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
        // Moves 500 px/s along the current direction; at 60 fps that is about 8.3 px per call.
        rt.position = oldpos + dir.normalized * 500 * Time.deltaTime;
        // The 320 px threshold makes the text vanish well before reaching the label.
        if (fDis < 320)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
            DestroyImmediate(this.gameObject);
        }
    }
    // Update is called once per frame
    void Update () {
        if (istep == 0)
        {
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            textnum.fontSize = 100;
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(-300,-9);
            // Casting to Vector2 drops the screen depth so the offset can be added.
            Vector2 screenPos = (Vector2)Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = sTextFly;
            rt.position = screenPos + offset;
            textnum.color = Color.white;
            istep = 2;
        }
        if (istep == 2)
        {
            fCount += Time.deltaTime;
            // The 0.01 s throttle lets ScoreFly run nearly every frame.
            if(fCount>0.01f)
            {
                fCount = 0;
                ScoreFly();
            }
        }
    }
}
