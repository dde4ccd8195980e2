/*
 * Pans the main map from single-finger touches each frame, clamps its world position to a fixed
 * rectangle, and lets the map coast after a drag with a shrinking step. Start finds the city
 * menus, the three lists and the audio source by scene name. Update, OnClick and OnDrag then share
 * these objects and do nothing while any list has moved away from x -2000. A tap parks both city
 * menus at x 10000 and plays a sound, and any drag step parks them there too.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class map_op : MonoBehaviour, IDragHandler
{
    private void Awake()
    {
        this.curRecTran = base.transform.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Runs only while all three lists rest at x -2000. Menu positions are rounded before the test,
    /// so a menu within half a unit of x 10000 counts as already closed and no sound plays.
    /// </summary>
    public void OnClick()
    {
        if (this.soldierList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.bqShopList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.warpList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (Math.Round(this.gbMenuback_red.transform.position.x) != 10000.0 || Math.Round(this.gbMenuback_blue.transform.position.x) != 10000.0)
        {
            // A sound that is still playing is not interrupted and no new clip is loaded, but the
            // menus are still moved.
            if (!map_op.m_AudioSource.isPlaying)
            {
                map_op.m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                map_op.m_AudioSource.Play();
            }
            this.gbMenuback_red.transform.position = new Vector3(10000f, 0f, 0f);
            this.gbMenuback_blue.transform.position = new Vector3(10000f, 0f, 0f);
        }
    }

    /// <summary>
    /// Applies the same three-list guard as OnClick and Update and does nothing past it, because
    /// panning is read from raw touches in Update.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (this.soldierList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.bqShopList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.warpList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
    }

    private void Start()
    {
        // The bounds work out to x from -469 to 1481 and y from 950 to 1250 in world space. Update
        // treats fTop as the lower y limit and fbottom as the upper one.
        float offsetX = 300f;
        float offsetY = 650f;
        this.fleft = -769f + offsetX;
        this.fRight = 1181f + offsetX;
        this.fTop = 300f + offsetY;
        this.fbottom = 600f + offsetY;
        this.gbMenuback_red = GameObject.Find("city_sel_menu_red");
        this.gbMenuback_blue = GameObject.Find("city_sel_menu_blue");
        // The audio source is static, so every instance shares the one assigned by whichever Start
        // ran last.
        map_op.m_AudioSource = base.gameObject.GetComponent<AudioSource>();
        this.soldierList = GameObject.Find("soldierList");
        this.bqShopList = GameObject.Find("bqShopList");
        this.warpList = GameObject.Find("warpList");
        this.HeroList = GameObject.Find("HeroList");
        this.ToolList = GameObject.Find("ToolList");
    }

    private void Update()
    {
        // Each guard below ends the frame with no panning and no coasting, so inertia pauses while
        // any of them holds.
        if (MainData.isTech == 0)
        {
            return;
        }
        if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f)
        {
            return;
        }
        if (this.soldierList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.bqShopList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (this.warpList.GetComponent<Transform>().position.x != -2000f)
        {
            return;
        }
        if (MainData.sState != "mainmap")
        {
            return;
        }
        // A new touch cancels any coast that is still running.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            this.bStartgx = false;
        }
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            this.gbMenuback_red.transform.position = new Vector3(10000f, 0f, 0f);
            this.gbMenuback_blue.transform.position = new Vector3(10000f, 0f, 0f);
            // The step is the finger delta times speed, and each edge is then clamped on its own.
            bool clamped = false;
            Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;
            base.transform.Translate(deltaPosition.x * this.speed, deltaPosition.y * this.speed, 0f);
            if (base.transform.position.x < this.fleft)
            {
                base.transform.position = new Vector3(this.fleft, base.transform.position.y, 0f);
                clamped = true;
            }
            if (base.transform.position.x > this.fRight)
            {
                base.transform.position = new Vector3(this.fRight, base.transform.position.y, 0f);
                clamped = true;
            }
            if (base.transform.position.y < this.fTop)
            {
                base.transform.position = new Vector3(base.transform.position.x, this.fTop, 0f);
                clamped = true;
            }
            if (base.transform.position.y > this.fbottom)
            {
                base.transform.position = new Vector3(base.transform.position.x, this.fbottom, 0f);
                clamped = true;
            }
            // Only an unclamped step refreshes the inertia by storing the last delta and
            // restarting subCount at speed. A drag held against an edge therefore keeps the
            // earlier values.
            if (!clamped)
            {
                this.touchDeltaLastPosition = deltaPosition;
                this.subCount = this.speed;
                this.bStartgx = true;
            }
        }
        // The coast also runs in the same frame as a Moved touch, so it adds a second step just
        // under the drag step. subCount drops by twice the frame time each frame. With speed 1 at
        // 60 fps it falls about 0.033 a frame, so a last delta of (10, 0) first moves about 9.67
        // units and fades out in about half a second.
        if (this.bStartgx && this.subCount > 0f)
        {
            this.subCount -= Time.deltaTime * 2f;
            base.transform.Translate(this.touchDeltaLastPosition.x * this.subCount, this.touchDeltaLastPosition.y * this.subCount, 0f);
            // Reaching any edge ends the coast at once instead of letting the map slide along that
            // edge.
            if (base.transform.position.x < this.fleft)
            {
                base.transform.position = new Vector3(this.fleft, base.transform.position.y, 0f);
                this.bStartgx = false;
            }
            if (base.transform.position.x > this.fRight)
            {
                base.transform.position = new Vector3(this.fRight, base.transform.position.y, 0f);
                this.bStartgx = false;
            }
            if (base.transform.position.y < this.fTop)
            {
                base.transform.position = new Vector3(base.transform.position.x, this.fTop, 0f);
                this.bStartgx = false;
            }
            if (base.transform.position.y > this.fbottom)
            {
                base.transform.position = new Vector3(base.transform.position.x, this.fbottom, 0f);
                this.bStartgx = false;
                return;
            }
        }
        else
        {
            // Clears the flag once subCount reaches zero or below, so coasting resumes only after
            // a new unclamped drag step.
            this.bStartgx = false;
        }
    }

    /// <summary>
    /// True while the map is coasting after a drag.
    /// </summary>
    private bool bStartgx;

    /// <summary>
    /// Scales the finger delta and is also the starting factor for each coast.
    /// </summary>
    public float speed = 1f;

    private Vector2 touchDeltaLastPosition;

    /// <summary>
    /// Coast factor; its initial value of 10 is replaced by speed on the first unclamped drag step.
    /// </summary>
    public float subCount = 10f;

    private float f_Wd;

    private float f_Ht;

    private float fleft;

    private float fRight;

    private float fTop;

    private float fbottom;

    private float ctRefreshPro;

    private RectTransform curRecTran;

    private GameObject gbMenuback_blue;

    private GameObject gbMenuback_red;

    private GameObject soldierList;

    private GameObject bqShopList;

    private GameObject warpList;

    private GameObject HeroList;

    private GameObject ToolList;

    public static AudioSource m_AudioSource;
}
