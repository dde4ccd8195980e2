/*
 * Runs a frame-by-frame state machine on the static iStepMap: step 10 sets Main.istate and moves
 * to step 0, step 0 collects the grid cells inside a margin, and step 1 lowers those cells'
 * GridSub_ objects each frame.
 */
using UnityEngine;
using DG.Tweening;       //需要引用的命名空间

public class fightMap : MonoBehaviour
{
	private int iScrGridWidth = 7;
	private int iScrGridHeight = 13;
	private int iLeft = 1;
	private int iTop = 2;
	private int[]  iszGrid = new int[2000];
	private int iGridCount;
	private float fPosDown;

	public static int iStepMap = -1;

	// Use this for initialization
	void Start ()
    {
		iStepMap = 100;
	}
	
	// Update is called once per frame
	void Update ()
    {
		//其他玩家数据初始化完毕
		if (iStepMap == 10)
        {
			Main.istate = 1;
			iStepMap = 0;
		}

		//初始化位置
		if (iStepMap == 0)
        {
			int iGridIndex = 0;
			for (int i = 0; i < Main.iWidth; i++)
			{
				for (int j = 0; j < Main.iHeight; j++)
				{
					//向下沉
					if(i > iLeft - 1 && j > iTop - 1 && i < iScrGridWidth - iLeft && j < iScrGridHeight - iTop)
                    {
						iszGrid[iGridCount] = iGridIndex;
						iGridCount++;
					}
					iGridIndex++;
				}
			}
			iStepMap = 1;
			fPosDown = 0f;
		}

		//开始向下沉
		if (iStepMap == 1)
		{
			fPosDown += Time.deltaTime * 0.5f;
			for (int i = 0; i < iGridCount; i++)
			{
				//向下沉
				if (fPosDown < 2000f)
				{
					int iGridIndex = iszGrid[i];
					GameObject.Find("GridSub_" + iGridIndex).transform.position = 
						new Vector3(GameObject.Find("GridSub_" + iGridIndex).transform.position.x, GameObject.Find("GridSub_" + iGridIndex).transform.position.y - Time.deltaTime * 0.5f, GameObject.Find("GridSub_" + iGridIndex).transform.position.z);
				}
				else
				{
					iStepMap = 2;
				}
			}
		}
	}
}
