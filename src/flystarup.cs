/*
 * Flies a star icon from a world point to TouchManager.num_sd_icon and, on arrival, raises the bag
 * star level and capacity, then destroys itself. Update step 1 places the icon for one frame, and
 * step 2 calls ScoreFly about once per frame. On arrival the star count in bagrongliang goes up by
 * one, to at most 3. Reaching 2 sets capacity 1000 and reaching 3 sets 2000, each time moving a
 * star object found by name, and bUpdateBag asks for a bag refresh.
 */
using UnityEngine;
using UnityEngine.UI;
public class flystarup : MonoBehaviour {
    public bool bStartFly = false;
    private GameObject num_sd_icon;
    private GameObject text_num;
    public Vector2 offset;
    public Vector3 vFrom;
    float fCount = 0;
    public int istep = -1;
    public float fValue;
    // Use this for initialization
    void Start () {
        // The target icon is read once here, so it must exist before this object starts.
        num_sd_icon = TouchManager.num_sd_icon;

    }
    public void ScoreFly()
    {
        RectTransform rt_people = num_sd_icon.GetComponent<RectTransform>();
        RectTransform rt = this.GetComponent<RectTransform>();
        Vector2 dir = new Vector2(rt_people.position.x - rt.position.x, rt_people.position.y - rt.position.y);
        float fDis = dir.magnitude;
        Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
        // 1000 px/s; at 60 fps a step is about 16.7 px, below the 20 px arrival threshold.
        rt.position = oldpos + dir.normalized * 1000 * Time.deltaTime;
        if (fDis < 20)
        {
            // The object is deactivated before it is destroyed.
            this.gameObject.SetActive(false);
            bStartFly = false;
            istep = 0;
            // At 3 stars nothing changes besides destruction.
            if(bagrongliang.iBagStarNum<3)
            {
                bagrongliang.iBagStarNum++;
                if (bagrongliang.iBagStarNum == 2)
                {
                    bagrongliang.iBagMAX = 1000;
                    // GameObject.Find returns only active objects; if star_1 is missing, the
                    // chained call throws.
                    GameObject.Find("star_1").GetComponent<RectTransform>().localPosition = new Vector2(-449, -44);
                }
                if (bagrongliang.iBagStarNum == 3)
                {
                    bagrongliang.iBagMAX = 2000;
                    GameObject.Find("star_2").GetComponent<RectTransform>().anchoredPosition = new Vector2(-407, -44);
                }
                bagrongliang.bUpdateBag = true;
            }

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
            DestroyImmediate(this.gameObject);
        }
    }
    // Update is called once per frame
    void Update () {
        if (istep == 1)
        {
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(50, -9);
            // The cast drops screen depth; the icon starts 50 px right of and 9 px below the
            // point.
            Vector2 screenPos = (Vector2)Camera.main.WorldToScreenPoint(vFrom);
            rt.position = screenPos + offset;
            istep = 2;
        }
        if (istep == 2)
        {
            fCount += Time.deltaTime;
            if(fCount>0.01f)
            {
                fCount = 0;
                ScoreFly();
            }
        }
    }
}
