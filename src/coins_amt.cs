/*
 * While bRt is true, swaps the Image's sprite to the next of frames c_0 to c_7 from Resources
 * every 0.03 s or more, sizing the rect to that frame's iSzWd width and a height of 68.
 */
using UnityEngine;
using UnityEngine.UI;

public class coins_amt : MonoBehaviour {

	float fCount;
	int[] iSzWd = new int[10];

	int iAdd;
	RectTransform rect;
	public bool bRt;

	void Start () {
		iSzWd[0] = 70;
		iSzWd[1] = 65;
		iSzWd[2] = 46;
		iSzWd[3] = 40;
		iSzWd[4] = 18;
		iSzWd[5] = 40;
		iSzWd[6] = 46;
		iSzWd[7] = 65;

		bRt = false;
		rect = GetComponent<RectTransform>();
	}

	void Update () {
		if (bRt) {
			fCount += Time.deltaTime;
			if (fCount > 0.03f) {
				fCount = 0;
				// Wraps after index 7, so only eight of the ten iSzWd slots are ever read.
				if (iAdd > 7) {
					iAdd = 0;

				}
				Sprite mn=Resources.Load("image/coins/c_"+iAdd,typeof(Sprite))  as Sprite;
				GetComponent<Image> ().sprite = mn;
				rect.sizeDelta = new Vector2 (iSzWd [iAdd], 68);
				iAdd++;
			}
		}
	}
}
