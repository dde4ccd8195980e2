/*
 * Locates the main actor and the flashing fight-area object, records that object's material colour
 * and sets its flash speed to 5; each frame while iStep is 0 it counts time in half-second cycles.
 */
using UnityEngine;

//战斗区域
public class FightArea : MonoBehaviour {

	private float fCheckCount;
	bool bStartFight;
	GameObject gbMainActor;
	GameObject gbFightArea_flash;
	void Start ()
    {
        gbMainActor = GameObject.Find("MainActor");
		gbFightArea_flash = GameObject.Find("FightArea_flash");
		oldColor = gbFightArea_flash.GetComponent<Renderer> ().material.color;
		gbFightArea_flash.GetComponent<flashEffect> ().fFlashSpeed = 5;
	}
	Color sColorYL = new Color(1,1,0);
	float AlphaValue = 1;
    float fattackMove;
    bool battackdir;
	Color oldColor;
    void Update ()
    {
		if (iStep == 0) {
			fCheckCount += Time.deltaTime;
			// Subtracting nothing carries over: the counter restarts at 0, not at the overshoot.
			if (fCheckCount > 0.5f) {
				fCheckCount = 0;
			}
		}
	}


	float time = 0;
	bool state = false;
	int iStep;
	
}
