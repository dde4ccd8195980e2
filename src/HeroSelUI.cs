/*
 * Button handlers for the hero panels, which show or hide panels by moving them on screen or far
 * off it and set step values in other scripts.
 */
using UnityEngine;

public class HeroSelUI : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Moves the panel by world position rather than localPosition, and restarts UIEffect's catch
    /// sequence at step 0.
    /// </summary>
    public void buhuoclick()
    {
        GameObject.Find("hero_back_black").GetComponent<Transform>().position = new Vector3(-2000,42,0);
        UIEffect.iCatchProStep = 0;
        print("buhuo");
    }
    public void yingzhanclick()
    {
        GameObject.Find("hero_back_black").GetComponent<RectTransform>().localPosition = new Vector3(-10, 26, 0);
        GameObject.Find("MeetHeroSel").GetComponent<RectTransform>().localPosition = new Vector3(-2000, -100, 0);
        GameObject.Find("yingzhan_back").GetComponent<RectTransform>().localPosition = new Vector3(22, 65, 0);
        yingzhaning.iStep = 0;
    }
    /// <summary>
    /// Hides the caught-hero panel, adds hero id 0 to the owned list and flags hero_list to
    /// rebuild.
    /// </summary>
    public void close_hero()
    {
        GameObject.Find("catchHero_back_black").GetComponent<Transform>().position = new Vector3(-2000, 42, 0);
        UIEffect.m_iEffectStep = 11;
        MainData.m_iHeroIDList.Add(0);
        hero_list.m_bUpdateList = true;
    }
}
