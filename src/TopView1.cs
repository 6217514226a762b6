/*
 * Looping image carousel that slides its strip by moveValue every three seconds and on swipes. A
 * coroutine started once per enable drives the automatic advance; dragging stops it, and Update
 * restarts it three seconds after the last drag event. Automatic steps and swipes both wrap around
 * by jumping the strip imgMax widths in 0.01 s before the 0.5 s slide, which keeps imgIndex
 * between 0 and imgMax.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;



public class TopView1 : MonoBehaviour,IDragHandler, IPointerDownHandler, IPointerUpHandler,IPointerClickHandler
{
    private bool paused = false;//控制是否自动滚动
    private int imgIndex = 0;
    private int imgMax;//4-1=3
    /// <summary>
    /// 图片的移动
    /// </summary>
    public float moveValue;
    //接触的点
    private Vector2 beginPoint;
    //拖拽值
    private Vector2 touchOffset;
    //位移差
    private Vector2 delta;
    public float offsetTop = 300;
    public float offsetSpeed = 5f;
    //接触p点
    private bool IsDrag;
    void Start()
    {
        // imgMax is the child count minus three; with six children it is 3, so imgIndex runs from
        // 0 to 3.
        imgMax = transform.childCount - 3;//最多四个图（这个语句会在跳转到这个页面的时候会执行一次）                                    
    }


    void OnEnable()//应用开始的时候会调用（应用进程开启）切换场景
    {
        paused = false;//判断当前页面是否被激活————图像有没播放
        // A drag from before the disable must not start a second coroutine beside this one.
        isTime = false;
    }

    void Update()
    {
        AutoShow();
        time += Time.deltaTime;
        // Each drag event resets time, so the coroutine restarts 3 s after the last drag event,
        // and with its own 3 s wait the first slide comes about 6 s after the drag ends.
        if (isTime && time >= 3f)
        {
            StartCoroutine(UpdateTransform());
            time = 0;
            isTime = false;
        }
    }
    /// <summary>
    /// 自动播放
    /// </summary>
    private void AutoShow()
    {
        // paused limits this to one coroutine per enable; OnEnable clears it because Unity stops a
        // component's coroutines when its object is disabled.
        if (gameObject.activeSelf && !paused)//如果激活了这个物体且paused没有
        {
            StartCoroutine(UpdateTransform());
            paused = true;
        }
    }

    /// <summary>
    /// 轮播图片
    /// 更新坐标 每三秒切换后，
    /// 记录当前imgIndex的值表示切换第几张imgIndex=0表示切换第一张，
    /// 如果imgIndex为0表示当前已轮到4张，
    /// 则吧4张图位置复位到第一张图，总共变复位2次，
    /// 然后需下次切换时候播放最后一张图就行
    /// imgIndex = 1表示当前显示是第二张图，且计算下一张表示需切换到第三张图片，
    /// 则不需预计切换到第一张时候复位坐标
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateTransform()
    {
        // After each step the index lies between 1 and imgMax, so the loop never ends by itself;
        // it stops only through StopAllCoroutines or when the object is disabled.
        do
        {
            yield return new WaitForSeconds(3);

                // Example with imgMax 3: from index 3 the strip jumps back three widths to the
                // index-0 position and then slides one step, ending on index 1.
                if (imgIndex == imgMax)//最多3张图片
                {
                    imgIndex = 0;//重历
                    transform.DOBlendableMoveBy(new Vector3(moveValue * imgMax, 0, 0), 0.01f);
                }
           
            transform.DOBlendableMoveBy(new Vector3(-moveValue, 0, 0), 0.5f);
            imgIndex++;
        }
        while (imgIndex <= imgMax);
    }


    void OnApplicationPause(bool focusStatus)//应用暂停状态
    {
        transform.DOBlendableMoveBy(new Vector3(0, 0, 0), 0.01f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        //向下点击,获取接触点
        beginPoint = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        //滑动点
        if (Mathf.Abs(delta.x) > offsetSpeed || touchOffset.magnitude > offsetTop)
        {
            // No bounds check is needed here, because MoveLeft and MoveRight both wrap around at
            // the ends.
            if (touchOffset.x < 0)
            {
                MoveLeft();
            }
            else
            {

                MoveRight();
            }
        }//清零
        delta = touchOffset = Vector2.zero;

    }

    public void OnDrag(PointerEventData eventData)
    {
        //接触点，位移差
        if (eventData.dragging)
        {
            touchOffset = eventData.position - beginPoint;
            delta = eventData.delta;
            time = 0;
            isTime = true;
            // Stops the automatic advance while dragging; Update starts it again once isTime has
            // stayed set for 3 s.
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// 向右移动
    /// </summary>
    private void MoveRight()
    {
        //判断最上面一张图
        if (imgIndex <= 0)
        {
           
                // Example with imgMax 3: from index 0 the strip jumps three widths left to index 3
                // and then slides right, ending on index 2.
                imgIndex = imgMax;
                transform.DOBlendableMoveBy(new Vector3(-moveValue * imgMax, 0, 0), 0.01f);
        }
        transform.DOBlendableMoveBy(new Vector3(moveValue, 0, 0), 0.5f);
        imgIndex--;
    }
    /// <summary>
    /// 向左移动
    /// </summary>
    private void MoveLeft()
    {
        //第三张图让它复原
        if (imgIndex == imgMax)
        {
           
                imgIndex = 0;
                transform.DOBlendableMoveBy(new Vector3(moveValue * imgMax, 0, 0), 0.01f);
        }
        transform.DOBlendableMoveBy(new Vector3(-moveValue, 0, 0), 0.5f);
        imgIndex++;
    }
    float time = 0;
    bool isTime = false;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging==false)
        {
             // Index 0 and any value outside 1 to 3 fall through to the default branch and log 4.
             switch (imgIndex)
            {
                //图片和数据库匹配zhaunghaul
                case 1:
                    UnityEngine.Debug.Log(1);
                    break;
                case 2:
                    UnityEngine.Debug.Log(2);
                    break;
                case 3:
                    UnityEngine.Debug.Log(3);
                    break;
                default:
                    UnityEngine.Debug.Log(4);
                    break;
            }
            
        }
    }
}
