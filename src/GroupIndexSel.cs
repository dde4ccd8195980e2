/*
 * Splits the player's and the enemy's soldier counts from MainData into groups of at most
 * MainData.iGroupMax, builds the player's left-hand list of group items from a template object,
 * and fills up to five enemy slots with randomly drawn enemy groups. Start must run first, because
 * it allocates every GroupIndexInfor slot in the static arrays that the group builders and
 * GroupIndexSelUI write into. Update waits until bCt is set and more than 0.2 seconds have passed,
 * then clears bCt so the build runs once per init_date reset. Separately, whenever
 * TransportVel.iStep is 7, Update pops the front of m_iSelIndex into TransportVel's creation
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupIndexSel : MonoBehaviour
{
    /// <summary>
    /// Frame time gathered while bCt is set; it is zeroed by init_date and each time it passes 0.2
    /// seconds.
    /// </summary>
    public float     fCountTime = 0;

    /// <summary>
    /// Player groups written in order at position iGroupCount; GroupIndexSelUI reads them by the
    /// index parsed from a left item's name.
    /// </summary>
    public static GroupIndexInfor[]    m_sGroupIndexInfor=new GroupIndexInfor[100];
    /// <summary>
    /// Enemy counterpart, written by calculateGroup at position iGroupCountenm.
    /// </summary>
    public static GroupIndexInfor[]    m_sGroupIndexInfor_enm=new GroupIndexInfor[100];

    /// <summary>
    /// Next free slot in m_sGroupIndexInfor; static, so only init_date sets it back to 0.
    /// </summary>
    public static int 	iGroupCount=0;

    public int 	iGroupCountenm=0;

    /// <summary>
    /// While true, Update retries the one-time list build every 0.2 seconds; it is cleared as soon
    /// as the build starts.
    /// </summary>
    public static bool  bCt=true;

    /// <summary>
    /// Player group indices still to be handed to TransportVel, appended in group order and removed
    /// from the front in Update; the left list is also built from it.
    /// </summary>
    public static List<int>    m_iSelIndex=new List<int>();
    /// <summary>
    /// Enemy indices still free for the random draw into the right-hand enemy slots; each drawn
    /// entry is removed, so no group fills two slots.
    /// </summary>
    List<int>    m_iSelIndex_enm=new List<int>();

    /// <summary>
    /// Player's chosen slots; GroupIndexSelUI treats iIndex_sf == -1 as an empty slot.
    /// </summary>
    public static GroupIndexInfor[]    m_sGroupIndex_sf=new GroupIndexInfor[10];
    public static GroupIndexInfor[]    m_sGroupIndex_sf_enm=new GroupIndexInfor[10];

    GameObject List_right_enm;
    /// <summary>
    /// Template left-list item: the first entry uses it directly and later entries are clones of
    /// it.
    /// </summary>
    public static GameObject zr_itemback_0;
    GameObject LeftList;
    public static AudioSource m_AudioSource;
    // Start is called before the first frame update
    void Start()
    {
        GameObject temp=GameObject.Find("zr_Mask_glb");
        if(temp!=null)
        {
            m_AudioSource=temp.GetComponent<AudioSource>();
        }

        GameObject List_right_sd=GameObject.Find("List_right_sd");
        List_right_enm=GameObject.Find("List_right_enm");

        LeftList=GameObject.Find("LeftList");

        // Every slot is allocated up front so later code can assign fields straight away; the
        // bounds 100 and 10 match the array sizes.
        for(int i=0;i<100;i++)
        {
            m_sGroupIndexInfor[i]=new GroupIndexInfor();
            m_sGroupIndexInfor_enm[i]=new GroupIndexInfor();
        }
        for(int i=0;i<10;i++)
        {
            m_sGroupIndex_sf[i]=new GroupIndexInfor();
            m_sGroupIndex_sf_enm[i]=new GroupIndexInfor();
        }
        zr_itemback_0=GameObject.Find("zr_itemback_0");

    }

    /// <summary>
    /// Re-arms the one-time build in Update by zeroing the timer and both counters and setting bCt.
    /// </summary>
    public void init_date()
    {
        fCountTime=0;
        iGroupCount=0;
        iGroupCountenm=0;
        bCt=true;
    }

    /// <summary>
    /// For each of the 10 player kinds except tag toushiji, emits full groups of iGroupMax and then
    /// one remainder group. For example, iCount 250 with iGroupMax 100 gives 100, 100 and 50. An
    /// iCount of exactly 100 fails the strict test and becomes a single rest group of 100, and 0
    /// emits nothing.
    /// </summary>
    public void calculateGroup_self()
    {
        for(int i=0;i<10;i++)
        {
            int         iRest=0;
            int         iFullGroups=0;

            if(MainData.m_sSoldierKind[i].sTagName=="toushiji")
                continue;
            if(MainData.m_sSoldierKind[i].iCount>MainData.iGroupMax)
            {
                iFullGroups=MainData.m_sSoldierKind[i].iCount/MainData.iGroupMax;
                iRest=MainData.m_sSoldierKind[i].iCount-MainData.iGroupMax*iFullGroups;
            }
            else
            {
                iRest=MainData.m_sSoldierKind[i].iCount;
            }

            if(iFullGroups>0)
            {
                for(int j=0;j<iFullGroups;j++)
                {
                    m_sGroupIndexInfor[iGroupCount].sName=MainData.m_sSoldierKind[i].sKindName;
                    m_sGroupIndexInfor[iGroupCount].sTagName=MainData.m_sSoldierKind[i].sTagName;
                    m_sGroupIndexInfor[iGroupCount].iCount=MainData.iGroupMax;

                    // Each new index goes to both the local pick list and
                    // MainData.m_iListGroup_sd, so both use the same numbering.
                    m_iSelIndex.Add(iGroupCount);
                    MainData.m_iListGroup_sd.Add(iGroupCount);
                    iGroupCount++;
                }
            }
            if(iRest>0)
            {
                m_sGroupIndexInfor[iGroupCount].sName=MainData.m_sSoldierKind[i].sKindName;
                m_sGroupIndexInfor[iGroupCount].sTagName=MainData.m_sSoldierKind[i].sTagName;
                m_sGroupIndexInfor[iGroupCount].iCount=iRest;
                m_iSelIndex.Add(iGroupCount);
                MainData.m_iListGroup_sd.Add(iGroupCount);

                iGroupCount++;
            }
        }
    }
    /// <summary>
    /// Builds the player groups first, then repeats the same split for the 10 enemy kinds without
    /// the tag skip, writing to the _enm arrays and MainData.m_iListGroup_enmsd.
    /// </summary>
    void calculateGroup()
    {
        calculateGroup_self();

        for(int i=0;i<10;i++)
        {
            int         iRest=0;
            int         iFullGroups=0;
            if(MainData.m_sSoldierKindEnm[i].iCount>MainData.iGroupMax)
            {
                iFullGroups=MainData.m_sSoldierKindEnm[i].iCount/MainData.iGroupMax;
                iRest=MainData.m_sSoldierKindEnm[i].iCount-MainData.iGroupMax*iFullGroups;
            }
            else
            {
                iRest=MainData.m_sSoldierKindEnm[i].iCount;
            }
            if(iFullGroups>0)
            {
                for(int j=0;j<iFullGroups;j++)
                {
                    m_sGroupIndexInfor_enm[iGroupCountenm].sName=MainData.m_sSoldierKindEnm[i].sKindName;
                    m_sGroupIndexInfor_enm[iGroupCountenm].sTagName=MainData.m_sSoldierKindEnm[i].sTagName;
                    m_sGroupIndexInfor_enm[iGroupCountenm].iCount=MainData.iGroupMax;
                    MainData.m_iListGroup_enmsd.Add(iGroupCountenm);

                    m_iSelIndex_enm.Add(iGroupCountenm);
                    iGroupCountenm++;
                }
            }
            if(iRest>0)
            {
                m_sGroupIndexInfor_enm[iGroupCountenm].sName=MainData.m_sSoldierKindEnm[i].sKindName;
                m_sGroupIndexInfor_enm[iGroupCountenm].sTagName=MainData.m_sSoldierKindEnm[i].sTagName;
                m_sGroupIndexInfor_enm[iGroupCountenm].iCount=iRest;
                MainData.m_iListGroup_enmsd.Add(iGroupCountenm);
                m_iSelIndex_enm.Add(iGroupCountenm);
                iGroupCountenm++;
            }
        }
    }
    void Update()
    {
        if(bCt==true)
        {
            fCountTime+=Time.deltaTime;
            if(fCountTime>0.2f)
            {
                fCountTime=0;
                // If the template item does not exist yet, bCt stays true and this check repeats
                // every 0.2 seconds.
                if(zr_itemback_0!=null)
                {
                    bCt=false;
                    calculateGroup();
                    float       fdl=120;

                    // First sized for every group at 125 units each; it is resized below to the
                    // count actually shown.
                    LeftList.GetComponent<RectTransform>().sizeDelta=new Vector2(310,m_iSelIndex.Count*125);
                    float       fx=m_iSelIndex.Count*122f/2f-50;

                    int         index=0;
                    for(int i=0;i<m_iSelIndex.Count;i++)
                    {
                        // Entries whose name equals this literal get no list item, so index counts
                        // only displayed items.
                        if(m_sGroupIndexInfor[m_iSelIndex[i]].sName=="投石机")
                            continue;
                        GameObject obj_clone;
                        if(i==0)
                        {
                            obj_clone=zr_itemback_0;
                        }
                        else
                        {
                            obj_clone=Instantiate(zr_itemback_0);
                        }
                        // When m_iSelIndex starts empty its entries are 0, 1, 2 in order, so this
                        // suffix equals the group index that GroupIndexSelUI.LeftSelClick parses
                        // back.
                        obj_clone.name="zr_itemback_"+i;
                        obj_clone.transform.SetParent(LeftList.transform);
                        obj_clone.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);

                        obj_clone.transform.Find("name_text").GetComponent<Text>().text=m_sGroupIndexInfor[m_iSelIndex[i]].sName;
                        obj_clone.transform.Find("num").GetComponent<Text>().text=m_sGroupIndexInfor[m_iSelIndex[i]].iCount.ToString();

                        // Shows the group size as a fraction of a full group; 50 of 100 gives 0.5.
                        obj_clone.transform.Find("zr_cout_fill").GetComponent<Image>().fillAmount=(float)m_sGroupIndexInfor[m_iSelIndex[i]].iCount/MainData.iGroupMax;

                        // The icon path is built from the tag; Resources.Load returns null when no
                        // such asset exists.
                        Sprite sp_back=Resources.Load("image/bg_icon_"+m_sGroupIndexInfor[m_iSelIndex[i]].sTagName ,typeof(Sprite)) as Sprite;
                        obj_clone.transform.Find("zr_icon_item").GetComponent<Image>().sprite=sp_back;

                        fx-=fdl;
                        index++;
                    }

                    LeftList.GetComponent<RectTransform>().sizeDelta=new Vector2(310,index*125);

                    Sprite sp_back_0;
                    string sp_bj;


                    for(int i=0;i<5;i++)
                    {
                        Transform temp=List_right_enm.transform.Find("zr_right_enm_item_"+i);
                        if(temp!=null)
                        {
                            if(m_iSelIndex_enm.Count>0)
                            {
                                // The integer Random.Range excludes its upper bound, so num is
                                // always a valid position.
                                int num=Random.Range(0,m_iSelIndex_enm.Count);
                                m_sGroupIndex_sf_enm[i].iCount=m_sGroupIndexInfor_enm[m_iSelIndex_enm[num]].iCount;
                                m_sGroupIndex_sf_enm[i].sName=m_sGroupIndexInfor_enm[m_iSelIndex_enm[num]].sName;
                                m_sGroupIndex_sf_enm[i].sTagName=m_sGroupIndexInfor_enm[m_iSelIndex_enm[num]].sTagName;

                                sp_bj="image/flag_enm";

            
                                temp.transform.Find("name_text").GetComponent<Text>().text=m_sGroupIndex_sf_enm[i].sName;
                                temp.transform.Find("num").GetComponent<Text>().text=m_sGroupIndex_sf_enm[i].iCount.ToString();
                                temp.transform.Find("zr_enm_cout_fill_right").GetComponent<Image>().fillAmount=(float)m_sGroupIndex_sf_enm[i].iCount/MainData.iGroupMax;
                                sp_back_0=Resources.Load(sp_bj+m_sGroupIndex_sf_enm[i].sTagName.Replace("enm_",""),typeof(Sprite)) as Sprite;
                                temp.transform.Find("icon").GetComponent<Image>().sprite=sp_back_0;
                                // The drawn position is removed from both lists, which were
                                // appended in the same order, so each enemy group is shown at most
                                // once.
                                m_iSelIndex_enm.RemoveAt(num);
                                MainData.m_iListGroup_enmsd.RemoveAt(num);
                            }
                            else
                            {
                                // Once the enemy groups run out, the remaining slots are moved far
                                // off screen instead of being deactivated.
                                temp.GetComponent<RectTransform>().anchoredPosition=new Vector2(10000,-10000);
                            }
                        }
                    }
                }
            }
        }

        // Runs every frame regardless of bCt, so one group is consumed per frame for as long as
        // iStep stays 7.
        if(m_iSelIndex.Count>0)
        {
            if(TransportVel.iStep==7)
            {
                callTransVel.m_bAuto=true;

                TransportVel.m_CreatCount=m_sGroupIndexInfor[m_iSelIndex[0]].iCount;
                TransportVel.m_sNowTag=m_sGroupIndexInfor[m_iSelIndex[0]].sTagName;
                
                m_iSelIndex.RemoveAt(0);
                
            }
        }

    }

    /// <summary>
    /// Data for one group. In a chosen slot, iIndex_sf holds the filling group's index in
    /// m_sGroupIndexInfor, or -1 when the slot is empty.
    /// </summary>
    public class GroupIndexInfor
    {
        public  int     iCount;
        public  string  sName;

        
        public  string  sTagName;

        public  int     iIndex_sf;
        public  bool    bSel;
        public  GroupIndexInfor()
        {
            iCount=0;
            sName="";
            bSel=false;

            iIndex_sf=-1;
        }
    }
}
