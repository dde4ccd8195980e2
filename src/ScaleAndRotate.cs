/*
 * Turns and scales the object by touch: one finger spins it about the world Y axis, two fingers
 * pinch to resize it, and further fingers are ignored.
 */
using UnityEngine;

public class ScaleAndRotate : MonoBehaviour
{
    private Touch oldTouch1;  //上次触摸点1(手指1)  
    private Touch oldTouch2;  //上次触摸点2(手指2)  

    void Update()
    {
        if (Input.touchCount <= 0) //当没有触摸时，返回，不进入下面代码块  
        {
            return;
        }

        if (1 == Input.touchCount) //单点滑动，旋转  
        {
            Touch touch0 = Input.GetTouch(0);
            Vector2 deltaPos = touch0.deltaPosition;

            // Turns by the horizontal pixel delta in degrees, negated: a 10 px drag right turns
            // -10 degrees about Y.
            transform.Rotate(Vector3.down * deltaPos.x, Space.World);
            return;
        }

        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);

        //第2点刚开始接触屏幕, 只记录，不做处理  
        if (newTouch2.phase == TouchPhase.Began)
        {
            // Recording a baseline here keeps the first pinch frame from jumping.
            oldTouch2 = newTouch2;
            oldTouch1 = newTouch1;
            return;
        }

        //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型  
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

        //两个距离之差，为正表示放大手势， 为负表示缩小手势  
        float offset = newDistance - oldDistance;

        //放大因子， 一个像素按 0.01倍来算(100可调整)    
        float scaleFactor = offset / 100f;
        Vector3 localScale = transform.localScale;
        Vector3 scale = new Vector3(localScale.x + scaleFactor,
                                        localScale.y + scaleFactor,
                                        localScale.z + scaleFactor);

        //设置要缩放的限制  
        if (scale.x >= 0.05f && scale.y >= 0.05f && scale.z >= 0.05f)
        {
            transform.localScale = scale;
        }

        //记住最新的触摸点，下次使用  
        oldTouch1 = newTouch1;
        oldTouch2 = newTouch2;
    }
}
