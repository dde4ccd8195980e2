/*
 * Plays the same staged pop-in as the text effect on an element without a Text component. Setting
 * vFrom and then iShowOkStep to 10 places it over that world position. Stage 0 stretches x by 80 *
 * deltaTime and snaps to 15.5. Stage 2 ends at zero scale, and after a 1.5 s wait the object and
 * its children are destroyed; there is no fade stage.
 */
using UnityEngine;
using UnityEngine.UI;
public class TeamkillEffectImage : MonoBehaviour {
	private float fScaleCount;
	private int iScalStep;
	public Vector2 offset = new Vector2 (0, 0);
	private float fShowOkStepCt = 0f;
	float[] m_fRotateCount = new float[2];
	public int iShowOkStep = -1;
	private GameObject gbMainActor;
	private float fShowOkSc = 1f;
	public Vector3 vFrom;
	Vector3 vTempTarget;
	private GameObject gbtech_3;
	// Use this for initialization
	void Start () {
		GetComponent<RectTransform> ().localPosition = new Vector2 (20000f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		// The world point is mapped as in the text effect: the offset from screen centre is scaled
		// to canvas size and raised by 80.
		if (iShowOkStep == 10) {
			iShowOkStep = 0;
			Vector2 csize = op_soldier.canvas.GetComponent<RectTransform> ().sizeDelta;
			Vector2 viewPos = Camera.main.WorldToScreenPoint (vFrom);
			Vector2 ShowPos;
			ShowPos.x = viewPos.x - Screen.width / 2;
			ShowPos.y = viewPos.y - Screen.height / 2;
			Vector2 ShowPos_new ;
			ShowPos_new.x = ShowPos.x / Screen.width * csize.x;
			ShowPos_new.y = ShowPos.y / Screen.height * csize.y;
			GetComponent<RectTransform> ().localPosition = new Vector3 (ShowPos_new.x, ShowPos_new.y + 80f, 0f);
		}

		if (iShowOkStep == 0) {
			fShowOkStepCt += Time.deltaTime;
			// The increment uses only the current frame's deltaTime, so the grow and shrink speed
			// depends on frame rate.
			if (fShowOkStepCt > 0.015f) {
				fShowOkStepCt = 0f;
				fShowOkSc += Time.deltaTime * 8f;
				gameObject.GetComponent<RectTransform> ().localScale =new Vector3(fShowOkSc + (80f * Time.deltaTime), fShowOkSc , fShowOkSc );
				if (fShowOkSc > 2f) {
					gameObject.GetComponent<RectTransform> ().localScale =new Vector3( 15.5f , 1.2f , 1.2f );
					iShowOkStep = 1;
					fShowOkStepCt = 0f;
				}
			}
		}
		if (iShowOkStep == 1) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 0.01f) {
				fShowOkStepCt = 0f;
				fShowOkSc -= Time.deltaTime * 8f;
				gameObject.GetComponent<RectTransform> ().localScale =new Vector3(fShowOkSc , fShowOkSc , fShowOkSc );
				if (fShowOkSc < 0.6f) {
					gameObject.GetComponent<RectTransform> ().localScale =new Vector3( 1f , 0.8f , 0.8f );
					iShowOkStep = 2;
					fShowOkStepCt = 0f;
				}
			}
		}
		if (iShowOkStep == 2) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 0.01f) {
				fShowOkStepCt = 0f;
				fShowOkSc += Time.deltaTime * 8f;
				gameObject.GetComponent<RectTransform> ().localScale =new Vector3(fShowOkSc , fShowOkSc , fShowOkSc );
				if (fShowOkSc > 1.2f) {
					// Zero scale hides the element for the final wait.
					gameObject.GetComponent<RectTransform> ().localScale =new Vector3(0f,0f,0f );
					iShowOkStep = 3;
					fShowOkStepCt = 0f;
				}
			}
		}
		if (iShowOkStep == 3) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 1.5f) {
				fShowOkStepCt = 0f;
				iShowOkStep = 1000;
				// Destroys from the last child down, so removals do not shift the indexes still to
				// visit.
				for (int i = transform.childCount - 1; i >= 0; i--) {
					DestroyImmediate (transform.GetChild (i).gameObject);
				}
				DestroyImmediate (transform.gameObject);
			}
		}
	}
}
