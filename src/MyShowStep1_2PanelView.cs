/*
 * Shows a preview of the photo chosen for the show, with the preview Image holding the placeholder
 * sprite until a picture is loaded. Update polls that sprite each frame: it keeps the loading
 * indicator running while the placeholder is shown, and stops it once a real picture appears while
 * this panel's context is current.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class MyShowStep1_2PanelView :View
{
public static MyShowStep1_2PanelView Instance;
 

public GameObject ShiBieTuYuLan;
public Sprite ShiBieTuZhanWei; 
	 
 	 
 	// Use this for initialization
	void Start ()
	{
	    Instance = this;
    }
//返回按钮
 public void ReturnButtonOnClick()
 {
     // Each exit puts the placeholder back so that the next entry shows the loading indicator
     // until a new picture arrives.
     ShiBieTuYuLan.GetComponent<Image>().sprite = ShiBieTuZhanWei;
     ContextManager.Instance.Push(MyShowStep1_1PanelContext.Instance);
     ShowLoadingConstroller.Instance.Execute(new Message(Message.MessageType.Stop),null);
 }

 //相册按钮
 public void PickPhotoButtonOnClick()
 {
     ShiBieTuYuLan.GetComponent<Image>().sprite = ShiBieTuZhanWei;
     ContextManager.Instance.Pop();
     UnityPlugin.Instance.OpenAlbum(1,true);
    
 }

 //拍照按钮
 public void PhotoButtonOnClick()
 {
     ShiBieTuYuLan.GetComponent<Image>().sprite = ShiBieTuZhanWei;
     ContextManager.Instance.Pop();
     UnityPlugin.Instance.ShowPhoto();
   
 }

 //下一步
 public void NextStep()
 {
     ContextManager.Instance.Push(MyShowStep2PanelContext.Instance);
 }


 public override void OnRightEnterComplete()
 {
     base.OnRightEnterComplete();
     ShowLoadingConstroller.Instance.Execute(new Message(Message.MessageType.Start, "正在读取图片"),null);
     // Turns the plugin's ts1 texture into the preview sprite; the Update check then stops the
     // loading indicator started just above.
     ShiBieTuYuLan.GetComponent<Image>().sprite = UISprite.TextureToSprite(UnityPlugin.Instance.ts1);
 }

 public override void OnLeftEnterComplete()
 {
     base.OnLeftEnterComplete();
     ShowLoadingConstroller.Instance.Execute(new Message(Message.MessageType.Start, "正在读取图片"), null);
     // Clearing isEnter lets Update resend the loading message while the placeholder is still
     // shown.
     isEnter = false;
 }

 private bool isEnter;
 void Update()
 {
     // Runs every frame until a picture replaces the placeholder, resending the Start message each
     // time.
     if (ShiBieTuYuLan.GetComponent<Image>().sprite == ShiBieTuZhanWei && !isEnter)
     {
         ShowLoadingConstroller.Instance.Execute(new Message(Message.MessageType.Start, "正在读取图片"), null);
     }
     // Setting isEnter stops the placeholder branch above from restarting the indicator after it
     // has been stopped.
     if (ShiBieTuYuLan.GetComponent<Image>().sprite != ShiBieTuZhanWei && ContextManager.currentView == MyShowStep1_2PanelContext.Instance)
     {
         isEnter = true;
         ShowLoadingConstroller.Instance.Execute(new Message(Message.MessageType.Stop), null);
     }
    
   
 }
    }
