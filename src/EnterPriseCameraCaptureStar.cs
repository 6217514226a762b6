/*
 * Keeps the Renderer in a static field on Awake. On ChangeSprite, it downloads an image with WWW
 * in a coroutine and turns the texture into StarSprite once the download finishes.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 与明星合影：摄像机前的面板显示一张透明的明星图片，菜单里选了哪位就换成哪张
/// </summary>
public class EnterPriseCameraCaptureStar : MonoBehaviour
{
    /// <summary>
    /// 显示明星图片的面板
    /// </summary>
    public static Renderer renderer;

    /// <summary>
    /// 当前显示的明星图片
    /// </summary>
    public Sprite StarSprite;

    void Awake()
    {
        renderer = GetComponent<Renderer>();
    }

    public void ChangeSprite(string url)
    {
        StartCoroutine(LoadSprite(url));
    }

    IEnumerator LoadSprite(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        StarSprite = UISprite.TextureToSprite(www.texture);
    }
}
