/*
 * On Awake, destroys this object if another tagged Global exists, otherwise keeps it across scene
 * loads.
 */
using UnityEngine;

public class LoadNoRe : MonoBehaviour
{
    void Awake()
    {
        if(GameObject.FindGameObjectsWithTag("Global").Length>1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

   }
