/*
 * Drives one catapult through a per-frame state machine held in iStepThrow. Setting it to 0
 * requests a throw, which fires only when reload is done and the group's shared ammunition count
 * in op_soldier.sGroupState is above zero. A throw clones the bullet_tsq scene object as a child,
 * hides the stone, swings the arm 10 degrees per frame and then back 1 degree per frame, restores
 * the pose, waits five seconds and ends at 5. Update also runs the reload timer and paints its
 * progress on the group's icon. Start must run first to find the arm, the stone and the bullet
 * template.
 */
using System.Collections.Generic;
using UnityEngine;

public class toushiqi : MonoBehaviour
{
    /// <summary>
    /// -1 is idle and 0 requests a throw, then the value moves through 1, 10, 2, 3, 4 and 5. Most
    /// steps advance once per frame, so the animation speed follows the frame rate.
    /// </summary>
    public int iStepThrow = -1;
    public Vector3 vShootTarget;
    List<GameObject> objBall;
    float fCountShoot;
    float freLoadCount = 0;
    bool breLoadok = true;
    public Vector3 vShootTargetNext;
    float fRotateganggan;
    GameObject gbganggan;
    GameObject gbStone;
    Vector3 vpStone;
    /// <summary>
    /// Stays -1 until the first throw request resolves it from this object's name.
    /// </summary>
    public int iGroupIndex = -1;
    // Use this for initialization
    void Start()
    {
        objBall = new List<GameObject>();
        // The template is found by name once; each throw clones it.
        bullet_tsq = GameObject.Find("bullet_tsq");
        foreach (Transform child in transform)
        {
            if (child.name == "toushiji_ganggan")
            {
                gbganggan = child.gameObject;
            }
            if (child.name == "toushiji_stone")
            {
                gbStone = child.gameObject;
                // The stone's world position is kept so the stone can be hidden and later put back
                // exactly.
                vpStone = child.transform.position;
            }
        }
    }
    GameObject bullet_tsq;
    // Update is called once per frame
    void Update()
    {
        // The timer runs only after a shot has cleared breLoadok.
        if (!breLoadok)
        {
            freLoadCount += Time.deltaTime;
            // With tsjfreLoadMax 3, the timer passes 3 after just over three seconds, so it resets
            // and the icon turns back to its normal colours.
            if (freLoadCount > MainData.tsjfreLoadMax)
            {
                freLoadCount = 0;
                breLoadok = true;
                if (iGroupIndex != -1)
                {
                    op_soldier.sGroupState[iGroupIndex].gbflag_Icon.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                    op_soldier.sGroupState[iGroupIndex].gbflag_Icon.transform.Find("ProCenter_reLoad").GetComponent<UnityEngine.UI.Image>().color = new Color(9f / 255f, 56f / 255f, 7f / 255f);
                }
            }
            else
            {
                if(iGroupIndex != -1)
                {
                    op_soldier.sGroupState[iGroupIndex].gbflag_Icon.GetComponent<UnityEngine.UI.Image>().color = new Color(109f / 255f, 109f / 255f, 109f / 255f);
                    // The elapsed fraction drives the fill, so 1.5 of 3 seconds gives 0.5.
                    float fReloadPart = (freLoadCount / MainData.tsjfreLoadMax);
                    op_soldier.sGroupState[iGroupIndex].gbflag_Icon.transform.Find("ProCenter_reLoad").GetComponent<UnityEngine.UI.Image>().color = new Color(165f / 255f, 1, 160f / 255f);
                    op_soldier.sGroupState[iGroupIndex].gbflag_Icon.transform.Find("ProCenter_reLoad").GetComponent<UnityEngine.UI.Image>().fillAmount = fReloadPart;
                    // With no ammunition left, reload ends at once, so the next request goes
                    // straight to the warning branch.
                    if (op_soldier.sGroupState[iGroupIndex].iArrowCountMax <= 0)
                    {
                        breLoadok = true;
                    }
                }
            }            
        }
        if (breLoadok && iStepThrow == 0)
        {
            if (iGroupIndex == -1)
            {
                // For a name like "a_2", the second part is parsed and offset by iTsjGroupFrom. A
                // name with no underscore or a non-numeric part throws here.
                string[] subName = this.name.Split('_');
                iGroupIndex = int.Parse(subName[1]);
                iGroupIndex = op_soldier.iTsjGroupFrom + iGroupIndex;
            }
            if(op_soldier.sGroupState[iGroupIndex].iArrowCountMax > 0)
            {
                Vector3 vStoneNow = this.transform.Find("toushiji_stone").transform.position;
                GameObject gbFlyStone = GameObject.Instantiate(bullet_tsq);
                gbFlyStone.name = "toushiqirel";
                Flytoushiqi script = gbFlyStone.GetComponent<Flytoushiqi>();
                // The shot starts 3 units ahead of the stone at a fixed height of 5, while the
                // clone itself sits at the stone.
                script.vShootFrom = vStoneNow + transform.forward * 3;
                script.vShootFrom.y = 5;
                gbFlyStone.transform.parent = this.transform;
                gbFlyStone.transform.position = vStoneNow;
                script.iShootStep = 0;
                script.vShootTargetNext = vShootTargetNext;
                // Clearing breLoadok and leaving step 0 together keeps the unit from firing again
                // before it reloads.
                breLoadok = false;
                iStepThrow = 1;
                op_soldier.sGroupState[iGroupIndex].iArrowCountMax--;
            }
            else
            {
                GameObject textObj = GameObject.Instantiate(op_soldier.fly_tip_text);
                textObj.transform.SetParent(op_soldier.canvas.transform);
                textObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                textObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, 0, 0);
                textObj.GetComponent<UnityEngine.UI.Text>().text = "弹药不足!";
                TextMovedByDOTween script = textObj.GetComponent<TextMovedByDOTween>();
                script.fcount = 1;
                script.fShowTime = 1;

                // Going back to idle shows the warning once per request.
                iStepThrow = -1;
            }
        }
        if (iStepThrow == 1)
        {
            iStepThrow = 10;
            Vector3 vHidePos = vpStone;
            // The stone is dropped far below the scene to hide it while the arm swings.
            vHidePos.y = -1000;
            gbStone.transform.position = vHidePos;
        }
        
