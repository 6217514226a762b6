/*
 * Photo-picking screen that asks Android to open the album and shows the picked images. The Select
 * button calls a static OpenAlbum method on Unity's current activity. Results arrive in
 * PhotoPicked as a semicolon-separated list of file names under persistentDataPath. Up to the
 * first two files are loaded into photoImage, and because both loads write to the same Image,
 * whichever finishes last is shown. OnGUI draws the picked names as a debug label.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
 
 
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;

public class IShowPanleView : Assets.SelfCreated.Scripts.Framework.Core.View
{
    GameObject photoSelect;
    public Image photoImage;
    private bool isImage = false;
    string pickedPhotos = string.Empty;
    DOTweenAnimation moveDown;


    public void ReturnMainPanle()
    {
        ContextManager.Instance.Push(MainPanleContext.Instance);
    }



    // Use this for initialization
    void Start()
    {
        // These scene paths must exist when Start runs, or Find returns null and GetComponent
        // throws.
        photoImage = GameObject.Find("Canvas/IShowPanleView/First/Preview").GetComponent<Image>();
        moveDown = GameObject.Find("Canvas/IShowPanleView/First/MoveDown").GetComponent<DOTweenAnimation>();
        photoSelect = GameObject.Find("Canvas/IShowPanleView/First/MoveDown/Select").gameObject;

        // This requests up to two photos, with the camera option enabled.
        photoSelect.GetComponent<Button>().onClick.AddListener(() =>
        {

            //打开相册
            OpenPhoto(2,  true);

        });

        Debug.Log(photoImage.name);
        Debug.Log(moveDown.name);
        InvokeRepeating("LoadTextureSprite", 1, 1);


    }

  




    /// <summary>
    /// 打开相册
    /// </summary>
    /// <param name="num">选择数量</param>
    void OpenPhoto(int num,bool showCamera)
    {
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        // Both arguments are sent as strings. For example, num 2 and showCamera true become "2"
        // and "True".
        objActivity.CallStatic("OpenAlbum", num.ToString(),showCamera.ToString());

    }


    public void PhotoPicked(string name)
    {
        GameObject.Find("Text").GetComponent<Text>().text = "file:///" + Application.persistentDataPath + "/" + name.Split(';')[0];
        moveDown.DOPlayForward();
        photoImage.DOPlayForward();
        Debug.Log(name);
        pickedPhotos = string.Empty;
        string[] picList = name.Split(';');
        Util.Log("asdfasdfasfdafdsfadsfdasfdsfdsfds");
        for (int i = 0; i < picList.Length; i++)
        {
            Debug.Log("得到unity能读取的文件名:" + picList[i]);
            // Names are joined without a separator, so "a.jpg;b.jpg" is shown as "a.jpgb.jpg".
            pickedPhotos += picList[i];
        }
        // With two names, both loads start and the second file may overwrite the first in
        // photoImage.
        if (picList.Length > 0)
            StartCoroutine(LoadTextureSprite("file:///" + Application.persistentDataPath + "/" + picList[0]));
        if (picList.Length > 1)
            StartCoroutine(LoadTextureSprite("file:///" + Application.persistentDataPath + "/" + picList[1]));


    }


    void OnGUI()
    {
        // This is an IMGUI label 500×120 pixels, placed 400 pixels from the left edge of the
        // screen.
        GUI.Label(new Rect(400, 0, 500, 120), "当前选择的照片:" + pickedPhotos);
    }
    IEnumerator LoadTextureSprite(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        while (!www.isDone) { }

        Texture2D texture = www.texture;
        // A Vector2.zero pivot puts the sprite's origin at its bottom-left corner.
        photoImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);

    }






    // Update is called once per frame
    void Update()
    {

    }



}
