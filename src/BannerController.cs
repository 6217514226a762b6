using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// Banner that auto-scrolls its child images one screen width at a time, wraps from last to first,
/// supports swiping, and opens the tapped image.
/// </summary>
public class BannerController : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerClickHandler
{
	public float IntervalTime = 3.0f;//时间间隔
	public float MoveSpeed = 0.3f;//滚动速度
	
	private bool paused;      //图片滚动暂停   
	private int imgIndex;    //图片显示数量
	private int imgMax;    //图片最大总数量

	private float moveValue;   //滚动长度
	private Vector2 beginPoint;   //开始拖拽的坐标
	private Vector2 touchOffset;
	private Vector2 delta;

	private bool IsDrag = false;
	private bool isTime = false;
	private float time=0;
	private float offsetTop = 300.0f;//拖拽出边界，手指离开屏幕自动滚动
	private float offsetSpeed = 5.0f;//拖拽速度，手指离开屏幕自动滚动
	private BannerInfoController bannerInfo;


	void Start () 
	{
		//当前banner所挂载的脚本
		bannerInfo=gameObject.GetComponent<BannerInfoController>();  
		//滚动长度   
		moveValue = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera>().ScreenToWorldPoint (new Vector3 (Screen.width,Screen.height)).x * 2.0f ;
		//图片所有数量
		imgMax = transform.childCount - 1;	

	}
	void OnEnable()  
	{  
		//判断画布滚动是否开启，玩家停留在画面的时候不要自动滚动
		paused = false;
		// A drag from before the disable must not start a second coroutine beside this one.
		isTime = false;
	}  
	void Update () 
	{	
		//滚动
		AutoShow ();

		time += Time.deltaTime;
		// After a drag ends, automatic scrolling resumes after IntervalTime of no dragging.
		if (isTime && time  >=IntervalTime) {
			//标志已经到了停止点，可以继续执行滚动代码
			StartCoroutine (UpdateTransform ());
			time = 0;
			isTime = false;
		}
	}

	//滚动
	void AutoShow()    //自动滚动方法  
	{
		//判断banner画布是否是激活的,画布滚动是否开启
		if(gameObject.activeSelf && !paused)  
		{  
			StartCoroutine (UpdateTransform ());
			paused = true;  
		}  
	}

	//--------------滚动主方法----------------
	IEnumerator UpdateTransform()   //滚动主方法  
	{           
		do{
			yield return new WaitForSeconds(IntervalTime); 
				//当imgIndex与图片总数相等的时候,让图片迅速回到最开始的位置
			if (imgIndex == imgMax) 
			{
				//让imgIndex值变为0
				imgIndex = 0;
				//迅速回到最开始的位置
				transform.DOBlendableMoveBy(new Vector3(moveValue * imgMax, 0, 0), 0.01f);		
			}
			//滚动
			transform.DOBlendableMoveBy (new Vector3 (-moveValue, 0, 0), MoveSpeed);  
			imgIndex++;
		}while(imgIndex<=imgMax);		
	}  

	void OnApplicationPause(bool focusStatus)//当我们使用Ipad或Android的时候，应用程序的状态会自动改变
	{
			// A zero move; it only starts a tiny tween when the app's pause state changes.
			transform.DOBlendableMoveBy(new Vector3(0,0, 0), 0.01f); 
	}

	/// <summary>
	/// 拖拽开始,当我们用手拖拽的时候，用户触屏，不执行滚动方法
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)   //拖动开始的时候，调用的方法
	{
		beginPoint = eventData.position;
	}

	/// <summary>
	/// 拖拽结束,拖动结束的时候，调用的方法
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
			//当我们拖拽的值大于设定的值，触发滚动方法
		if (Mathf.Abs(delta.x) > offsetSpeed||touchOffset.magnitude>offsetTop) 
		{	
			//向左滑动的是向下的那张图片
			if (touchOffset.x < 0) {
				MoveLeft();
			} 
			else
			{
				//向右滑动是向上的那张图片
				MoveRight ();
			}
		}
		//拖拽结束的时候，会产生一点偏移量，导致图片回归原点
		delta = touchOffset = Vector2.zero;
	}

	public void OnDrag(PointerEventData eventData)   //当我们拖动的时候调用的方法
	{
		if (eventData.dragging) {
			//获取偏移量--这里重要
			touchOffset = eventData.position - beginPoint;
			delta = eventData.delta;
			//当拖拽结束后，上面的Update会执行运送时间，执行滚动
			time = 0;
			isTime = true ;	
			//自由值执行拖拽方法，不执行其他协成方法
			StopAllCoroutines ();
		} 
	}

	//能向右看方法
	void MoveRight() 
	{
		// Going back from index 0 first jumps to the duplicate at the end, so stepping back lands
		// on the real last image.
		if(imgIndex <= 0)	
		{
			imgIndex = imgMax;
			transform.DOBlendableMoveBy(new Vector3(-moveValue * imgMax, 0, 0), 0.01f);
		}
		transform.DOBlendableMoveBy(new Vector3(moveValue,0 , 0), MoveSpeed);
		imgIndex--;
	}

	//能向左看方法
	void MoveLeft() 
	{
		if(imgIndex == imgMax)
		{
			imgIndex = 0;
			transform.DOBlendableMoveBy(new Vector3(moveValue * imgMax,0, 0), 0.01f);		
		}
		transform.DOBlendableMoveBy(new Vector3(-moveValue,0, 0), MoveSpeed);
		imgIndex++;
	}

	/// <summary>
	/// 点击事件监听
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!eventData.dragging) 
		{
			// Index 6 is the duplicate of the first image, so it opens entry 0. Indexes above 6 do
			// nothing, nor does a slot whose banner the list has not brought (yet).
			if (!bannerInfo.dic.ContainsKey(imgIndex % 6)) return;
			switch (imgIndex) {
			case 0:
				Debug.Log (0);
				bannerInfo.TypeButton(bannerInfo.dic[0],bannerInfo.dicbutton[0]);
				break;
			case 1:
				Debug.Log (1);
				bannerInfo.TypeButton(bannerInfo.dic[1],bannerInfo.dicbutton[1]);
				break;
			case 2:
				Debug.Log (2);
				bannerInfo.TypeButton(bannerInfo.dic[2],bannerInfo.dicbutton[2]);
				break;
			case 3:
				Debug.Log (3);
				bannerInfo.TypeButton(bannerInfo.dic[3],bannerInfo.dicbutton[3]);
				break;
			case 4:
				Debug.Log (4);
				bannerInfo.TypeButton (bannerInfo.dic[4],bannerInfo.dicbutton[4]);
				break;
			case 5:
				Debug.Log (5);
				bannerInfo.TypeButton (bannerInfo.dic[5],bannerInfo.dicbutton[5]);
				break;
			case 6:
				Debug.Log (6);
				bannerInfo.TypeButton(bannerInfo.dic[0],bannerInfo.dicbutton[0]);
				break;
			}
		}
	}
}