        if(iStepThrow == 10)
        {
            // The arm rotates on 10 frames, 100 degrees in all, before this branch switches to the
            // return swing.
            fRotateganggan += 10;
            if (fRotateganggan > 100)
            {
                iStepThrow = 2;
                fRotateganggan = 0;
            }
            else
                gbganggan.transform.Rotate(new Vector3(-10, 0, 0));
        }
        if (iStepThrow == 2)
        {
            // Step 2 only passes through to step 3.
            iStepThrow = 3;
        }
        if (iStepThrow == 3)
        {
            // The arm turns back 1 degree per frame for 90 frames, then snaps to a fixed local
            // rotation whatever the total, and the stone returns.
            fRotateganggan++;
            if (fRotateganggan > 90)
            {
                fCountShoot = 0;
                fRotateganggan = 0;
                iStepThrow = 4;
                gbganggan.transform.localRotation = Quaternion.Euler(0,180, 0);
                gbStone.transform.position = vpStone;
            }
            else
                gbganggan.transform.Rotate(new Vector3(1,0,0)) ;
        }
        if (iStepThrow == 4)
        {
            // After a five-second pause the step becomes 5, which this script never handles, so
            // the unit stays there until iStepThrow is set from outside.
            fCountShoot += Time.deltaTime;
            if(fCountShoot > 5)
            {
                fCountShoot = 0;
                fRotateganggan = 0;
                iStepThrow = 5;
            }
        }
    }
}
