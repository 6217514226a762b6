/*
 * Vertical drags change a zoom factor by the drag distance divided by the screen height. The
 * factor is clamped to 0.5–2 and multiplied by the scale captured in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 模型缩放控制：在模型上上下拖动放大缩小，范围是起始大小的 0.5～2 倍
/// </summary>
public class ScaleControl : MonoBehaviour, IDragHandler
{
    private Vector3 startScale;
    private float zoom = 1;

    void Start()
    {
        startScale = transform.localScale;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // For example, a 540-pixel upward drag on a 1080-pixel screen raises zoom from 1 to 1.5.
        zoom = Mathf.Clamp(zoom + eventData.delta.y / Screen.height, 0.5f, 2f);
        transform.localScale = startScale * zoom;
    }
}
