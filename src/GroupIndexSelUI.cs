/*
 * Handles clicks on the player's left-list group items and on the right-hand chosen slots, moving
 * groups into and out of the slots in GroupIndexSel.m_sGroupIndex_sf and counting them in
 * MainData.iSf_Sel_count, with a limit of five. Each component finds its index by splitting its
 * own GameObject name on underscores, so left items must be named zr_itemback_N and right slots
 * zr_right_item_N. A slot is shown by moving it to an on-screen x and hidden by moving it to x
 * -10000; Update hides every empty slot once. A press timer started by ms_down lets LeftSelClick
 * ignore long presses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GroupIndexSelUI : MonoBehaviour
{
    /// <summary>
    /// True while this left item's group sits in a chosen slot; RightSelClick clears it on the
    /// matching left item.
    /// </summary>
    public bool bSel;

    bool        bSelLeft=false;
    GameObject  List_right_sd;
    GameObject  start_fight;

    bool        bhide;
    /// <summary>
    /// 0 means no press; ms_down sets 1 and Update then adds frame time, so the value is 1 plus the
    /// seconds held.
    /// </summary>
    float       fDown=0;
    public static GameObject cloneSp_text_full;
    void Start()
    {
        List_right_sd=GameObject.Find("List_right_sd");
        start_fight=GameObject.Find("start_fight");
    }

    // Update is called once per frame
    void Update()
    {
        if(fDown>0)
        {
            fDown+=Time.deltaTime;
        }

        // Runs once, on the first frame List_right_sd exists, hiding every slot whose iIndex_sf is
        // -1.
        if(!bhide)
        {
            if(List_right_sd!=null)
            {
                bhide=true;
                for(int i=0;i<10;i++)
                {
                    if(GroupIndexSel.m_sGroupIndex_sf[i].iIndex_sf==-1)
                    {
                        Transform temp=List_right_sd.transform.Find("zr_right_item_"+i);
                        if(temp!=null)
                        {
                            Vector2 vc_sd = temp.GetComponent<RectTransform>().anchoredPosition;
                            temp.GetComponent<RectTransform>().anchoredPosition=new Vector2(-10000,vc_sd.y);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splitting zr_right_item_N yields N at position 3; that slot's iIndex_sf gives the group,
    /// whose left item is then found by its name zr_itemback_&lt;group&gt; and reset.
    /// </summary>
    public void RightSelClick()
    {
        SendMessage("StartEffect");
        string name_s=this.name;
        MainData.iSf_Sel_count--;
        string[] list_temps=name_s.Split('_');
        int index=GroupIndexSel.m_sGroupIndex_sf[int.Parse(list_temps[3])].iIndex_sf;

        GroupIndexSel.m_sGroupIndexInfor[index].bSel=false;

        Sprite sp_back=Resources.Load("image/zr_Leftlist_item_back",typeof(Sprite)) as Sprite;
        GameObject back0=GameObject.Find("zr_itemback_"+index);
        back0.GetComponent<Image>().sprite=sp_back;
        back0.GetComponent<GroupIndexSelUI>().bSel=false;

        GroupIndexSel.m_sGroupIndex_sf[int.Parse(list_temps[3])].iIndex_sf=-1;

        Vector2 vc_sd = GetComponent<RectTransform>().anchoredPosition;
        GetComponent<RectTransform>().anchoredPosition=new Vector2(-10000,vc_sd.y);

        // The label shows free slots as 5 minus the filled count.
        GameObject.Find("zr_sel_cout").GetComponent<Text>().text=(5-MainData.iSf_Sel_count).ToString();

        GroupIndexSel.m_AudioSource.clip=(AudioClip)Resources.Load("audio/bt_1",typeof(AudioClip));
        GroupIndexSel.m_AudioSource.Play();
    }

    public void ms_down()
    {
        fDown=1;
    }
    public void ms_up()
    {
    }

    public void LeftSelClick()
    {
        // Because fDown starts at 1, a press held longer than 0.25 seconds is not treated as a
        // click; it only resets the timer.
        if(fDown>1.25f)
        {
            fDown=0;
            return;
        }
        fDown=0;
        SendMessage("StartEffect");
        GroupIndexSel.m_AudioSource.clip=(AudioClip)Resources.Load("audio/bt_0",typeof(AudioClip));
        GroupIndexSel.m_AudioSource.Play();
        string name_s=this.name;
        string[] list_temps=name_s.Split('_');
        // Position 2 of zr_itemback_N is N, the group index.
        int index=int.Parse(list_temps[2]);
        if(!bSel)
        {
            if(5-MainData.iSf_Sel_count>0)
            {
                Sprite sp_back=Resources.Load("image/zr_Leftlist_item_back_sel",typeof(Sprite)) as Sprite;
                this.gameObject.GetComponent<Image>().sprite=sp_back;

                print("aaaaa");

                

                // Copies the group into the first empty slot among ten, shows that slot on screen
                // and bumps the filled count.
                for(int i=0;i<10;i++)
                {
                    if(GroupIndexSel.m_sGroupIndex_sf[i].iIndex_sf==-1)
                    {
                        GroupIndexSel.m_sGroupIndex_sf[i].iCount=GroupIndexSel.m_sGroupIndexInfor[index].iCount;
                        GroupIndexSel.m_sGroupIndex_sf[i].sName=GroupIndexSel.m_sGroupIndexInfor[index].sName;

                        GroupIndexSel.m_sGroupIndex_sf[i].sTagName=GroupIndexSel.m_sGroupIndexInfor[index].sTagName;

                        GroupIndexSel.m_sGroupIndex_sf[i].iIndex_sf=index;

                        Transform temp=List_right_sd.transform.Find("zr_right_item_"+i);
                        if(temp!=null)
                        {
                            Vector2 vc_sd = temp.GetComponent<RectTransform>().anchoredPosition;
                            temp.GetComponent<RectTransform>().anchoredPosition=new Vector2(-35.6f,vc_sd.y);
                            
                            temp.transform.Find("name_text").GetComponent<Text>().text=GroupIndexSel.m_sGroupIndexInfor[index].sName;
                            temp.transform.Find("num").GetComponent<Text>().text=GroupIndexSel.m_sGroupIndexInfor[index].iCount.ToString();
                            
                            temp.transform.Find("zr_cout_fill_right").GetComponent<Image>().fillAmount=(float)GroupIndexSel.m_sGroupIndexInfor[index].iCount/MainData.iGroupMax;

                            sp_back=Resources.Load( "image/flag_"+GroupIndexSel.m_sGroupIndexInfor[index].sTagName+"_0",typeof(Sprite)) as Sprite;
                            temp.transform.Find("icon").GetComponent<Image>().sprite=sp_back;

                            temp.SendMessage("StartEffect");
                        }

                        
                        MainData.iSf_Sel_count++;
                        GameObject.Find("zr_sel_cout").GetComponent<Text>().text=(5-MainData.iSf_Sel_count).ToString();
                        
                        break;
                    }
                }
                bSel=true;
            }
            // This is checked after a pick, so the fifth pick shows the full-team tip at once;
            // clicking an unselected item while the team is full also lands here.
            if(5-MainData.iSf_Sel_count<=0)
            {
                // A tip is cloned from op_soldier.fly_tip_text under canvas_0 and kept for one
                // second through TextMovedByDOTween's fields.
                cloneSp_text_full=Instantiate(op_soldier.fly_tip_text);
                cloneSp_text_full.transform.SetParent(op_soldier.canvas_0.transform);
                cloneSp_text_full.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                cloneSp_text_full.GetComponent<RectTransform>().anchoredPosition=new Vector3(27,0,0);
                cloneSp_text_full.GetComponent<Text>().text="队伍已满,请点击开战!";

                TextMovedByDOTween temp=cloneSp_text_full.GetComponent<TextMovedByDOTween>();
                temp.fShowTime=1f;
                temp.fcount=1;

                GroupIndexSel.m_AudioSource.clip=(AudioClip)Resources.Load("audio/sel_ok",typeof(AudioClip));
                GroupIndexSel.m_AudioSource.Play();

                start_fight.SendMessage("StartEffect");

            }
        }
        else
        {
            // Deselect: frees the slot holding this group index, hides it and lowers the filled
            // count.
            Sprite sp_back=Resources.Load("image/zr_Leftlist_item_back",typeof(Sprite)) as Sprite;
            this.gameObject.GetComponent<Image>().sprite=sp_back;

            for(int i=0;i<10;i++)
            {
                if(GroupIndexSel.m_sGroupIndex_sf[i].iIndex_sf==index)
                {
                    GroupIndexSel.m_sGroupIndex_sf[i].iIndex_sf=-1;

                    Transform temp=List_right_sd.transform.Find("zr_right_item_"+i);
                    if(temp!=null)
                    {
                        Vector2 vc_sd = temp.GetComponent<RectTransform>().anchoredPosition;
                        temp.GetComponent<RectTransform>().anchoredPosition=new Vector2(-10000,vc_sd.y);
                    }

                    MainData.iSf_Sel_count--;
                    GameObject.Find("zr_sel_cout").GetComponent<Text>().text=(5-MainData.iSf_Sel_count).ToString();
                    break;
                }
            }
            bSel=false;
        }
    }
}
