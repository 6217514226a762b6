/*
 * Swipeable strip of full-screen pages whose three buttons each hide the parent panel. Pointer
 * down records the start point, drag stores the total offset and the last frame's movement, and
 * pointer up uses these to tween the whole strip one page left or right with DOTween, keeping
 * imgIndex between 0 and imgMax.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class InitPlaneView : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Button buttonRed;
    public Button buttonblue;
    public Button buttonyellow;
    private int intTime;
    private bool paused = false;
    private int imgIndex = 0;
    private int imgMax;
    private float offsetTop = 300;
    private float offsetSpeed = 5f;
    public float MoveSpeed = 0.3f;
    private float moveValue;

    private Vector2 touchOffset;

    private Vector2 delta;
    private string isBool;
    #region UnityAPI
    private Vector2 beginPoint;
    // Use this for initialization
    void Start()
    {
        buttonRed.onClick.AddListener(
                () =>
                {
                    transform.parent.gameObject.SetActive(false);
                }
           );
        buttonblue.onClick.AddListener(
                () =>
                {
                    transform.parent.gameObject.SetActive(false);
                }
           );
        buttonyellow.onClick.AddListener(
                () =>
                {
                    transform.parent.gameObject.SetActive(false);
                }
           );
        // Page width in world units: twice the world x of the screen's right edge, which equals
        // the visible width when the camera is centered on x = 0.
        moveValue = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x * 2;

        // With four children imgMax is 3, so imgIndex runs from 0 to 3.
        imgMax = transform.childCount - 1;//最多四个甚至三个，所以-1
    }
    #endregion
    #region UGUI
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.dragging)
        {
            touchOffset = eventData.position - beginPoint;
            delta = eventData.delta;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        beginPoint = eventData.position;
    }
    #endregion
 
    #region unkown
    
    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release counts as a swipe when the last frame moved more than offsetSpeed (5) pixels
        // sideways or the whole drag exceeded offsetTop (300) pixels, so a slow 200-pixel drag
        // does nothing.
        if (Mathf.Abs(delta.x) > offsetSpeed || touchOffset.magnitude > offsetTop)
        {
            // A drag with zero horizontal offset takes the else branch and is treated as a swipe
            // to the right.
            if (touchOffset.x < 0)
            {
                if (imgIndex >= 0 && imgIndex < imgMax)//【小于0是因为只有四幅图，无法从最后一幅图跳到无穷】4个UI
                {
                    MoveLeft();
                }
            }
            else
            {
                if (imgIndex > 0)
                {
                    MoveRight();
                }
            }
        }
         // Cleared on every release, because OnDrag only writes these while dragging and a later
         // plain tap would otherwise reuse the old swipe.
         delta = touchOffset = Vector2.zero;

    }

    private void MoveRight()
    {
        transform.DOBlendableMoveBy(new Vector3(moveValue, 0, 0), MoveSpeed);
        imgIndex--;
     }

    private void MoveLeft()
    {
        transform.DOBlendableMoveBy(new Vector3(-moveValue, 0, 0), MoveSpeed);
        imgIndex++;
    }
    #endregion
}
