/*
 * Switches the minimap between a small view and an enlarged view, each pairing a mask position and
 * size, a map size, one of two cameras and a corner shape for the rounded image. Start forces the
 * small view, and each MapScale call applies the other view and flips the flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapOp : MonoBehaviour
{
	private GameObject Map;
	private GameObject MapMask;
	private GameObject MapCamera;
	private GameObject MapCameraBig;
    /// <summary>
    /// True while the enlarged view is shown. Start overwrites this initializer, so the first
    /// MapScale call always enlarges.
    /// </summary>
    bool m_bBig = true;

    private void Start()
    {
        this.m_bBig = false;
        this.Map = GameObject.Find("Map");
        this.MapMask = GameObject.Find("MapMask");
        this.MapCamera = GameObject.Find("MapCamera");
		this.MapCameraBig = GameObject.Find("MapCameraBig");
        this.MapCamera.GetComponent<Camera>().enabled = true;
        this.MapCameraBig.GetComponent<Camera>().enabled = false;
    }

    public void MapScale()
    {
        print("QQQQQQQQQQQ");
        if (!this.m_bBig)
        {
            // The z of this Vector3 is dropped when it becomes the Vector2 anchored position.
            this.MapMask.GetComponent<RectTransform>().anchoredPosition = new Vector3(401,-550,0);
            this.MapMask.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 800);
            this.Map.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 800);
            this.MapCamera.GetComponent<Camera>().enabled = false;
            this.MapCameraBig.GetComponent<Camera>().enabled = true;
            // The enlarged view uses a larger Radius and a smaller TriangleNum than the small
            // view's 2 and 36.
            UIRoundedRawImage roundedImage = this.Map.GetComponent<UIRoundedRawImage>();
            roundedImage.Radius = 50f;
            roundedImage.TriangleNum = 5;
        }
        else
        {
            this.MapMask.GetComponent<RectTransform>().anchoredPosition = new Vector3(195, -342, 0);
            this.MapMask.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
            this.Map.GetComponent<RectTransform>().sizeDelta = new Vector2(310, 310);
            this.MapCamera.GetComponent<Camera>().enabled = true;
            this.MapCameraBig.GetComponent<Camera>().enabled = false;
            UIRoundedRawImage roundedImage = this.Map.GetComponent<UIRoundedRawImage>();
            roundedImage.Radius = 2f;
            roundedImage.TriangleNum = 36;
        }
        this.m_bBig = !this.m_bBig;
    }

    private void Update()
    {
    }
}
