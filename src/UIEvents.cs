/*
 * Drives an overlay UI that can show a reference picture and take screenshots. Start and
 * ShowImagePanel both load the picture named in PlayerPrefs from the content's image folder into
 * TargetImage and the static TargetImageSprite. Photo plays a capture sound, hides every UI
 * Graphic under this object, starts saving a PNG and shows the graphics again half a second later,
 * so the overlay stays out of the saved image.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIEvents : View
{
    public GameObject ButtonPanel;
    public GameObject ImagePanel;
    public Image TargetImage;
    public static Sprite TargetImageSprite;
    public Sprite Zhanwei;
    public AudioClip CaptureAudio;

    public AudioSource AS;

    void Start()
    {
        string targetImageName = PlayerPrefs.GetString(PlayerPrefsEnum.ImageName.ToString());
        // The picture is taken from the content's image subfolder, here and in ShowImagePanel.
        string path = Util.DataPath + "resource/" + PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()) + "/image/" + targetImageName;
        StartCoroutine(LoadTargetImage(path));
    }
    /// <summary>
    /// 截屏并保存为png
    /// </summary>
    IEnumerator ScreenShot()
    {
        // The PNG name is the current time as a long time string.
        string PhotoName = System.DateTime.Now.ToLongTimeString();
        AS.PlayOneShot(CaptureAudio);
        var renderers = gameObject.GetComponentsInChildren<Graphic>();
        foreach (var renderer in renderers)
            renderer.enabled = false;

        StartCoroutine(UnityPlugin.Instance.SavePngToSD(PhotoName));

        // The half-second wait gives the save coroutine time to grab the screen before the UI is
        // shown again.
        yield return new WaitForSeconds(.5f);

        foreach (var renderer in renderers)
            renderer.enabled = true;
    }
    public void Photo()
    {
        StartCoroutine(ScreenShot());
    }
    private IEnumerator LoadTargetImage(string path)
    {
        Debug.Log("file://" + path);
        // If the file is missing nothing changes, and TargetImage keeps its current sprite, such
        // as the Zhanwei placeholder.
        if (File.Exists(path))
        {
            Debug.Log("dfadsdsdsdsdsdddddddddddddddddddddddddddddddddddddddddddddddddd");
            var imgWww = new WWW("file://" + path);
            yield return imgWww;
            if (imgWww.isDone)
            {
                Texture2D texture = imgWww.texture;
                // The sprite is stored in a static field, so it outlives this object and is shared
                // by every UIEvents instance.
                TargetImageSprite = UISprite.TextureToSprite(texture);
                TargetImage.sprite = TargetImageSprite;
            }
        }
    }
    public void ShowButtonPanel()
    {
        ButtonPanel.SetActive(!ButtonPanel.activeSelf);
    }
    public void ShowImagePanel()
    {
        // Reloading is only tried while the placeholder is still shown.
        if (TargetImage.sprite == Zhanwei)
        {
            string targetImageName = PlayerPrefs.GetString(PlayerPrefsEnum.ImageName.ToString());
            string path = Util.DataPath + "resource/" + PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()) + "/image/" + targetImageName;
            StartCoroutine(LoadTargetImage(path));
            ImagePanel.SetActive(true);
            ButtonPanel.SetActive(!ButtonPanel.activeSelf);
            // This line assigns whatever the static field holds right away; the coroutine started
            // above sets TargetImage.sprite again once its load finishes.
            TargetImage.sprite = TargetImageSprite;
        }
        else
        {
            ImagePanel.SetActive(true);
            ButtonPanel.SetActive(!ButtonPanel.activeSelf);
        }
    }
    public void CloseImagePanel()
    {
        ImagePanel.SetActive(false);
    }
    void Update()
    {
    }
}
