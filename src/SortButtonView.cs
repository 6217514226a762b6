using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Home banner: it slides one screen width per image, either by itself every three seconds or by
/// swipe.
/// </summary>
public class SortButtonView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public static SortButtonView Instance;
    private bool paused = false;//自动滑动状态 
    /// <summary>
    /// imgMax is the highest index, so index runs from 0 to imgMax and a value of 1 means two
    /// images.
    /// </summary>
    public static int imgMax = 1;//图片总数
    private int imgIndex = 0;//当前图片索引
    private float moveValue;//每次移动多少距离
    private Vector2 beginPoint;//起始点

    private Vector2 touchOffset;
    private Vector2 delta;
    private bool IsDrag = false; //指示图片是否有在拖拽状态
    private bool isTime = false;//时间是否开始超过两秒

    private float time = 0;//计时器

    private Image bannerPoint;//下部的小图片
    public Sprite point1;
    public Sprite point2;

    public float offsetTop = 300;
    public float offsetSpeed = 5;

    void Awake()
    {

        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // One step equals the screen width, e.g. 1080 pixels on a 1080-wide screen.
        moveValue = Screen.width;
        bannerPoint = GameObject.Find("Canvas/MainPage/ScrollPanel/Content/BannerPoint").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

        AutoShow();
    }

    void OnEnable()
    {
        paused = false;
    }

    //自动播放
    void AutoShow()
    {
        // The paused flag keeps repeated calls from starting a second coroutine while one is
        // already running.
        if (!IsDrag && this.gameObject.activeSelf && !paused)
        {
            StartCoroutine(UpdateTransform());
            paused = true;
        }
    }

    IEnumerator UpdateTransform()
    {
        do
        {
            yield return new WaitForSeconds(3);
            // At the last image the strip jumps back by moveValue*imgMax, for example 2160 pixels
            // with imgMax 2, and shows the first image until the next turn.
            if (imgIndex == imgMax)
            {
                imgIndex = 0;
                transform.DOBlendableMoveBy(new Vector3(moveValue * imgMax, 0, 0), 0.01f);
                //最后一个图片自动播放完之后返回第一个
                continue;
            }
            transform.DOBlendableMoveBy(new Vector3(-moveValue, 0, 0), 0.5f);
            imgIndex++;
        } while (imgIndex <= imgMax);
    }

    /// <summary>
    /// A zero move is started when the app pauses or resumes.
    /// </summary>
    void OnApplicationPause(bool focusStatus)
    {
        transform.DOBlendableMoveBy(new Vector3(0, 0, 0), 0.01f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        beginPoint = eventData.position; //记录点击的起点
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        // A swipe counts when the last frame's horizontal movement is above offsetSpeed or the
        // total drag is longer than offsetTop.
        if (Mathf.Abs(delta.x) > offsetSpeed || touchOffset.magnitude > offsetTop)
        {//根据拖动距离按照想要的方向改变图片
            if (touchOffset.x < 0)
            {
                MoveLeft();
            }
            else
            {
                MoveRight();
            }

        }
        delta = touchOffset = Vector2.zero;
        // The drag is over: Update's AutoShow starts the auto-slide again.
        IsDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        touchOffset = eventData.position - beginPoint;
        delta = eventData.delta;

        time = 0;
        IsDrag = true;
        isTime = true;
        // Dragging stops the auto-slide coroutine; once OnPointerUp clears IsDrag it starts again.
        StopAllCoroutines();//停止自动滚动协合程序
        paused = false;

    }
    private void MoveRight()
    {
        // The index stays within 0..imgMax, so swipes past either end are ignored.
        if (imgIndex > 0)
        {
            bannerPoint.sprite = point2;
            transform.DOBlendableMoveBy(new Vector3(moveValue, 0, 0), 0.5f);
            imgIndex = imgIndex - 1;

        }
    }
    private void MoveLeft()
    {
        if (imgIndex < imgMax)
        {
            bannerPoint.sprite = point1;
            transform.DOBlendableMoveBy(new Vector3(-moveValue, 0, 0), 0.5f);
            imgIndex = imgIndex + 1;
        }
    }


}
