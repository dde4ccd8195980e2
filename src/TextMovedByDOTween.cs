using UnityEngine;
using DG.Tweening;

/// <summary>
/// The floating tip on fly_tip_text clones. The caller sets the Text, parents the clone to a canvas,
/// sets fShowTime (seconds shown) and fcount = 1 to start it. The tip then floats up over fShowTime
/// seconds and destroys itself. The template itself keeps fcount 0 and waits.
/// </summary>
public class TextMovedByDOTween : MonoBehaviour
{
    public float fShowTime = 1;
    public float fcount = 0;
    int istep = 0;

    void Update()
    {
        if (fcount <= 0)
            return;
        if (istep == 0)
        {
            RectTransform rt = GetComponent<RectTransform>();
            float fy = rt.anchoredPosition.y;
            DOTween.To(delegate (float value)
            {
                if (rt)
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, value);
            }, fy, fy + 150, fShowTime);
            istep = 1;
        }
        fcount += Time.deltaTime;
        if (fcount > 1 + fShowTime)
        {
            fcount = 0;
            Destroy(gameObject);
        }
    }
}
