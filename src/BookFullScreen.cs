/*
 * Switches book video playback between the tracked in-scene view and a full-screen video camera,
 * and fades the horizontal UI while in full screen. PlayBtnOnClick flips the shared static state
 * between UNFILL and FULLSCREEN, swaps which camera renders, and stops or restarts the device
 * camera. Update swaps the button sprite, fades the UI out and then shows Fullobj. After a tap it
 * shows the UI again and hands over to TimeApha, which fades it once more. VideoCamera and
 * MediaPlayerMgr are statics that must be assigned before a click has any effect.
 */
using UnityEngine;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine.UI;
using Vuforia;
using System;

internal class BookFullScreen : MonoBehaviour
{

    public Sprite playFullSprite;
    public Sprite extFullSprite;
    public static Camera VideoCamera = null;
    public Camera VuforiaCamera;
    public static MediaPlayerCtrl MediaPlayerMgr;
    GameObject UIPanel;
    /// <summary>
    /// Static, so every script sees one full-screen state; Start resets it to UNFILL.
    /// </summary>
    public static VideoStates state;
    bool isfullAlpha;
    /// <summary>
    /// True while a tap has revealed the UI and TimeApha is counting toward the next fade.
    /// </summary>
    bool isFullstatic;
    public Button fullPlayOrPause;
    CanvasGroup ui;
    public static int progress;
    public GameObject Fullobj;
    /// <summary>
    /// False only while in full screen; during that time Update enables the player renderer on
    /// every frame.
    /// </summary>
    public bool isFull = true;

    // Use this for initialization
    void Start()
    {
        state = VideoStates.UNFILL;
        UIPanel = this.gameObject;
        Texture2D fullscreenTexture = Resources.Load<Texture2D>("fullscreen");
        Texture2D exitTexture = Resources.Load<Texture2D>("exit");
        ui = transform.FindChild("HerizontalUI").GetComponent<CanvasGroup>();
        playFullSprite = Sprite.Create(fullscreenTexture, new Rect(0, 0, fullscreenTexture.width, fullscreenTexture.height), new Vector2(0.5f, 0.5f));
        extFullSprite = Sprite.Create(exitTexture, new Rect(0, 0, exitTexture.width, exitTexture.height), new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Ignores the click while the player renderer is off or its object is inactive. Entering full
    /// screen also requires EnterPriseTrackableEventHandler.IsFound. Leaving it while the target is
    /// lost hides the player and resets and disables the progress slider.
    /// </summary>
    public void PlayBtnOnClick()
    {
        if (VideoCamera != null && MediaPlayerMgr != null)
        {
            if (!MediaPlayerMgr.GetComponent<Renderer>().enabled || !MediaPlayerMgr.gameObject.activeSelf)
            {
                Debug.Log("不要看到我  》》");
                return;
            }


            if (state == VideoStates.UNFILL)
            {
                Debug.Log("全屏");

                if (!EnterPriseTrackableEventHandler.IsFound)
                {
                    return;
                }
                isFull = false;
                state = VideoStates.FULLSCREEN;

                CameraDevice.Instance.Stop();
                TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
                VideoCamera.enabled = true;
                VuforiaCamera.enabled = false;
                MediaPlayerMgr.GetComponent<Renderer>().enabled = true;
                MediaPlayerMgr.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
                

            }
            else if(state==VideoStates.FULLSCREEN)
            {
                Debug.Log("取消");

                if (!EnterPriseTrackableEventHandler.IsFound)
                {
                    MediaPlayerMgr.GetComponent<Renderer>().enabled = false;
                    this.GetComponent<ButtonControl>().Progress.value = 0;
                    this.GetComponent<ButtonControl>().Progress.interactable = false;
                }
                CameraDevice.Instance.Start();
                ui.alpha = 1;
                isFull = true;
               TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
                VideoCamera.enabled = false;
                VuforiaCamera.enabled = true;

                Fullobj.SetActive(false); //取消显示菜单

                state = VideoStates.UNFILL;
                isfullAlpha = false;
                isFullstatic = false;
            }
        }
        else
        {
            Util.LogError("VideoCamera 或  MediaPlayerMgr   == NULL");
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (MediaPlayerMgr != null)
        {
            if (this.GetComponent<ButtonControl>().FullScreen != null)
            {
                if (state == VideoStates.UNFILL)
                {
                    this.GetComponent<ButtonControl>().FullScreen.sprite = playFullSprite;
                }
                else
                {
                    this.GetComponent<ButtonControl>().FullScreen.sprite = extFullSprite;
                }
            }
            if (!isFull)   
            {
                MediaPlayerMgr.GetComponent<Renderer>().enabled = true;  
            }
            if (state == VideoStates.FULLSCREEN && !isfullAlpha)
            {

                // At 0.02 per frame a fully opaque UI takes about 50 frames to reach zero. Fullobj
                // then appears only if playback is not paused.
                if (ui.alpha >0)
                {
                    ui.alpha -= 0.02f;

                }
                if (ui.alpha == 0)
                {
                    isfullAlpha = true;

                    if (!BookPlayVideo.Paues)
                    {
                        Fullobj.SetActive(true);

                    }
                }
            }
            if (this.GetComponent<ButtonControl>().isMenu&& state == VideoStates.FULLSCREEN && isfullAlpha && !isFullstatic)
            {
                ui.alpha = 1;
            }
            // A press while the UI is faded and no menu is open shows the UI and starts the timed
            // fade in TimeApha.
            if (Input.GetMouseButton(0) && state == VideoStates.FULLSCREEN && isfullAlpha && !isFullstatic && !this.GetComponent<ButtonControl>().isMenu)
            {
                ui.alpha = 1;
                isFullstatic = true;

            }
            if (isFullstatic)
            {
                TimeApha();
            }
        }
    }
    float timer;
    /// <summary>
    /// timer adds up frame time and resets only when the alpha reaches zero. After a tap the UI
    /// therefore stays for 4 seconds and then fades, and an open menu holds the fade. Once faded,
    /// Fullobj follows the pause state and all menus are hidden.
    /// </summary>
    void TimeApha()
    {
        timer += Time.deltaTime;

        if (timer > 4f&&!this.GetComponent<ButtonControl>().isMenu&&ui.alpha>0)
        {
           
            ui.alpha -= 0.02f;

            
        }
        if (ui.alpha == 0)
        {

            if (!BookPlayVideo.Paues)
            {
                Fullobj.SetActive(true);

            }
            else
            {
                Fullobj.SetActive(false);
            }
            isFullstatic = false;
            timer = 0;
            this.GetComponent<ButtonControl>().HideAllMenusUI();
        }
    }

}
