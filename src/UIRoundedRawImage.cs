using UnityEngine.UI;

/// <summary>
/// The minimap's raw image with rounded corners: Radius is the corner radius and TriangleNum the
/// triangles of each corner (MapOp.MapScale sets 2/36 for the small view, 50/5 for the big one).
/// Unity would rebuild the rounded mesh from them; nothing is drawn here, so they are only kept.
/// </summary>
public class UIRoundedRawImage : RawImage
{
    public float Radius = 2f;
    public int TriangleNum = 36;
}
