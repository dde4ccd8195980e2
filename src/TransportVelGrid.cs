/*
 * Runs a carrier through a sequence keyed on the static iTrvStep. It appears 20 units right of the
 * grid cell TouchManager.iNowAtGrid_Real, drives to it and takes over the CubeMan_ objects. It
 * then waits one second, resets MainData.iCubeManMaxTemp to 1, drives 30 units left and drops its
 * cargo. Step -1 matches no branch, so the carrier idles until iTrvStep is set back to 0.
 */
using UnityEngine;

public class TransportVelGrid : MonoBehaviour {
	float fMoveSpeed=8.0f;
	float fcountMove;
	public static int iTrvStep=0;
	public static int iNowAtGrid=-1;
	public static Vector3 vCenter;
	public static Transform Trans;
	GameObject CubeManGroup;
	int iTempVelManFrom;
	int iTempVelManTo;
	// Use this for initialization
	void Start () {
		iTrvStep=0;
		Trans = this.transform;
		CubeManGroup = GameObject.Find ("CubeManGroup");
		iTempVelManFrom = 1;
		this.transform.position = new Vector3(1000f,-100f,0f);
	}
	
	// Update is called once per frame
	void Update () {
		if(iTrvStep==0)
		{
			// Starts only when more than 60 are waiting past iTempVelManFrom. With that index at
			// 1, iCubeManMaxTemp must be at least 62.
			if ((MainData.iCubeManMaxTemp - iTempVelManFrom) > 60) {
				vCenter = Main.gbGrid [TouchManager.iNowAtGrid_Real].transform.position;
				vCenter.y = 3.5f;
				Vector3 vRight = new Vector3 (1f, 0f, 0f);
				iTrvStep = 1;
				this.transform.position = vCenter+vRight*20f;
			}
			else
			{
				iTrvStep = -1;
			}
		}
		// The steps are separate ifs, not else-ifs, so moving from step 0 to step 1 also runs the
		// first move in that same frame.
		if(iTrvStep==1)
		{
			this.transform.position = Vector3.MoveTowards(this.transform.position,vCenter,fMoveSpeed*Time.deltaTime);
			if(Vector3.Distance(this.transform.position,vCenter)<3f)
			{
				iTrvStep=3;
				// The bound excludes iCubeManMaxTemp itself. Removing the CubeMan component stops
				// each object's own behaviour before it is reparented and scattered within one
				// unit of the carrier.
				for (int i = iTempVelManFrom; i < MainData.iCubeManMaxTemp; i++) {
					Transform tf = CubeManGroup.transform.Find ("CubeMan_" + i.ToString ());
					GameObject gb = tf ? tf.gameObject : null;
					if (gb) {
						Destroy (gb.GetComponent<CubeMan> ());
						gb.transform.parent=this.transform;
						gb.transform.position=this.transform.position+new Vector3(UnityEngine.Random.Range(-1.0f,1.0f),0,UnityEngine.Random.Range(-1.0f,1.0f));
					}
				}
				iTempVelManTo=MainData.iCubeManMaxTemp;

				print ("aaaaaaaaaaaa");
			}
		}
		if(iTrvStep==3)
		{
			fcountMove = fcountMove + Time.deltaTime;
			if(fcountMove >1.0f)
			{
				fcountMove = 0.0f;
				MainData.iCubeManMaxTemp=1;
				iTrvStep=5;
			}
		}
		if(iTrvStep==5)
		{
			Vector3 vRight = new Vector3 (-1f, 0f, 0f);
			Vector3 vtempLeft=vCenter+vRight*30f;
			this.transform.position = Vector3.MoveTowards(this.transform.position,vtempLeft,fMoveSpeed*Time.deltaTime);
			if(Vector3.Distance(this.transform.position,vtempLeft)<3f)
			{
				iTrvStep=-1;
				print ("车到达终点");
				this.transform.position = new Vector3(1000f,-100f,0f);
				iTempVelManFrom=1;
				// Runs backwards because each DestroyImmediate removes a child at once, which
				// would shift the indices still to be visited. The Quad child is kept.
				for (int i = this.transform.childCount - 1; i >= 0; i--) {
					if (this.transform.GetChild (i).name != "Quad") {
						DestroyImmediate (this.transform.GetChild (i).gameObject);
					}
				}
			}
		}
	}
}
