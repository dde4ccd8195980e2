/*
 * Prints a console message with this object's name whenever OnClickCubeItem is called; the event
 * data goes unused.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins;
using UnityEngine.UI;

public class Threed_Object : MonoBehaviour
{

    public void OnClickCubeItem(UnityEngine.EventSystems.BaseEventData data=null)
    {
        print("点击了" + transform.name);
    }
 
}
